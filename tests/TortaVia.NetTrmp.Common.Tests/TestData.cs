using System;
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

        /// <summary>Runs SQL with positional @p0.. arguments, for rows no library class writes (a person's tags).</summary>
        public static void Sql(string sql, params object[] args)
        {
            using var conn = new Npgsql.NpgsqlConnection(System.Environment.GetEnvironmentVariable("NETTRMP_DB"));
            conn.Open();
            using var cmd = new Npgsql.NpgsqlCommand(sql, conn);
            for (int i = 0; i < args.Length; i++)
                cmd.Parameters.AddWithValue("p" + i, args[i]);
            cmd.ExecuteNonQuery();
        }
    }
}
