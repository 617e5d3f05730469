/*
 * Company-level direct sharing: the constructor sets the inherited provider to the DirectShare_com
 * table, and Update and Search only forward to its generic members.
 */
using System;
using System.Data;
using TortaVia.NetTrmp.Common.IDAL.DirectShare;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 定向共享单位数据访问类（单位定向与联合实施组）
    /// </summary>
    public class DirectShare_com : DirectShareProvider<string>, IDirectShare_com
    {
        /// <summary>
        /// The left join keeps entries whose Company row is gone, giving a null CompanyName; rows
        /// are ordered by company ID.
        /// </summary>
        public DirectShare_com() : base("DirectShare_com", "Company",
            "select x.Company as CompanyId, c.Name as CompanyName from DirectShare_com x left join Company c on c.ID = x.Company where x.ID = @p0 order by x.Company")
        { }

        public bool Update(Model.DirectShare.DirectShare_com model) => UpdateByDirectId(model);

        public DataTable Search(Guid? ID, string Company, PageInfo pageInfo) => Select(ID, Company, pageInfo);
    }
}
