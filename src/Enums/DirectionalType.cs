/*
 * Kinds of directed-share target. No values are given, so they run from publics = 0 to Tag = 9 in
 * declaration order.
 */
namespace TortaVia.NetTrmp.Common.Enums
{
    /// <summary>
    /// 定向共享类型
    /// </summary>
    public enum DirectionalType
    {
        publics,
        secrecy,
        user,
        company,
        JointImplementationGroup,
        MSType,
        Position,
        role,
        IP,
        Tag
    }
}
