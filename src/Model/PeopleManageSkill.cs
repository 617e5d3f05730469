/*
 * A plain data class for one classification row; ID, PID, Flag and ManageSkillType are all
 * settable, non-nullable ints.
 */
namespace TortaVia.NetTrmp.Common.Model
{
    /// <summary>
    /// 教员经营管理、技能分类（表 PeopleManageSkill）
    /// </summary>
    public class PeopleManageSkill
    {
        public int ID { get; set; }
        public int PID { get; set; }
        public string TypeName { get; set; }
        public int Flag { get; set; }
        public int ManageSkillType { get; set; }
    }
}
