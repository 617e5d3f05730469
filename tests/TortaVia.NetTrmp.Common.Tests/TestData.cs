using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NPOI.XSSF.UserModel;
using TortaVia.NetTrmp.Common.BLL;

namespace TortaVia.NetTrmp.Common.Tests
{
    /// <summary>
    /// Fixture rows added through the library, with unique keys so that tests sharing one database don't meet.
    /// </summary>
    internal static class TestData
    {
        public static string Unique(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>A new top-level company ("0:nnnnnn") or a child of parentId.</summary>
        public static string AddCompany(string name, string parentId = "0")
        {
            var id = parentId + ":" + new Random().Next(100000, 999999);
            Company.Add(new Model.Company { ID = id, Name = name, Parent = parentId, State = 1 });
            return id;
        }

        public static Model.People AddPerson(string companyId, string name = "Tester", string username = null)
        {
            var person = new Model.People
            {
                Username = username ?? Unique("u"),
                Name = name,
                Password = TortaVia.Utility.EnDeCryption.DeEnCode.Encode("secret"),
                Audited = "1",
                Company = companyId,
                RegTime = DateTime.Now
            };
            People.Add(person);
            return person;
        }

        /// <summary>A random int key for tables whose ids the caller chooses (permissions, modules).</summary>
        public static int UniqueInt() => Random.Shared.Next(1_000_000, int.MaxValue);

        /// <summary>Saves the export as a temporary workbook and reads its cells back as text, header row first.</summary>
        public static List<string[]> ExportRows(TortaVia.Office.Excel.Export export)
        {
            var path = Path.Combine(Path.GetTempPath(), Unique("export") + ".xlsx");
            export.Save(path);
            List<string[]> rows;
            using (var stream = File.OpenRead(path))
            {
                var sheet = new XSSFWorkbook(stream).GetSheetAt(0);
                int width = sheet.GetRow(0).LastCellNum;
                rows = Enumerable.Range(0, sheet.LastRowNum + 1)
                    .Select(r => Enumerable.Range(0, width).Select(c => sheet.GetRow(r).GetCell(c)?.StringCellValue ?? "").ToArray()).ToList();
            }
            File.Delete(path);
            return rows;
        }
    }
}
