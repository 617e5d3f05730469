/*
 * Tracks who is online, with one row per user and subsystem. Update matches rows on Username and
 * SystemCode, UpdateLastTime refreshes LastTime, and DoEraseOnline purges rows idle longer than
 * the timeout. Two Search overloads read the table: one filters on plain columns, and one is an
 * administrator view joined to People that adds company and real name.
 */
using System;
using System.Data;
using System.Linq;
using TortaVia.NetTrmp.Common.Enums;
using TortaVia.NetTrmp.Common.IDAL;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 在线人员数据访问类（每个用户每个子系统一行）
    /// </summary>
    public class Online : IOnline
    {
        //超过此时长未操作即视为下线
        private static readonly TimeSpan timeout = TimeSpan.FromMinutes(20);

        public bool Exists(string ID, string Username, int SystemCode, string LoginTime)
        {
            // is not distinct from lets a null ID match a stored null, which a plain = comparison
            // never does.
            return Db.Exists("select 1 from Online where ID is not distinct from @p0 and Username = @p1 and SystemCode = @p2 and LoginTime = @p3", ID, Username, SystemCode, LoginTime);
        }

        public bool Add(Model.Online model)
        {
            return Db.Insert("Online", model);
        }

        public bool Update(Model.Online model)
        {
            // Rows are matched on Username and SystemCode, not ID, so the update hits that user's
            // row for that subsystem.
            return Db.Update("Online", model, "Username", "SystemCode");
        }

        public bool Delete(string ID, string Username, int? SystemCode)
        {
            // SystemCode is nullable here, so one call can target a user's rows across subsystems.
            return Db.Delete("Online", new Filter().Eq("ID", ID).Eq("Username", Username).Eq("SystemCode", SystemCode));
        }

        public DataTable Search(bool IsSearchID, string ID, string Username, int? SystemCode, string LoginTime, string User_IP, bool IsSearchActions, string Actions, DateTime? LastTime, PageInfo pageInfo)
        {
            var filter = new Filter().Flag(IsSearchID, "ID", ID).Eq("Username", Username).Eq("SystemCode", SystemCode).Eq("LoginTime", LoginTime)
                .Eq("User_IP", User_IP).Flag(IsSearchActions, "Actions", Actions).Eq("LastTime", LastTime);
            // The most recent activity comes first.
            return Db.Select("Online", filter, pageInfo, "LastTime desc");
        }

        public bool UpdateLastTime(string Username, int SystemCode, DateTime time)
        {
            // The result is false when the user has no row for that subsystem, because nothing is
            // updated.
            return Db.Execute("update Online set LastTime = @p2 where Username = @p0 and SystemCode = @p1", Username, SystemCode, time) > 0;
        }

        /// <summary>
        /// 管理查询：附带机构 Company 与姓名 Realname；DateTime.MinValue 表示不限，ipRange 为“起始IP-结束IP”或单个IP
        /// </summary>
        public DataTable Search(string companyId, string userText, DateTime minLoginTime, DateTime maxLoginTime, DateTime minLastOperateTime, DateTime maxLastOperateTime, string ipRange, PageInfo pageInfo, params SystemCode[] codelist)
        {
            var filter = new Filter().Under("p.Company", companyId);
            if (!string.IsNullOrEmpty(userText))
                filter.Raw("o.Username like {0} or p.Name like {0}", "%" + userText + "%");
            if (minLoginTime != DateTime.MinValue)
                filter.Raw("o.LoginTime::timestamp >= {0}", minLoginTime);
            if (maxLoginTime != DateTime.MinValue)
                filter.Raw("o.LoginTime::timestamp <= {0}", maxLoginTime);
            if (minLastOperateTime != DateTime.MinValue)
                filter.Raw("o.LastTime >= {0}", minLastOperateTime);
            if (maxLastOperateTime != DateTime.MinValue)
                filter.Raw("o.LastTime <= {0}", maxLastOperateTime);
            if (!string.IsNullOrEmpty(ipRange))
            {
                var ips = ipRange.Split('-');
                filter.Raw("o.User_IP::inet between {0}::inet and {1}::inet", ips[0].Trim(), ips[ips.Length - 1].Trim());
            }
            if (codelist != null && codelist.Length > 0)
                filter.Raw("o.SystemCode = any({0})", codelist.Select(c => (int)c).ToArray());
            return Db.Page("select o.*, p.Company, p.Name as Realname from Online o left join People p on p.Username = o.Username" + filter.WhereClause,
                pageInfo, filter.Parameters, "LastTime desc");
        }

        public int DoEraseOnline()
        {
            // With the 20-minute timeout, a call at 10:30 deletes every row whose LastTime is
            // before 10:10.
            return Db.Execute("delete from Online where LastTime < @p0", DateTime.Now - timeout);
        }
    }
}
