/*
 * Holds one proctoring rule row and, nested inside it, a lower-case DTO that describes one proctor
 * for external callers.
 */
using System;

namespace TortaVia.NetTrmp.Common.Model.Monitor
{
    /// <summary>
    /// 监考规则
    /// </summary>
    public class Monitor
    {
        public Guid MonitorID { get; set; }
        public Guid ProjID { get; set; }
        public string Username { get; set; }
        public Guid Directional { get; set; }
        public int ModelID { get; set; }
        public int? DelSign { get; set; }
        public string Creator { get; set; }
        public DateTime? AddTime { get; set; }
        public string Editor { get; set; }
        public DateTime? UpdateTime { get; set; }

        /// <summary>
        /// 对外接口格式的监考人信息
        /// </summary>
        public class DirectionDataModel
        {
            public Guid monitorId { get; set; }
            public string id { get; set; }
            public string name { get; set; }
            public string companyId { get; set; }
            public string companyName { get; set; }
        }
    }
}
