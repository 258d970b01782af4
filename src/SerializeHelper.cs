/*
 * Writes an object graph to a file with BinaryFormatter and reads it back from a file or a byte
 * array, casting the result to T. Stored types must be marked serializable, as ZipcodeInfo is.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace RaldeZo
{
    public static class SerializeHelper
    {
        public static void Serialize<T>(T postInfos, string filename)
        {
            // FileMode.Create overwrites any existing file.
            using (FileStream fs = new FileStream(filename, FileMode.Create))
            {
                BinaryFormatter f = new BinaryFormatter();

                f.Serialize(fs, postInfos);

                fs.Close();
            }
        }

        public static T Deserialize<T>(string filename)
        {
            T postInfos;

            BinaryFormatter f = new BinaryFormatter();

            using (FileStream f2 = new FileStream(filename, FileMode.Open))
            {
                // Throws InvalidCastException when the stored object is not a T.
                postInfos = (T)f.Deserialize(f2);
            }

            return postInfos;
        }

        public static T Deserialize<T>(byte[] file)
        {
            T postInfos;
            MemoryStream fs = new MemoryStream(file);

            BinaryFormatter f = new BinaryFormatter();

            postInfos = (T)f.Deserialize(fs);
            
            return postInfos;
        }
    }
}
