/*
 * Holds an int sequence, its length, and a modified-flag array two slots longer than the data.
 */
namespace RaldeZo
{
    internal class DiffData
    {
        internal int Length;
        internal int[] data;
        internal bool[] modified;

        internal DiffData(int[] initData)
        {
            data = initData;
            Length = initData.Length;
            modified = new bool[Length + 2];
        }
    }
}
