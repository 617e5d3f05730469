/*
 * Carries paging settings and up to three sort keys between callers and the data layer.
 */
using TortaVia.NetTrmp.Common.Enums;

namespace TortaVia.NetTrmp.Common.Model
{
    /// <summary>
    /// 分页与排序信息：CurrentPageIndex 从 0 开始，RecordCount 由数据层填写
    /// </summary>
    public class PageInfo
    {
        /// <summary>
        /// Paging is on by default; the other members start at 0, false or null until they are set.
        /// </summary>
        public bool IsPage { get; set; } = true;
        public bool IsSelectTop { get; set; }
        public int CurrentPageIndex { get; set; }
        public int PageSize { get; set; }
        public int RecordCount { get; set; }
        public string SortField1 { get; set; }
        public SortType SortType1 { get; set; }
        public string SortField2 { get; set; }
        public SortType SortType2 { get; set; }
        public string SortField3 { get; set; }
        public SortType SortType3 { get; set; }
    }
}
