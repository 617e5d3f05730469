using System;
using System.Collections.Generic;
using TortaVia.NetTrmp.Common.BLL.Import;
using TortaVia.NetTrmp.Common.BLL.RedPocket;
using Xunit;

namespace TortaVia.NetTrmp.Common.Tests
{
    public class CommonImportHolderTests
    {
        private sealed class SheetImport : ICommonImport
        {
            public SheetImport(int moudleId) => MoudleId = moudleId;
            public int MoudleId { get; }
            public string CurUser { get; set; }
            public string CurCompanyId { get; set; }
            public string CurPeopleRange { get; set; }
            public string CustomerToken { get; set; }
            public string TempleteUrl() => "/templates/pocket.xlsx";
            public Office.Excel.Import Import { get; } = new PocketPeopleImport();
            public string ImportDescription() => "红包人员";
        }

        [Fact]
        public void RegistryKeepsTheLatestImportPerModule()
        {
            var id = new Random().Next(100000, int.MaxValue);
            var first = new SheetImport(id);
            CommonImportHolder.Add(first);
            Assert.Same(first, CommonImportHolder.Get(id));
            var second = new SheetImport(id);
            CommonImportHolder.Add(second);
            CommonImportHolder.Add(null);
            Assert.Same(second, CommonImportHolder.Get(id));
            Assert.Throws<KeyNotFoundException>(() => CommonImportHolder.Get(id - 1));
        }
    }
}
