/*
 * Holds one keyword-count row as plain settable properties; KeyID, Count, CreatTime and DelSign
 * are non-nullable, so unset ones read as defaults.
 */
using System;

namespace TortaVia.NetTrmp.Common.Model.GlobalSearch
{
    /// <summary>
    /// 单位的搜索关键字统计（表 KeyRecord）
    /// </summary>
    public class KeyRecord
    {
        public Guid KeyID { get; set; }
        public string CompanyID { get; set; }
        public string KeyName { get; set; }
        public int Count { get; set; }
        public DateTime CreatTime { get; set; }
        public int DelSign { get; set; }
    }
}
