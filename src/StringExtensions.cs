/*
 * Appends a count in parentheses to a label, replacing any earlier count and dropping a trailing
 * 's' for a count of one, so "Items (3)" with 1 becomes "Item (1)" and with 0 becomes "Items".
 */
namespace RaldeZo
{
    public static class StringExtensions
    {
        public static string DisplayCount(this string str, int count)
        {
            int i = str.LastIndexOf(" (");
            if (i >= 0) str = str.Substring(0, i);

            if (count == 0) return str;

            if (count == 1)
                if (str[str.Length - 1] == 's') str = str.Substring(0, str.Length - 1);
            

            str = str + " (" + count + ")";

            return str;
        }
    }
}
