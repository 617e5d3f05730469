namespace TortaVia.NetTrmp.Common.Enums
{
    /// <summary>
    /// 子系统代码
    /// </summary>
    public enum SystemCode
    {
    }
}
