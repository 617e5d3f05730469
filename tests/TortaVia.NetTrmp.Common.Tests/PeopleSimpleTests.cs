/*
 * Tests the in-memory DoPageInfo extension on a list of simple person records. It covers sorting
 * by named fields with a tie-break, paging by index and size, top-N selection and the null and
 * unpaged forms. People() builds a fresh unsorted list on every call, so no test sees another's
 * sort.
 */
using System.Collections.Generic;
using System.Linq;
using TortaVia.NetTrmp.Common.BLL;
using TortaVia.NetTrmp.Common.Enums;
using TortaVia.NetTrmp.Common.Model;
using Xunit;

namespace TortaVia.NetTrmp.Common.Tests
{
    public class PeopleSimpleTests
    {
        /// <summary>
        /// Two people share the name Li and two share each company, so tie-breaking shows in the
        /// results.
        /// </summary>
        private static List<Model.PeopleSimple> People() => new List<Model.PeopleSimple>
        {
            new Model.PeopleSimple { Username = "c", Realname = "Li", CompanyId = "0:01" },
            new Model.PeopleSimple { Username = "a", Realname = "Wang", CompanyId = "0:02" },
            new Model.PeopleSimple { Username = "b", Realname = "Li", CompanyId = "0:01" },
            new Model.PeopleSimple { Username = "d", Realname = "Zhao", CompanyId = "0:02" },
        };

        [Fact]
        public void DoPageInfoSortsThenPages()
        {
            // Name ascending gives Li(b), Li(c), Wang(a), Zhao(d). Page 0 of size 3 is b, c, a,
            // and RecordCount is set to the full 4.
            var pageInfo = new PageInfo { SortField1 = "RealName", SortType1 = SortType.Asc, IsPage = true, CurrentPageIndex = 0, PageSize = 3 };
            var page = People().DoPageInfo(pageInfo);
            Assert.Equal(4, pageInfo.RecordCount);
            // ties on the name fall back to the username, in the first sort's direction
            Assert.Equal(new[] { "b", "c", "a" }, page.Select(p => p.Username));

            pageInfo.CurrentPageIndex = 1;
            // Page 1 of size 3 holds only the fourth record, d.
            Assert.Equal(new[] { "d" }, People().DoPageInfo(pageInfo).Select(p => p.Username));
        }

        [Fact]
        public void DoPageInfoTopAndUnpagedForms()
        {
            // A null PageInfo returns all four records.
            Assert.Equal(4, People().DoPageInfo(null).Count);
            var top = new PageInfo { SortField1 = "CompanyId", SortType1 = SortType.Desc, SortField2 = "Username", SortType2 = SortType.Asc, IsPage = false, IsSelectTop = true, PageSize = 2 };
            // CompanyId descending puts "0:02" first, and its ties a and d are ordered by Username
            // ascending. The top 2 without paging is a, d.
            Assert.Equal(new[] { "a", "d" }, People().DoPageInfo(top).Select(p => p.Username));
            var all = new PageInfo { IsPage = false, SortField1 = "Username", SortType1 = SortType.Desc };
            // With no second sort field, Username descending alone decides the order.
            Assert.Equal(new[] { "d", "c", "b", "a" }, People().DoPageInfo(all).Select(p => p.Username));
        }
    }
}
