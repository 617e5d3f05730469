/*
 * A plain data class for one module row; ID and Flag are non-nullable ints, so an unset Flag reads
 * as 0.
 */
namespace TortaVia.NetTrmp.Common.Model
{
    /// <summary>
    /// 系统功能模块（表 Moudle，Flag=1 为启用）
    /// </summary>
    public class Moudle
    {
        public int ID { get; set; }
        public string MoudleName { get; set; }
        public string Code { get; set; }
        public int Flag { get; set; }
        public string DefaultPage { get; set; }
    }
}
