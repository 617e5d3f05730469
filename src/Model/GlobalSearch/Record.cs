/*
 * Holds one search entry as settable properties with no logic; the Guid, DateTime and int fields
 * are non-nullable and default to empty, MinValue and 0.
 */
using System;

namespace TortaVia.NetTrmp.Common.Model.GlobalSearch
{
    /// <summary>
    /// 用户的搜索记录（表 Record）
    /// </summary>
    public class Record
    {
        public Guid RecordID { get; set; }
        public string UserName { get; set; }
        public string RelaName { get; set; }
        public string CompnayID { get; set; }
        public string SearchText { get; set; }
        public DateTime CreatTime { get; set; }
        public int DelSign { get; set; }
    }
}
