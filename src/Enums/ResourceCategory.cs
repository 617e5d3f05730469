/*
 * Resource categories are stored in the database as 1 and 2, so these numbers must not change.
 * Their display names sit in Description.
 */
using System.ComponentModel;

namespace TortaVia.NetTrmp.Common.Enums
{
    /// <summary>
    /// 资源类别（自定义属性、属性关联与附件按类别区分，库中存整数值）
    /// </summary>
    public enum ResourceCategory
    {
        [Description("人员")]
        People = 1,
        [Description("考试")]
        Exam = 2
    }
}
