/*
 * Contract for an Excel import: module ID, current user and company context, a template URL, the
 * Import object and a description text.
 */
using TortaVia.Office.Excel;

namespace TortaVia.NetTrmp.Common.BLL.Import
{
    public interface ICommonImport
    {
        int MoudleId { get; }
        string CurUser { get; set; }
        string CurCompanyId { get; set; }
        string CurPeopleRange { get; set; }
        string CustomerToken { get; set; }

        /// <summary>
        /// 生成Excel导入的模板
        /// </summary>
        string TempleteUrl();
        /// <summary>
        /// Fully qualified because it shares its name with this property.
        /// </summary>
        TortaVia.Office.Excel.Import Import { get; }

        string ImportDescription();
    }
}
