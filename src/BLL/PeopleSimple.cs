/*
 * Sorts and pages an in-memory list of people according to a PageInfo, as an extension method on
 * the list. Up to three caller sort fields are applied in order. Username is added last as a
 * tie-breaker unless the caller already sorts by it. The result is then paged, cut to a top count,
 * or returned whole.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TortaVia.NetTrmp.Common.Model;
using TortaVia.NetTrmp.Common.Enums;

namespace TortaVia.NetTrmp.Common.BLL
{
    public static class PeopleSimple
    {
        /// <summary>
        /// Adds a secondary key for one of four field names, matched without regard to case.
        /// "RealName" sorts on the Realname property, and null or any other name returns the list
        /// unchanged.
        /// </summary>
        private static IOrderedEnumerable<Model.PeopleSimple> AddOrderType(IOrderedEnumerable<Model.PeopleSimple> list, string fild, SortType type)
        {
            if ("Username".Equals(fild, StringComparison.OrdinalIgnoreCase))
            {
                if (type == SortType.Asc)
                {
                    return list.ThenBy(a => a.Username);
                }
                else
                {
                    return list.ThenByDescending(a => a.Username);
                }
            }
            else if ("RealName".Equals(fild, StringComparison.OrdinalIgnoreCase))
            {
                if (type == SortType.Asc)
                {
                    return list.ThenBy(a => a.Realname);
                }
                else
                {
                    return list.ThenByDescending(a => a.Realname);
                }
            }
            else if ("CompanyId".Equals(fild, StringComparison.OrdinalIgnoreCase))
            {
                if (type == SortType.Asc)
                {
                    return list.ThenBy(a => a.CompanyId);
                }
                else
                {
                    return list.ThenByDescending(a => a.CompanyId);
                }
            }
            else if ("CompanyName".Equals(fild, StringComparison.OrdinalIgnoreCase))
            {
                if (type == SortType.Asc)
                {
                    return list.ThenBy(a => a.CompanyName);
                }
                else
                {
                    return list.ThenByDescending(a => a.CompanyName);
                }
            }
            else
            {
                return list;
            }
        }

        public static List<Model.PeopleSimple> DoPageInfo(this List<Model.PeopleSimple> peopleSimples, PageInfo pageInfo)
        {
            if (pageInfo == null)
            {
                // Without paging info the same list instance is returned unsorted; otherwise a new
                // list is built.
                return peopleSimples;
            }

            // The total count is recorded before paging so callers can compute the number of
            // pages.
            pageInfo.RecordCount = peopleSimples.Count;

            // A constant key gives an IOrderedEnumerable that ThenBy can extend while keeping the
            // list's original order, since LINQ ordering is stable.
            IOrderedEnumerable<Model.PeopleSimple> temp = peopleSimples.OrderBy(a => 1);

            var otherSortField = "Username";       //默认按照基础信息中的姓名进行排序

            if (otherSortField.Equals(pageInfo.SortField1, StringComparison.OrdinalIgnoreCase)
                || otherSortField.Equals(pageInfo.SortField2, StringComparison.OrdinalIgnoreCase)
                || otherSortField.Equals(pageInfo.SortField3, StringComparison.OrdinalIgnoreCase))
            {
                otherSortField = null;         //如果调用者指定排序字段，则不进行默认排序
            }

            temp = AddOrderType(temp, pageInfo.SortField1, pageInfo.SortType1);
            temp = AddOrderType(temp, pageInfo.SortField2, pageInfo.SortType2);
            temp = AddOrderType(temp, pageInfo.SortField3, pageInfo.SortType3);
            // The default Username key follows the caller's fields and uses SortType1 as its
            // direction.
            temp = AddOrderType(temp, otherSortField, pageInfo.SortType1);

            if (pageInfo.IsPage)
            {
                // CurrentPageIndex counts from zero: index 2 with PageSize 10 skips 20 items and
                // returns items 21 to 30.
                return temp
                    .Skip(pageInfo.CurrentPageIndex * pageInfo.PageSize)
                    .Take(pageInfo.PageSize)
                    .ToList();
            }
            else
            {
                if (pageInfo.IsSelectTop)
                {
                    return temp.Take(pageInfo.PageSize).ToList();
                }
                else
                {
                    return temp.ToList();
                }
            }
        }
    }
}
