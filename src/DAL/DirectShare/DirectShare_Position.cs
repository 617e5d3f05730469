/*
 * Position-level direct sharing: the constructor sets the inherited provider to the
 * DirectShare_Position table, its PositionId column and a lookup query.
 */
using System;
using TortaVia.NetTrmp.Common.IDAL.DirectShare;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 定向共享岗位数据访问类（岗位即 JobLevel）
    /// </summary>
    public class DirectShare_Position : DirectShareProvider<Guid>, IDirectShare_Position
    {
        public DirectShare_Position() : base("DirectShare_Position", "PositionId",
            "select x.PositionId, j.LevelName as PositionName from DirectShare_Position x left join JobLevel j on j.ID = x.PositionId where x.ID = @p0 order by x.PositionId")
        { }
    }
}
