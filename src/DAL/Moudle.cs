using System.Data;
using TortaVia.NetTrmp.Common.IDAL;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 功能模块数据访问类
    /// </summary>
    public class Moudle : IMoudle
    {
        public bool Exists(int ID)
        {
            return Db.Exists("select 1 from Moudle where ID = @p0", ID);
        }

        public bool Add(Model.Moudle model)
        {
            return Db.Insert("Moudle", model);
        }

        public bool Update(Model.Moudle model)
        {
            return Db.Update("Moudle", model, "ID");
        }

        public bool Delete(int ID)
        {
            return Db.Execute("delete from Moudle where ID = @p0", ID) > 0;
        }

        public DataTable Search(int? ID, string MoudleName, string Code, int? Flag, bool IsSearchDefaultPage, string DefaultPage, PageInfo pageInfo)
        {
            var filter = new Filter().Eq("ID", ID).Eq("MoudleName", MoudleName).Eq("Code", Code).Eq("Flag", Flag)
                .Flag(IsSearchDefaultPage, "DefaultPage", DefaultPage);
            return Db.Select("Moudle", filter, pageInfo, "ID");
        }
    }
}
