/*
 * Contract for feature modules keyed by int ID, searchable by name, code, flag and default page.
 */
using System.Data;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.IDAL
{
    /// <summary>
    /// 功能模块数据访问
    /// </summary>
    public interface IMoudle
    {
        bool Exists(int ID);
        bool Add(Model.Moudle model);
        bool Update(Model.Moudle model);
        bool Delete(int ID);
        DataTable Search(int? ID, string MoudleName, string Code, int? Flag, bool IsSearchDefaultPage, string DefaultPage, PageInfo pageInfo);
    }
}
