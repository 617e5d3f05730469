namespace TortaVia.NetTrmp.Common.Enums
{
    /// <summary>
    /// 系统功能模块（值为 Moudle 表的 ID）
    /// </summary>
    public enum Moudle
    {
    }
}
