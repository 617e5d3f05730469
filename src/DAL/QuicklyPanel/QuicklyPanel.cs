/*
 * Data access for the QuicklyPanel table of available quick panels, keyed by PanelID through
 * KeyedTable, which supplies the basic operations. The one method here builds a filter from
 * optional search values and returns a page of rows.
 */
using System;
using System.Data;
using TortaVia.NetTrmp.Common.IDAL.QuicklyPanel;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 快捷面板数据访问类
    /// </summary>
    public class QuicklyPanel : KeyedTable<Model.QuicklyPanel.QuicklyPanel, Guid>, IQuicklyPanel
    {
        /// <summary>
        /// PanelID, not ID, is the key column handed to the base class.
        /// </summary>
        public QuicklyPanel() : base("PanelID")
        {
        }

        public DataTable Search(Guid? PanelID,
            bool IsSearchPanelName, string PanelName,
            bool IsSearchPhotoPath, string PhotoPath,
            bool IsSearchHyperLink, string HyperLink,
            bool IsSearchDefaultShow, int? DefaultShow,
            bool IsSearchOrderNum, int? OrderNum,
            bool IsSearchModuleType, int? ModuleType,
            bool IsSearchPermissionID, string PermissionID,
            bool IsSearchDelSign, int? DelSign,
            bool IsSearchAddTime, DateTime? AddTime,
            PageInfo pageInfo)
        {
            // PanelID goes through Eq, while every other column needs its IsSearch switch passed
            // to Flag. PermissionID is a string here, unlike the int PermissionID of
            // UserPermission.
            var filter = new Filter().Eq("PanelID", PanelID).Flag(IsSearchPanelName, "PanelName", PanelName)
                .Flag(IsSearchPhotoPath, "PhotoPath", PhotoPath).Flag(IsSearchHyperLink, "HyperLink", HyperLink)
                .Flag(IsSearchDefaultShow, "DefaultShow", DefaultShow).Flag(IsSearchOrderNum, "OrderNum", OrderNum)
                .Flag(IsSearchModuleType, "ModuleType", ModuleType).Flag(IsSearchPermissionID, "PermissionID", PermissionID)
                .Flag(IsSearchDelSign, "DelSign", DelSign).Flag(IsSearchAddTime, "AddTime", AddTime);
            // Ordered by OrderNum and then PanelID, so panels with equal OrderNum page in a fixed
            // order.
            return Db.Select("QuicklyPanel", filter, pageInfo, "OrderNum, PanelID");
        }
    }
}
