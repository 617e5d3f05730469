// A small working replacement of the maker's TortaVia.Office library, written from its callers in src/.
using System;
using System.Data;
using System.Globalization;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace TortaVia.Office.Excel
{
    /// <summary>
    /// Base of an export to a workbook: <see cref="Save"/> calls <see cref="PrepareData"/>, which fills
    /// <see cref="TableValue"/>, and writes that table as one sheet (first row = column names).
    /// </summary>
    public abstract class Export
    {
        /// <summary>
        /// The data to write, filled by <see cref="PrepareData"/>.
        /// </summary>
        protected DataTable TableValue { get; set; }

        /// <summary>
        /// Prepares the data and writes the workbook to <paramref name="filePath"/>: .xls gives the old binary format,
        /// any other name xlsx. Returns false, writing nothing, when <see cref="PrepareData"/> returns false.
        /// </summary>
        public bool Save(string filePath)
        {
            if (!PrepareData())
            {
                return false;
            }
            DataTable table = TableValue ?? new DataTable();
            using IWorkbook workbook = string.Equals(Path.GetExtension(filePath), ".xls", StringComparison.OrdinalIgnoreCase)
                ? new HSSFWorkbook()
                : new XSSFWorkbook();
            ISheet sheet = workbook.CreateSheet(string.IsNullOrEmpty(table.TableName) ? "Sheet1" : table.TableName);
            IRow headerRow = sheet.CreateRow(0);
            for (int c = 0; c < table.Columns.Count; c++)
            {
                headerRow.CreateCell(c).SetCellValue(table.Columns[c].ColumnName);
            }
            for (int r = 0; r < table.Rows.Count; r++)
            {
                IRow row = sheet.CreateRow(r + 1);
                for (int c = 0; c < table.Columns.Count; c++)
                {
                    SetCell(row, c, table.Rows[r][c]);
                }
            }
            using var stream = new FileStream(filePath, FileMode.Create, FileAccess.Write);
            workbook.Write(stream, false);
            return true;
        }

        /// <summary>
        /// Fills <see cref="TableValue"/>; returns false when there is nothing to export.
        /// </summary>
        protected abstract bool PrepareData();

        private static void SetCell(IRow row, int column, object value)
        {
            switch (value)
            {
                case null:
                case DBNull:
                    return;
                case bool flag:
                    row.CreateCell(column).SetCellValue(flag);
                    return;
                case DateTime date:
                    row.CreateCell(column).SetCellValue(date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
                    return;
                case byte or sbyte or short or ushort or int or uint or long or ulong or float or double or decimal:
                    row.CreateCell(column).SetCellValue(Convert.ToDouble(value, CultureInfo.InvariantCulture));
                    return;
                default:
                    row.CreateCell(column).SetCellValue(Convert.ToString(value, CultureInfo.InvariantCulture));
                    return;
            }
        }
    }
}
