/*
 * Carries a score change for one user in one exam project.
 */
using System;

namespace TortaVia.NetTrmp.Common.Model.Exam
{
    /// <summary>
    /// 考试成绩变动消息
    /// </summary>
    public class ExamResultScoreChange
    {
        /// <summary>
        /// Static and readonly, so every instance shares this one fixed Guid.
        /// </summary>
        public static readonly Guid MessageTypeId = new Guid("1b0f6c3e-5a47-4d0e-9c59-2f3a8e7d4b61");

        public Guid ProjID { get; set; }
        public string Username { get; set; }
        public double Score { get; set; }
    }
}
