/*
 * Data access for the ApplyPassword table, keyed by ID through KeyedTable. GetList builds the
 * filter and returns a DataTable, and Search maps that same result into an array of the caller's
 * model type.
 */
using System;
using System.Data;
using System.Linq;
using TortaVia.NetTrmp.Common.IDAL.RedPocket;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 红包口令数据访问类
    /// </summary>
    public class ApplyPassword : KeyedTable<Model.RedPocket.ApplyPassword, Guid>, IApplyPassword
    {
        public ApplyPassword() : base("ID")
        {
        }

        public T[] Search<T>(Guid? AppID, Guid? ID, string Password, DateTime? CreateTime, string Creator, bool IsSearchPassUsername, string PassUsername, PageInfo pageInfo) where T : Model.RedPocket.ApplyPassword, new()
        {
            // T must derive from the model and have a parameterless constructor so Db.ToList can
            // create and fill each instance.
            return Db.ToList<T>(GetList(AppID, ID, Password, CreateTime, Creator, IsSearchPassUsername, PassUsername, pageInfo)).ToArray();
        }

        public DataTable GetList(Guid? AppID, Guid? ID, string Password, DateTime? CreateTime, string Creator, bool IsSearchPassUsername, string PassUsername, PageInfo pageInfo)
        {
            var filter = new Filter().Eq("AppID", AppID).Eq("ID", ID).Eq("Password", Password).Eq("CreateTime", CreateTime)
                .Eq("Creator", Creator).Flag(IsSearchPassUsername, "PassUsername", PassUsername);
            // Newest CreateTime first. Only PassUsername needs its flag; the other columns go
            // through Eq.
            return Db.Select("ApplyPassword", filter, pageInfo, "CreateTime desc");
        }
    }
}
