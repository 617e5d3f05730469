// A small working replacement of the maker's TortaVia.Utility library, written from its callers in src/.
using System;
using System.Security.Cryptography;
using System.Text;

namespace TortaVia.Utility.EnDeCryption
{
    /// <summary>
    /// Reversible encryption of text (passwords, personal data): AES-256-CBC with a fixed key and IV, as Base64.
    /// The same text always gives the same code, so encoded values can be compared.
    /// </summary>
    public static class DeEnCode
    {
        private static readonly byte[] Key = SHA256.HashData(Encoding.UTF8.GetBytes("TortaVia.Utility.EnDeCryption.DeEnCode/key"));
        private static readonly byte[] IV = SHA256.HashData(Encoding.UTF8.GetBytes("TortaVia.Utility.EnDeCryption.DeEnCode/iv"))[..16];

        /// <summary>
        /// Encrypts the text; null stays null.
        /// </summary>
        public static string Encode(string text)
        {
            if (text == null)
            {
                return null;
            }
            using Aes aes = Aes.Create();
            aes.Key = Key;
            return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(text), IV));
        }

        /// <summary>
        /// Decrypts a code made by <see cref="Encode"/>. Null, empty text, and text that is not such a code
        /// (a value stored before it was encoded) come back unchanged.
        /// </summary>
        public static string Decode(string code)
        {
            if (string.IsNullOrEmpty(code))
            {
                return code;
            }
            try
            {
                using Aes aes = Aes.Create();
                aes.Key = Key;
                return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(code), IV));
            }
            catch (FormatException)
            {
                return code;
            }
            catch (CryptographicException)
            {
                return code;
            }
        }
    }
}
