/*
 * Declares storage for user management ranges keyed by an int ID, with DataTable searches and a
 * bulk move of ranges from one user to another.
 */
using System.Data;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.IDAL.Permission
{
    /// <summary>
    /// 用户管理范围数据访问接口
    /// </summary>
    public interface IPeopleRange
    {
        bool Exists(int ID);
        int Add(Model.Permission.PeopleRange model);
        bool Update(Model.Permission.PeopleRange model);
        bool Delete(int ID);
        DataTable Search(int? ID, string Username, string CompanyID, string ApplyRange, bool IsSearchFlag, int? Flag, PageInfo pageInfo);
        DataTable GetManagerRange(string companyId, string peopleRange, string applyRange, string userText, int assignTag, PageInfo pageInfo);
        /// <summary>
        /// Returns an int, unlike the bool that Update and Delete return.
        /// </summary>
        int TransferRange(string sourceUser, string targetUser);
    }
}
