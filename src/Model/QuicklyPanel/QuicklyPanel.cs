/*
 * A plain data class for one panel definition with no logic; PanelID is its only non-nullable
 * value-type field, and PermissionID is held as a string, although Permissions.ID is an int.
 */
using System;

namespace TortaVia.NetTrmp.Common.Model.QuicklyPanel
{
    /// <summary>
    /// 快捷面板
    /// </summary>
    public class QuicklyPanel
    {
        public Guid PanelID { get; set; }
        public string PanelName { get; set; }
        public string PhotoPath { get; set; }
        public string HyperLink { get; set; }
        public int? DefaultShow { get; set; }
        public int? OrderNum { get; set; }
        public int? ModuleType { get; set; }
        public string PermissionID { get; set; }
        public int? DelSign { get; set; }
        public DateTime? AddTime { get; set; }
    }
}
