/*
 * User-level direct sharing keyed by username; besides forwarding Search to the provider, it adds
 * DeleteUser to take one user out of one share.
 */
using System;
using System.Data;
using TortaVia.NetTrmp.Common.IDAL.DirectShare;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 定向共享用户数据访问类
    /// </summary>
    public class DirectShare_user : DirectShareProvider<string>, IDirectShare_user
    {
        /// <summary>
        /// People is matched on Username, and the left join keeps shared usernames that have no
        /// People row, with RealName null.
        /// </summary>
        public DirectShare_user() : base("DirectShare_user", "Username",
            "select x.Username, p.Name as RealName from DirectShare_user x left join People p on p.Username = x.Username where x.ID = @p0 order by x.Username")
        { }

        public DataTable Search(Guid? ID, string Username, PageInfo pageInfo) => Select(ID, Username, pageInfo);

        /// <summary>
        /// Both ID and Username must match, so the share's other users stay; the result is true
        /// only when the returned count is positive.
        /// </summary>
        public bool DeleteUser(Guid directId, string sUsername)
        {
            return Db.Execute("delete from DirectShare_user where ID = @p0 and Username = @p1", directId, sUsername) > 0;
        }
    }
}
