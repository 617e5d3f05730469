using System.Data;
using TortaVia.NetTrmp.Common.IDAL;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 帐户与数字用户ID对应关系数据访问类
    /// </summary>
    public class UserIdRelation : IUserIdRelation
    {
        public bool Exists(string Username)
        {
            return Db.Exists("select 1 from UserIdRelation where Username = @p0", Username);
        }

        public bool Add(Model.UserIdRelation model)
        {
            return Db.Insert("UserIdRelation", model);
        }

        public bool Update(Model.UserIdRelation model)
        {
            return Db.Update("UserIdRelation", model, "Username");
        }

        public bool Delete(string Username)
        {
            return Db.Execute("delete from UserIdRelation where Username = @p0", Username) > 0;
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
