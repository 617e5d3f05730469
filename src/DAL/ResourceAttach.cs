/*
 * Data access for the ResourceAttach table, keyed by AttachId through KeyedTable. GetList builds a
 * filter in which most columns are guarded by IsSearch flags and pages the rows by OrderIndex.
 * Search maps the same rows to T.
 */
using System;
using System.Data;
using TortaVia.NetTrmp.Common.IDAL;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 资源附件数据访问类
    /// </summary>
    public class ResourceAttach : KeyedTable<Model.ResourceAttach, Guid>, IResourceAttach
    {
        /// <summary>
        /// AttachId is the key column handed to the base class.
        /// </summary>
        public ResourceAttach() : base("AttachId")
        {
        }

        public T[] Search<T>(Guid? AttachId, bool IsSearchAttachFileName, string AttachFileName, bool IsSearchResourceId, Guid? ResourceId, bool IsSearchResourceCategory, int? ResourceCategory, bool IsSearchFId, Guid? FId, bool IsSearchOrderIndex, int? OrderIndex, bool IsSearchCreator, string Creator, DateTime? CreateTime, int? DeleteSign, PageInfo pageInfo) where T : Model.ResourceAttach, new()
        {
            // Delegates to GetList and converts its rows to T.
            return Db.ToList<T>(GetList(AttachId, IsSearchAttachFileName, AttachFileName, IsSearchResourceId, ResourceId, IsSearchResourceCategory, ResourceCategory, IsSearchFId, FId, IsSearchOrderIndex, OrderIndex, IsSearchCreator, Creator, CreateTime, DeleteSign, pageInfo)).ToArray();
        }

        public DataTable GetList(Guid? AttachId, bool IsSearchAttachFileName, string AttachFileName, bool IsSearchResourceId, Guid? ResourceId, bool IsSearchResourceCategory, int? ResourceCategory, bool IsSearchFId, Guid? FId, bool IsSearchOrderIndex, int? OrderIndex, bool IsSearchCreator, string Creator, DateTime? CreateTime, int? DeleteSign, PageInfo pageInfo)
        {
            // AttachId, CreateTime and DeleteSign use Eq. Every other column needs its flag,
            // including Creator, which goes through Eq in most sibling classes.
            var filter = new Filter().Eq("AttachId", AttachId).Flag(IsSearchAttachFileName, "AttachFileName", AttachFileName)
                .Flag(IsSearchResourceId, "ResourceId", ResourceId).Flag(IsSearchResourceCategory, "ResourceCategory", ResourceCategory)
                .Flag(IsSearchFId, "FId", FId).Flag(IsSearchOrderIndex, "OrderIndex", OrderIndex)
                .Flag(IsSearchCreator, "Creator", Creator).Eq("CreateTime", CreateTime).Eq("DeleteSign", DeleteSign);
            // Ordered only by OrderIndex, with no tie-break column, so attachments with equal
            // OrderIndex have no fixed order between pages.
            return Db.Select("ResourceAttach", filter, pageInfo, "OrderIndex");
        }
    }
}
