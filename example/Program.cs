// Adds a small company tree through the library's business layer and prints it back.
// Needs NETTRMP_DB (an Npgsql connection string to a database made with src/DAL/schema.sql).
using System;
using TortaVia.NetTrmp.Common.BLL;
using TortaVia.NetTrmp.Common.Enums;
using Model = TortaVia.NetTrmp.Common.Model;

if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("NETTRMP_DB")))
{
    Console.Error.WriteLine("Set NETTRMP_DB to the Npgsql connection string of a NetTrmp database.");
    return 1;
}

if (!Company.Exists("0"))
    Company.Add(new Model.Company { ID = "0", Name = "Head Office", State = 1 });

// GetNewId gives the next free child id, so every run adds a new region
var region = AddCompany("0", "East Region");
foreach (var name in new[] { "Sales", "Training", "Support" })
    AddCompany(region, name);

Console.WriteLine($"{region}  {Company.GetFullName(region)}");
foreach (var company in Company.GetSubCompanys(region, "", "name", SortType.Asc))
    Console.WriteLine($"  {company.ID}  {Company.GetCompanyNameWithParent(company.ID)}");
return 0;

static string AddCompany(string parentId, string name)
{
    var id = Company.GetNewId(parentId);
    Company.Add(new Model.Company { ID = id, Name = name, Parent = parentId, State = 1 });
    return id;
}
