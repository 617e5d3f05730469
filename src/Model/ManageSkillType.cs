/*
 * Holds one node of the person type tree, linked to its parent by ParentMSId, with a reference
 * count and a sort order.
 */
using System;

namespace TortaVia.NetTrmp.Common.Model
{
    /// <summary>
    /// 人员类型树（表 ManageSkillType）
    /// </summary>
    public class ManageSkillType
    {
        public Guid MSId { get; set; }
        public string MSText { get; set; }
        public Guid ParentMSId { get; set; }
        public int CountReference { get; set; }
        public int OrderIndex { get; set; }
        public DateTime CreateTime { get; set; }
        public DateTime UpdateTime { get; set; }
        public string Creator { get; set; }
        public int DeleteSign { get; set; }
        /// <summary>
        /// The tree path is kept as text beside the parent link.
        /// </summary>
        public string QueryId { get; set; }
    }
}
