using System.IO;
using System.Text;

namespace RaldeZo
{
    public static class StringHelper
    {
        public static bool IsValidLatin1(this string input)
        {
            byte[] buffer = Encoding.GetEncoding("ISO-8859-1").GetBytes(input);
            string newText = Encoding.GetEncoding("ISO-8859-1").GetString(buffer);
            return string.Equals(input, newText);
        }

        /// <summary>
        /// Trim white spaces, returning NULL for a NULL string.
        ///
        /// Warning: By telling the compile that I want to use code from some class then the
        /// compiler will use that extenstion method on all string variable(s) even that variable
        /// need not be imply to the method.
        /// </summary>
        /// <param name="str">The string that should be trim</param>
        /// <returns>NULL for NULL string else trim string</returns>
        public static string TrimOrNull(this string str)
        {
            if (str == null)
            {
                return null;
            }
            else
            {
                return str.Trim();
            }
        }

        // # gets the file extension (e.g. a.jpg -> jpg)
        public static string ToFileExt(this string str)
        {
            if (str == null) { return string.Empty; }

            string fileExt = new FileInfo(str).Extension;

            return string.IsNullOrEmpty(fileExt) ? fileExt : fileExt.Substring(1);
        }
    }
}
