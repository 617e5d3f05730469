/*
 * Tag-level direct sharing: Add inserts straight into DirectShare_Tag, while Update, Delete and
 * Search go through the inherited helpers, and Search maps the rows into typed models.
 */
using System;
using System.Collections.Generic;
using TortaVia.NetTrmp.Common.IDAL.DirectShare;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 定向共享标签数据访问类
    /// </summary>
    public class DirectshareTag : DirectShareProvider<Guid>, IDirectshareTag
    {
        public DirectshareTag() : base("DirectShare_Tag", "TagId",
            "select x.TagId, t.Name as TagName from DirectShare_Tag x left join Tag t on t.ID = x.TagId where x.ID = @p0 order by x.TagId")
        { }

        public bool Add(Model.DirectShare.DirectShare_Tag model)
        {
            return Db.Insert("DirectShare_Tag", model);
        }

        public bool Update(Model.DirectShare.DirectShare_Tag model) => UpdateByDirectId(model);

        /// <summary>
        /// True only when the inherited delete returns a positive count for that share ID.
        /// </summary>
        public bool Delete(Guid ID) => DeleteByDirectId(ID) > 0;

        /// <summary>
        /// T lets callers receive a subtype of the tag model; the rows come from the inherited
        /// Select, filtered by share and tag.
        /// </summary>
        public List<T> Search<T>(Guid? ID, Guid? TagId, PageInfo pageInfo) where T : Model.DirectShare.DirectShare_Tag, new()
        {
            return Db.ToList<T>(Select(ID, TagId, pageInfo));
        }
    }
}
