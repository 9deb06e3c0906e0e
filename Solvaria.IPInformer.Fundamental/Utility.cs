using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace Solvaria.IPInformer.Fundamental
{
    public static class Utility
    {
        /// <summary>
        /// Encrypted the given original string, using the DES cryptography algorithm.
        /// </summary>
        /// <param name="originalString">The given original string.</param>
        /// <returns>Returns an encrypted result depends on the given original string.</returns>
        public static string Encrypt(string originalString)
        {
            if (String.IsNullOrEmpty(originalString))
            {
                throw new ArgumentNullException("The string which needs to be encrypted can not be empty.");
            }
            DESCryptoServiceProvider descsp = new DESCryptoServiceProvider();
            MemoryStream memory = new MemoryStream();
            CryptoStream crypto = new CryptoStream(memory, descsp.CreateEncryptor(_desKey, _desKey), CryptoStreamMode.Write);
            StreamWriter sw = new StreamWriter(crypto);
            sw.Write(originalString);
            sw.Flush();
            crypto.FlushFinalBlock();
            sw.Flush();
            return Convert.ToBase64String(memory.GetBuffer(), 0, (int)memory.Length);
        }

        /// <summary>
        /// Decrypted the given encrypted string, using the DES decryption algorithm.
        /// </summary>
        /// <param name="cryptedString">The given encrypted string.</param>
        /// <returns>Returns a decrypted result, which is the original string, depends on the given encrypted string.</returns>
        public static string Decrypt(string cryptedString)
        {
            if (String.IsNullOrEmpty(cryptedString))
            {
                throw new ArgumentNullException("The string which needs to be decrypted can not be empty.");
            }
            DESCryptoServiceProvider descsp = new DESCryptoServiceProvider();
            MemoryStream memory = new MemoryStream(Convert.FromBase64String(cryptedString));
            CryptoStream crypto = new CryptoStream(memory, descsp.CreateDecryptor(_desKey, _desKey), CryptoStreamMode.Read);
            StreamReader sr = new StreamReader(crypto);
            return sr.ReadToEnd();
        }

        /// <summary>
        /// DES Key.
        /// </summary>
        private static byte[] _desKey = Encoding.ASCII.GetBytes("CHANGEME");
    }
}
