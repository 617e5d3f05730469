// A small working replacement of the maker's TortaVia.Office library, written from its callers in src/.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using NPOI.SS.UserModel;

namespace TortaVia.Office.Excel
{
    /// <summary>
    /// Base of an import from a workbook (xls or xlsx): <see cref="Run"/> reads the first sheet of
    /// <see cref="OpenFilePath"/> into <see cref="DataInExcel"/> (first row = headers, every cell as text), then calls
    /// <see cref="CheckData"/>, and <see cref="SavaData"/> when the check passes. Problems, and what either of them throws, are listed in <see cref="Errors"/>.
    /// </summary>
    public abstract class Import
    {
        /// <summary>
        /// The workbook to import.
        /// </summary>
        public string OpenFilePath { get; set; }

        /// <summary>
        /// The first sheet as read by <see cref="Run"/>: string columns named by the header row, one row per later sheet row.
        /// </summary>
        public DataTable DataInExcel { get; private set; }

        /// <summary>
        /// The problems found by the last <see cref="Run"/>.
        /// </summary>
        public List<ErrorInfo> Errors { get; } = new List<ErrorInfo>();

        /// <summary>
        /// Reads the workbook, checks it and, when the check passes, saves it. Returns true when the data was saved.
        /// </summary>
        public bool Run()
        {
            Errors.Clear();
            DataInExcel = null;
            try
            {
                DataInExcel = ReadFirstSheet(OpenFilePath);
            }
            catch (Exception ex)
            {
                Errors.Add(new ErrorInfo { ErrorCode = -1, IntValue = -2, ShowMessage = "无法读取Excel文件：" + ex.Message });
                return false;
            }
            try
            {
                return CheckData() && SavaData();
            }
            catch (Exception ex)
            {
                Errors.Add(new ErrorInfo { ErrorCode = -1, IntValue = -2, ShowMessage = ex.Message });
                return false;
            }
        }

        /// <summary>
        /// The headers the workbook must have.
        /// </summary>
        protected abstract string[] GetColomns();

        /// <summary>
        /// Checks that every header of <see cref="GetColomns"/> is present; each missing one is added to <see cref="Errors"/>.
        /// </summary>
        protected virtual bool CheckData()
        {
            if (DataInExcel == null)
            {
                Errors.Add(new ErrorInfo { ErrorCode = -1, IntValue = -2, ShowMessage = "未能找到要导入数据" });
                return false;
            }
            bool passed = true;
            foreach (string header in GetColomns() ?? Array.Empty<string>())
            {
                if (!DataInExcel.Columns.Contains(header))
                {
                    Errors.Add(new ErrorInfo { ErrorCode = -1, IntValue = -2, ShowMessage = "缺少列 [" + header + "]" });
                    passed = false;
                }
            }
            return passed;
        }

        /// <summary>
        /// Saves the checked data; returns true on success.
        /// </summary>
        protected abstract bool SavaData();

        private static DataTable ReadFirstSheet(string path)
        {
            using var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            using IWorkbook workbook = WorkbookFactory.Create(stream);
            var table = new DataTable();
            if (workbook.NumberOfSheets == 0)
            {
                return table;
            }
            ISheet sheet = workbook.GetSheetAt(0);
            IRow headerRow = sheet.GetRow(sheet.FirstRowNum);
            if (headerRow == null)
            {
                return table;
            }
            var columnOfCell = new List<(int Cell, int Column)>();
            for (int c = 0; c < headerRow.LastCellNum; c++)
            {
                string header = CellText(headerRow.GetCell(c)).Trim();
                if (header.Length == 0 || table.Columns.Contains(header))
                {
                    continue;
                }
                table.Columns.Add(header, typeof(string));
                columnOfCell.Add((c, table.Columns.Count - 1));
            }
            for (int r = sheet.FirstRowNum + 1; r <= sheet.LastRowNum; r++)
            {
                IRow row = sheet.GetRow(r);
                DataRow dataRow = table.NewRow();
                foreach ((int cell, int column) in columnOfCell)
                {
                    dataRow[column] = CellText(row?.GetCell(cell));
                }
                table.Rows.Add(dataRow);
            }
            return table;
        }

        private static string CellText(ICell cell)
        {
            if (cell == null)
            {
                return string.Empty;
            }
            CellType type = cell.CellType == CellType.Formula ? cell.CachedFormulaResultType : cell.CellType;
            switch (type)
            {
                case CellType.String:
                    return cell.StringCellValue ?? string.Empty;
                case CellType.Boolean:
                    return cell.BooleanCellValue.ToString();
                case CellType.Numeric:
                    if (DateUtil.IsCellDateFormatted(cell))
                    {
                        DateTime? date = cell.DateCellValue;
                        if (date == null)
                        {
                            return string.Empty;
                        }
                        return date.Value.TimeOfDay == TimeSpan.Zero
                            ? date.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)
                            : date.Value.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                    }
                    double number = cell.NumericCellValue;
                    return Math.Abs(number) < 7.9e27 ? ((decimal)number).ToString(CultureInfo.InvariantCulture) : number.ToString(CultureInfo.InvariantCulture);
                default:
                    return string.Empty;
            }
        }
    }
}
