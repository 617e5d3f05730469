// A small working replacement of the maker's TortaVia.Utility library, written from its callers in src/.
using System;
using System.Text;

namespace TortaVia.Utility.EnDeCryption
{
    /// <summary>
    /// MD5 digests of text.
    /// </summary>
    public static class MD5
    {
        /// <summary>
        /// The MD5 digest of the UTF-8 bytes of the text (null counts as empty), as 32 upper-case hex digits.
        /// </summary>
        public static string GetStringMD5Code(string text)
        {
            return Convert.ToHexString(System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(text ?? string.Empty)));
        }
    }
}
