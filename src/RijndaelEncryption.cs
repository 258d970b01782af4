using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace RaldeZo
{
    /// <summary>
    ///     <para>The Rijndael Encryption Standard  (RES) also known by it's proper name the Advanced Encryption Standard (AES) is a U.S. Federal Government encryption method.
    ///     </para>
    ///     <para>This algorithm is attractive to both the government and private sector due to it's simplicity, speed and security (from what is known so far!).</para>
    /// </summary>
    public static class RijndaelEncryption
    {
        /// <summary>
        /// เข้ารหัสข้อความด้วย Rijndael
        /// </summary>
        /// <param name="clearText">ข้อความต้นฉบับ</param>
        /// <param name="Password">รหัสผ่านที่ใช้ในการเข้ารหัส</param>
        /// <returns>ข้อความที่ถูกเข้ารหัสแล้ว</returns>
        public static string Encrypt(string clearText, string Password)
        {
            byte[] clearBytes = Encoding.Unicode.GetBytes(clearText);

            PasswordDeriveBytes pdb = new PasswordDeriveBytes(Password, Encoding.ASCII.GetBytes("<salt-placeholder>"));
            byte[] encryptedData = Encrypt(clearBytes, pdb.GetBytes(32), pdb.GetBytes(16));

            return Convert.ToBase64String(encryptedData);
        }

        public static byte[] Encrypt(byte[] clearData, byte[] Key, byte[] IV)
        {
            MemoryStream ms = new MemoryStream();
            Rijndael alg = Rijndael.Create();
            alg.Key = Key;
            alg.IV = IV;
            CryptoStream cs = new CryptoStream(ms, alg.CreateEncryptor(), CryptoStreamMode.Write);
            cs.Write(clearData, 0, clearData.Length);
            cs.Close();
            byte[] encryptedData = ms.ToArray();
            return encryptedData;
        }

        public static byte[] Decrypt(byte[] cipherData, byte[] Key, byte[] IV)
        {
            MemoryStream ms = new MemoryStream();
            Rijndael alg = Rijndael.Create();
            alg.Key = Key;
            alg.IV = IV;
            CryptoStream cs = new CryptoStream(ms, alg.CreateDecryptor(), CryptoStreamMode.Write);
            cs.Write(cipherData, 0, cipherData.Length);
            cs.Close();
            byte[] decryptedData = ms.ToArray();
            return decryptedData;
        }

        /// <summary>
        /// ถอดรหัสข้อมูล ที่ถูกเข้ารหัสแล้วกับ Rijndael Encryption
        /// </summary>
        /// <param name="cipherText">ข้อความที่ถูกเข้ารหัสเรียบร้อยแล้ว</param>
        /// <param name="Password">รหัสที่ใช้ในการเข้ารหัสข้อความ</param>
        /// <returns>ข้อความธรรมดาไม่ถูกเข้ารหัส</returns>
        public static string Decrypt(string cipherText, string Password)
        {
            byte[] cipherBytes = Convert.FromBase64String(cipherText);
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(Password, Encoding.ASCII.GetBytes("<salt-placeholder>"));
            byte[] decryptedData = Decrypt(cipherBytes, pdb.GetBytes(32), pdb.GetBytes(16));
            return Encoding.Unicode.GetString(decryptedData);
        }
    }
}
