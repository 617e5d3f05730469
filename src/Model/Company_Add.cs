/*
 * Holds extra company data; Type and Level are nullable, so a missing value stays null rather than
 * becoming 0.
 */
namespace TortaVia.NetTrmp.Common.Model
{
    /// <summary>
    /// 机构附加信息：机构类型与管理级别（表 Company_Add，主键 CompanyID）
    /// </summary>
    public class Company_Add
    {
        public string CompanyID { get; set; }
        public int? Type { get; set; }
        public int? Level { get; set; }
    }
}
