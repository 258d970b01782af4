/*
 * Builds a digit string from a user ID placed between random digits, ending with a check digit.
 */
using System;
using System.Security.Cryptography;

namespace RaldeZo
{
    public static class Barcode
    {
        public static string GenerateBarcode(int userID)
        {
            RNGCryptoServiceProvider rgen1 = new RNGCryptoServiceProvider();
            RNGCryptoServiceProvider rgen2 = new RNGCryptoServiceProvider();

            byte[] rdm1 = new byte[4];
            byte[] rdm2 = new byte[4];

            rgen1.GetBytes(rdm1);
            rgen2.GetBytes(rdm2);

            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(rdm1);
                Array.Reverse(rdm2);
            }

            int randomValue_1 = BitConverter.ToInt32(rdm1, 0);
            int randomValue_2 = BitConverter.ToInt32(rdm2, 0);

            // Keeps the four characters after the first of each random value, so 123456789 gives
            // 2345; userID is padded to at least five digits, so 42 gives 00042.
            string genericID = string.Format("{0}{1}{2}", randomValue_1.ToString("0000").Substring(1, 4), userID.ToString("00000"), randomValue_2.ToString("0000").Substring(1, 4));
            genericID += GenerateIMCCheckSum(genericID).ToString();
            return genericID;
        }

        /// <summary>
        /// Weights character codes from length+1 down to 2 and returns 9 minus the sum mod 9, so
        /// the result is 1..9. For '12': 49*3 + 50*2 = 247, 247 % 9 = 4, check digit 5.
        /// </summary>
        private static int GenerateIMCCheckSum(string genericID)
        {
            int result = 0;
            int c = (genericID.Length + 1);
            for (var i = 0; i < genericID.Length; i++)
            {
                result += (Convert.ToInt32(genericID[i]) * c);
                c -= 1;
            }

            int Mod9RemainedNO = result % 9;
            return 9 - Mod9RemainedNO;
        }
    }
}
