/*
 * Plain settable properties for one user's panel entry; apart from the Guid ID and Username, every
 * field is nullable.
 */
using System;

namespace TortaVia.NetTrmp.Common.Model.QuicklyPanel
{
    /// <summary>
    /// 个人快捷面板
    /// </summary>
    public class PersonalPanel
    {
        public Guid ID { get; set; }
        public string Username { get; set; }
        public Guid? PanelID { get; set; }
        public int? OrderNum { get; set; }
        public int? ModuleType { get; set; }
    }
}
