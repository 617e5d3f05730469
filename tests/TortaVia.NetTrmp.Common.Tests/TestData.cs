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
        /// <summary>
        /// Eight hex characters of a new Guid, e.g. "u" becomes "u3f2a9c1b".
        /// </summary>
        public static string Unique(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>A new top-level company ("0:nnnnnn") or a child of parentId.</summary>
        public static string AddCompany(string name, string parentId = "0")
        {
            // The ID embeds the parent's ID: parent "0" gives e.g. "0:482913", and a child of that
            // gives "0:482913:105577".
            var id = parentId + ":" + new Random().Next(100000, 999999);
            Company.Add(new Model.Company { ID = id, Name = name, Parent = parentId, State = 1 });
            return id;
        }

        /// <summary>A new root company (no parent) with a unique numeric ID.</summary>
        public static string AddRoot(string name)
        {
            // A nine-digit number, 100000000 to 999999998.
            var id = new Random().Next(100000000, 999999999).ToString();
            Company.Add(new Model.Company { ID = id, Name = name, State = 1 });
            return id;
        }

        /// <summary>A new customer of companyId, with the next free CustomerId and a unique token.</summary>
        public static Model.Customer AddCustomer(string companyId, string name = "Customer", string extendedSettings = null)
        {
            // The CustomerId is one past the current maximum.
            var customer = new Model.Customer
            {
                CustomerId = Customer.GetMaxId() + 1,
                CustomerToken = Unique("t"),
                CustomerName = name,
                CustomerCompanyId = companyId,
                ExtendedSettings = extendedSettings
            };
            Customer.Add(customer);
            return customer;
        }

        public static Model.People AddPerson(string companyId, string name = "Tester", string username = null)
        {
            // The password is stored in its DeEnCode form. Audited "1" marks the person as
            // audited.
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

        /// <summary>
        /// Random.Next's upper bound is exclusive, so values run from 1000000 to int.MaxValue - 2.
        /// </summary>
        public static int UniqueNumber() => new Random().Next(1000000, int.MaxValue - 1);

        /// <summary>A property of one resource category; createCustomer &lt; 0 shares it with relatedCustomers ("-1" or "|id|").</summary>
        public static Model.ExtendedProperties AddProperty(int category, int createCustomer, string relatedCustomers, int significance = 0, string creator = null)
        {
            // RelatedResource is a '|'-delimited list, "|1|" for category 1.
            var property = new Model.ExtendedProperties
            {
                PropertyId = Guid.NewGuid(), PropertyName = Unique("prop"), RelatedResource = "|" + category + "|", Creator = creator,
                CreateTime = DateTime.Now, SignificanceLevel = significance, RelatedCustomers = relatedCustomers, CreateCustomer = createCustomer
            };
            ExtendedProperties.Add(property);
            return property;
        }

        /// <summary>A value of the property, under parent (null: a root value), placed after the property's other values.</summary>
        public static Model.ExtendedPropertyContext AddContext(Guid propertyId, string name, Model.ExtendedPropertyContext parent = null, int createCustomer = -1, string relatedCustomers = "-1")
        {
            // A root value gets a unique QueryId. A child appends ":name" to its parent's, e.g.
            // "q1a2b3c4d:A".
            var context = new Model.ExtendedPropertyContext
            {
                ContextId = Guid.NewGuid(), ContextName = name, PropertyId = propertyId, ParentContext = parent?.ContextId ?? Guid.Empty,
                QueryId = parent == null ? Unique("q") : parent.QueryId + ":" + name, CreateCustomer = createCustomer, RelatedCustomers = relatedCustomers
            };
            ExtendedPropertyContext.Add(context, true);
            return context;
        }

        /// <summary>Writes a temporary xlsx workbook of text cells: the header row, then the rows.</summary>
        public static string Workbook(string[] headers, params string[][] rows)
        {
            var path = Path.Combine(Path.GetTempPath(), Unique("sheet") + ".xlsx");
            using var workbook = new XSSFWorkbook();
            var sheet = workbook.CreateSheet();
            // Prepend puts the header at sheet row 0, so data starts at row 1.
            foreach (var (cells, r) in rows.Prepend(headers).Select((cells, r) => (cells, r)))
            {
                var row = sheet.CreateRow(r);
                for (int c = 0; c < cells.Length; c++)
                    row.CreateCell(c).SetCellValue(cells[c]);
            }
            // Both using declarations dispose at return: the stream is closed before the caller
            // opens the file.
            using var stream = File.Create(path);
            workbook.Write(stream, false);
            return path;
        }

        /// <summary>Saves the export as a temporary workbook and reads its cells back as text, header row first.</summary>
        public static List<string[]> ExportRows(TortaVia.Office.Excel.Export export)
        {
            var path = Path.Combine(Path.GetTempPath(), Unique("export") + ".xlsx");
            export.Save(path);
            List<string[]> rows;
            using (var stream = File.OpenRead(path))
            {
                var sheet = new XSSFWorkbook(stream).GetSheetAt(0);
                // The header row sets the width, and missing cells read back as "".
                int width = sheet.GetRow(0).LastCellNum;
                rows = Enumerable.Range(0, sheet.LastRowNum + 1)
                    .Select(r => Enumerable.Range(0, width).Select(c => sheet.GetRow(r).GetCell(c)?.StringCellValue ?? "").ToArray()).ToList();
            }
            // The read stream is closed by this point, so the file can be deleted.
            File.Delete(path);
            return rows;
        }

        /// <summary>Runs SQL with positional @p0.. arguments, for rows no library class writes (a person's tags).</summary>
        public static void Sql(string sql, params object[] args)
        {
            // The connection string comes from the NETTRMP_DB environment variable.
            using var conn = new Npgsql.NpgsqlConnection(System.Environment.GetEnvironmentVariable("NETTRMP_DB"));
            conn.Open();
            using var cmd = new Npgsql.NpgsqlCommand(sql, conn);
            for (int i = 0; i < args.Length; i++)
                cmd.Parameters.AddWithValue("p" + i, args[i]);
            cmd.ExecuteNonQuery();
        }
    }
}
