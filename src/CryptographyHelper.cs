/*
 * Hashes text with MD5 and returns the digest as uppercase hex without dashes; the bytes come from
 * Encoding.Default, so results for non-ASCII text depend on the runtime.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace RaldeZo
{
    class CryptographyHelper
    {
        public string GenerateMD5(string plainText)
        {
            MD5 md5 = new MD5CryptoServiceProvider();

            byte[] data;
            byte[] result;

            //convert string to byte
            data = Encoding.Default.GetBytes(plainText);

            //set result
            result = md5.ComputeHash(data);

            //convert result to string
            return BitConverter.ToString(result).Replace("-", "");
        }

    }
}
