/*
 * Data access for the DirectShare_MSType table, built on DirectShareProvider<Guid>; Update and
 * Search hand straight on to its UpdateByDirectId and Select.
 */
using System;
using System.Data;
using TortaVia.NetTrmp.Common.IDAL.DirectShare;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 定向共享人员类型数据访问类
    /// </summary>
    public class DirectShare_MSType : DirectShareProvider<Guid>, IDirectShare_MSType
    {
        public DirectShare_MSType() : base("DirectShare_MSType", "MSId",
            "select x.MSId, m.MSText as MSName from DirectShare_MSType x left join ManageSkillType m on m.MSId = x.MSId where x.ID = @p0 order by x.MSId")
        { }

        public bool Update(Model.DirectShare.DirectShare_MSType model) => UpdateByDirectId(model);

        public DataTable Search(Guid? ID, Guid? MSId, PageInfo pageInfo) => Select(ID, MSId, pageInfo);
    }
}
