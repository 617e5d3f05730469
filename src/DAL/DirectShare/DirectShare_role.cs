/*
 * Role-level direct sharing with int role keys, built on the inherited provider; Update and Search
 * only forward to its generic members.
 */
using System;
using System.Data;
using TortaVia.NetTrmp.Common.IDAL.DirectShare;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 定向共享角色数据访问类
    /// </summary>
    public class DirectShare_role : DirectShareProvider<int>, IDirectShare_role
    {
        /// <summary>
        /// RoleGroup is joined on its RoleID column, not on ID; the left join keeps roles that have
        /// no group row, with RoleName null.
        /// </summary>
        public DirectShare_role() : base("DirectShare_role", "RoleID",
            "select x.RoleID, g.Name as RoleName from DirectShare_role x left join RoleGroup g on g.RoleID = x.RoleID where x.ID = @p0 order by x.RoleID")
        { }

        public bool Update(Model.DirectShare.DirectShare_role model) => UpdateByDirectId(model);

        public DataTable Search(Guid? ID, int? RoleID, PageInfo pageInfo) => Select(ID, RoleID, pageInfo);
    }
}
