// A small working replacement of the maker's TortaVia.Office library, written from its callers in src/.
namespace TortaVia.Office.Excel
{
    /// <summary>
    /// One problem found while importing a workbook.
    /// </summary>
    public class ErrorInfo
    {
        /// <summary>
        /// The kind of problem (the callers use -1).
        /// </summary>
        public int ErrorCode { get; set; }

        /// <summary>
        /// The 0-based data row the problem is in, or -2 for the file as a whole.
        /// </summary>
        public int IntValue { get; set; }

        /// <summary>
        /// The message for the user.
        /// </summary>
        public string ShowMessage { get; set; }
    }
}
