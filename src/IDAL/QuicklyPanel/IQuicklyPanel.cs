/*
 * Declares storage for quick panel definitions keyed by PanelID: existence, add, update, delete
 * and one DataTable search.
 */
using System;
using System.Data;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.IDAL.QuicklyPanel
{
    /// <summary>
    /// 快捷面板数据访问接口
    /// </summary>
    public interface IQuicklyPanel
    {
        bool Exists(Guid PanelID);
        bool Add(Model.QuicklyPanel.QuicklyPanel model);
        bool Update(Model.QuicklyPanel.QuicklyPanel model);
        bool Delete(Guid PanelID);
        /// <summary>
        /// Each optional filter is an IsSearch flag followed by its value, nine pairs in all, then
        /// PageInfo; PanelID is the only filter without a flag.
        /// </summary>
        DataTable Search(Guid? PanelID,
            bool IsSearchPanelName, string PanelName,
            bool IsSearchPhotoPath, string PhotoPath,
            bool IsSearchHyperLink, string HyperLink,
            bool IsSearchDefaultShow, int? DefaultShow,
            bool IsSearchOrderNum, int? OrderNum,
            bool IsSearchModuleType, int? ModuleType,
            bool IsSearchPermissionID, string PermissionID,
            bool IsSearchDelSign, int? DelSign,
            bool IsSearchAddTime, DateTime? AddTime,
            PageInfo pageInfo);
    }
}
