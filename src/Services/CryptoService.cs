using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Resources;

namespace PrivacyGuard.Services
{
    public class CryptoService
    {
        /// <summary>
        /// Decrypts the string with the given encryption key.
        /// </summary>
        /// <param name="stringToDecrypt">String which you want to decrypt.</param>
        /// <param name="encryptionKey">Encryption key to decrypt.</param>
        /// <returns>Decrypted string.</returns>
        public static string Decrypt(string stringToDecrypt, string encryptionKey)
        {
            byte[] iv = { 0, 0, 0, 0, 0, 0, 0, 0 };

            byte[] keyBytes = Encoding.UTF8.GetBytes(encryptionKey.PadRight(8).Substring(0,8));
            byte[] inputBytes = Base32.FromBase32String(stringToDecrypt);

            DESCryptoServiceProvider des = new DESCryptoServiceProvider();

            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(keyBytes, iv), CryptoStreamMode.Write);
            cs.Write(inputBytes, 0, inputBytes.Length);
            cs.FlushFinalBlock();

            return Encoding.UTF8.GetString(ms.ToArray());
        }

        /// <summary>
        /// Encrypts the string with the specified key.
        /// </summary>
        /// <param name="stringToEncrypt">String to encrypt.</param>
        /// <param name="encryptionKey">Encryption key.</param>
        /// <returns>Encrypted string.</returns>
        public static string Encrypt(string stringToEncrypt, string encryptionKey)
        {
            byte[] iv = { 0, 0, 0, 0, 0, 0, 0, 0 };

            byte[] keyBytes = Encoding.UTF8.GetBytes(encryptionKey.PadRight(8).Substring(0,8));
            byte[] inputBytes = Encoding.UTF8.GetBytes(stringToEncrypt);

            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            MemoryStream ms = new MemoryStream();

            CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(keyBytes, iv), CryptoStreamMode.Write);
            cs.Write(inputBytes, 0, inputBytes.Length);
            cs.FlushFinalBlock();

            return Base32.ToBase32String(ms.ToArray());
        }
    }
}
