/*
 * Data access for the PocketAplipay table, keyed by Username rather than by a generated ID.
 * GetList filters and pages the rows, and Search converts that same table into typed models.
 */
using System;
using System.Data;
using System.Linq;
using TortaVia.NetTrmp.Common.IDAL.RedPocket;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 支付宝绑定数据访问类（帐号由 BLL 加密后存放）
    /// </summary>
    public class PocketAplipay : KeyedTable<Model.RedPocket.PocketAplipay, string>, IPocketAplipay
    {
        /// <summary>
        /// Username is the key column, so base-class lookups take a string.
        /// </summary>
        public PocketAplipay() : base("Username")
        {
        }

        public T[] Search<T>(int? DeleteSign, bool IsSearchAddTime, DateTime? AddTime, string Creator, string Username, bool IsSearchName, string Name, bool IsSearchAplipayAccount, string AplipayAccount, PageInfo pageInfo) where T : Model.RedPocket.PocketAplipay, new()
        {
            // Delegates to GetList and converts its rows to T.
            return Db.ToList<T>(GetList(DeleteSign, IsSearchAddTime, AddTime, Creator, Username, IsSearchName, Name, IsSearchAplipayAccount, AplipayAccount, pageInfo)).ToArray();
        }

        public DataTable GetList(int? DeleteSign, bool IsSearchAddTime, DateTime? AddTime, string Creator, string Username, bool IsSearchName, string Name, bool IsSearchAplipayAccount, string AplipayAccount, PageInfo pageInfo)
        {
            // DeleteSign, Creator and Username use Eq; AddTime, Name and AplipayAccount are
            // applied only through their flags.
            var filter = new Filter().Eq("DeleteSign", DeleteSign).Flag(IsSearchAddTime, "AddTime", AddTime).Eq("Creator", Creator)
                .Eq("Username", Username).Flag(IsSearchName, "Name", Name).Flag(IsSearchAplipayAccount, "AplipayAccount", AplipayAccount);
            // Newest AddTime first.
            return Db.Select("PocketAplipay", filter, pageInfo, "AddTime desc");
        }
    }
}
