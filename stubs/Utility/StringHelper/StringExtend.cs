// A small working replacement of the maker's TortaVia.Utility library, written from its callers in src/.
using System;

namespace TortaVia.Utility.StringHelper
{
    /// <summary>
    /// String extensions.
    /// </summary>
    public static class StringExtend
    {
        /// <summary>
        /// Splits the text at the separator, optionally dropping empty parts and trimming each part
        /// (a part that is blank after trimming counts as empty).
        /// </summary>
        public static string[] SplitString(this string text, char separator, bool removeEmpty, bool trim)
        {
            StringSplitOptions options = (removeEmpty ? StringSplitOptions.RemoveEmptyEntries : StringSplitOptions.None)
                | (trim ? StringSplitOptions.TrimEntries : StringSplitOptions.None);
            return text.Split(separator, options);
        }
    }
}
