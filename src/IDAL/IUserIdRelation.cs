/*
 * Contract for the account-to-numeric-ID table. DataAccess resolves it to DAL.UserIdRelation,
 * whose Search and GetList run the same Username, UserId and DelSign filter.
 */
using System.Data;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.IDAL
{
    /// <summary>
    /// 帐户与数字用户ID对应关系数据访问接口
    /// </summary>
    public interface IUserIdRelation
    {
        bool Exists(string Username);
        bool Add(Model.UserIdRelation model);
        bool Update(Model.UserIdRelation model);
        bool Delete(string Username);
        T[] Search<T>(string Username, int? UserId, int? DelSign, PageInfo pageInfo) where T : Model.UserIdRelation, new();
        DataTable GetList(string Username, int? UserId, int? DelSign, PageInfo pageInfo);
    }
}
