/*
 * Plain settable properties for one photo row; Photo and AuditState are nullable, so either may be
 * unset.
 */
using System;

namespace TortaVia.NetTrmp.Common.Model
{
    /// <summary>
    /// 用户正式照（表 PeoplePhoto）
    /// </summary>
    public class PeoplePhoto
    {
        public Guid ID { get; set; }
        public string Username { get; set; }
        public Guid? Photo { get; set; }
        public int? AuditState { get; set; }
    }
}
