/*
 * Contract for files attached to resources, keyed by AttachId. Each attachment records a resource
 * ID, an int resource category, an FId, an order index and a creator. Search and GetList share one
 * filter list: Search returns a typed array and GetList returns a DataTable.
 */
using System;
using System.Data;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.IDAL
{
    /// <summary>
    /// 资源附件数据访问接口
    /// </summary>
    public interface IResourceAttach
    {
        bool Exists(Guid AttachId);
        bool Add(Model.ResourceAttach model);
        bool Update(Model.ResourceAttach model);
        bool Delete(Guid AttachId);
        /// <summary>
        /// The category is an int, the stored form of ResourceCategory, not the enum itself.
        /// </summary>
        T[] Search<T>(Guid? AttachId, bool IsSearchAttachFileName, string AttachFileName, bool IsSearchResourceId, Guid? ResourceId, bool IsSearchResourceCategory, int? ResourceCategory, bool IsSearchFId, Guid? FId, bool IsSearchOrderIndex, int? OrderIndex, bool IsSearchCreator, string Creator, DateTime? CreateTime, int? DeleteSign, PageInfo pageInfo) where T : Model.ResourceAttach, new();
        DataTable GetList(Guid? AttachId, bool IsSearchAttachFileName, string AttachFileName, bool IsSearchResourceId, Guid? ResourceId, bool IsSearchResourceCategory, int? ResourceCategory, bool IsSearchFId, Guid? FId, bool IsSearchOrderIndex, int? OrderIndex, bool IsSearchCreator, string Creator, DateTime? CreateTime, int? DeleteSign, PageInfo pageInfo);
    }
}
