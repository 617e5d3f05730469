/*
 * Plain settable properties for one password row; ID, AppID and CreateTime are non-nullable, and
 * PassUsername is a separate string from Creator.
 */
using System;

namespace TortaVia.NetTrmp.Common.Model.RedPocket
{
    /// <summary>
    /// 红包口令（表 ApplyPassword）
    /// </summary>
    public class ApplyPassword
    {
        public Guid ID { get; set; }
        public Guid AppID { get; set; }
        public string Password { get; set; }
        public DateTime CreateTime { get; set; }
        public string Creator { get; set; }
        public string PassUsername { get; set; }
    }
}
