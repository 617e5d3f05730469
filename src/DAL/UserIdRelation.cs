/*
 * Data access for the table that maps account names to numeric user IDs, keyed on the Username
 * column. Search runs the same filtered, paged query as GetList and maps each row to a T, returned
 * as an array. Exists, Add, Update and Delete are not declared here, so they come from the
 * KeyedTable base.
 */
using System.Data;
using TortaVia.NetTrmp.Common.IDAL;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 帐户与数字用户ID对应关系数据访问类
    /// </summary>
    public class UserIdRelation : KeyedTable<Model.UserIdRelation, string>, IUserIdRelation
    {
        public UserIdRelation() : base("Username")
        {
        }

        public T[] Search<T>(string Username, int? UserId, int? DelSign, PageInfo pageInfo) where T : Model.UserIdRelation, new()
        {
            return Db.ToList<T>(GetList(Username, UserId, DelSign, pageInfo)).ToArray();
        }

        public DataTable GetList(string Username, int? UserId, int? DelSign, PageInfo pageInfo)
        {
            var filter = new Filter().Eq("Username", Username).Eq("UserId", UserId).Eq("DelSign", DelSign);
            return Db.Select("UserIdRelation", filter, pageInfo, "Username");
        }
    }
}
