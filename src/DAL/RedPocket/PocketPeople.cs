/*
 * Data access for the PocketPeople table, keyed by Id through KeyedTable. GetList builds the
 * filter and pages the rows, and Search reuses it and maps each row to T.
 */
using System;
using System.Data;
using System.Linq;
using TortaVia.NetTrmp.Common.IDAL.RedPocket;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 红包活动指定人员数据访问类
    /// </summary>
    public class PocketPeople : KeyedTable<Model.RedPocket.PocketPeople, Guid>, IPocketPeople
    {
        /// <summary>
        /// Id is the key column handed to the base class.
        /// </summary>
        public PocketPeople() : base("Id")
        {
        }

        public T[] Search<T>(Guid? Id, Guid? AppId, string Username, string Name, bool IsSearchCompany, string Company, decimal? integral, int? State, int? DeleteSign, bool IsSearchAddTime, DateTime? AddTime, string Creator, int? OrderIndex, bool IsSearchPrice, decimal? Price, bool IsSearchDecription, string Decription, PageInfo pageInfo) where T : Model.RedPocket.PocketPeople, new()
        {
            // Same filter and order as GetList, with each row converted to T.
            return Db.ToList<T>(GetList(Id, AppId, Username, Name, IsSearchCompany, Company, integral, State, DeleteSign, IsSearchAddTime, AddTime, Creator, OrderIndex, IsSearchPrice, Price, IsSearchDecription, Decription, pageInfo)).ToArray();
        }

        public DataTable GetList(Guid? Id, Guid? AppId, string Username, string Name, bool IsSearchCompany, string Company, decimal? integral, int? State, int? DeleteSign, bool IsSearchAddTime, DateTime? AddTime, string Creator, int? OrderIndex, bool IsSearchPrice, decimal? Price, bool IsSearchDecription, string Decription, PageInfo pageInfo)
        {
            // The lowercase integral parameter feeds the Integral column. Company, AddTime, Price
            // and Decription are applied only through their flags; the other columns use Eq.
            var filter = new Filter().Eq("Id", Id).Eq("AppId", AppId).Eq("Username", Username).Eq("Name", Name)
                .Flag(IsSearchCompany, "Company", Company).Eq("Integral", integral).Eq("State", State).Eq("DeleteSign", DeleteSign)
                .Flag(IsSearchAddTime, "AddTime", AddTime).Eq("Creator", Creator).Eq("OrderIndex", OrderIndex)
                .Flag(IsSearchPrice, "Price", Price).Flag(IsSearchDecription, "Decription", Decription);
            // OrderIndex first, then AddTime ascending, unlike the other red-packet lists, which
            // show the newest first.
            return Db.Select("PocketPeople", filter, pageInfo, "OrderIndex, AddTime");
        }
    }
}
