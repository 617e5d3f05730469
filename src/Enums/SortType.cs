/*
 * Sort directions: the four ascending names all equal 0 and the four descending names all equal 1.
 */
namespace TortaVia.NetTrmp.Common.Enums
{
    /// <summary>
    /// 排序方式（各处写法不一，均为升序或降序的别名）
    /// </summary>
    public enum SortType
    {
        Asc = 0,
        ASC = Asc,
        asc = Asc,
        Ascending = Asc,
        Desc = 1,
        DESC = Desc,
        desc = Desc,
        DescSort = Desc
    }
}
