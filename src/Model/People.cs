/*
 * Holds one user row as plain settable properties, with no validation or behavior of its own. The
 * nullable DateTime, int and Guid properties let those values be absent. The two computed
 * properties at the end add no storage of their own.
 */
using System;

namespace TortaVia.NetTrmp.Common.Model
{
    /// <summary>
    /// 用户（表 People，主键 Username）
    /// </summary>
    public class People
    {
        public string Username { get; set; }
        public string Name { get; set; }
        public string Password { get; set; }
        public string IDCard { get; set; }
        public string Audited { get; set; }
        public string Company { get; set; }
        public string WorkNo { get; set; }
        public string WorkType { get; set; }
        public string Department { get; set; }
        public string Job { get; set; }
        public string Email { get; set; }
        public string Telephone { get; set; }
        public string Degree { get; set; }
        public string sex { get; set; }
        public DateTime? JoinTime { get; set; }
        public DateTime? BornTime { get; set; }
        /// <summary>
        /// RegTime is not nullable, so if it is never set it reads as DateTime.MinValue rather than
        /// null, unlike JoinTime and BornTime.
        /// </summary>
        public DateTime RegTime { get; set; }
        public string Info { get; set; }
        public string Nation { get; set; }
        public int? TrainManageType { get; set; }
        public int? TrainSkillType { get; set; }
        public string JobRank { get; set; }
        public string PositionRank { get; set; }
        public string PositionLevel { get; set; }
        public string PositionSequence { get; set; }
        public string SubGroup { get; set; }
        public int? CompanyAttribute { get; set; }
        public int? LaborCategory { get; set; }
        public Guid? Photo { get; set; }

        // 身份证号与电话的存储原值（业务层在其上加解密），不是表的列
        public string RealIDCard => IDCard;
        /// <summary>
        /// RealTelephone is re-evaluated on every read, so it always equals the current value of
        /// Telephone, null included.
        /// </summary>
        public string RealTelephone => Telephone;
    }
}
