/*
 * Accesses the DirectShare_IP table of IP ranges, one row per range keyed by SelfID, where ID
 * links a range to its share. The search mixes Eq and Flag conditions and orders by range start.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TortaVia.NetTrmp.Common.IDAL.DirectShare;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 定向共享IP段数据访问类
    /// </summary>
    public class DirectShare_IP : IDirectShare_IP
    {
        public bool Exists(Guid SelfID)
        {
            return Db.Exists("select 1 from DirectShare_IP where SelfID = @p0", SelfID);
        }

        public bool Add(Model.DirectShare.DirectShare_IP model)
        {
            return Db.Insert("DirectShare_IP", model);
        }

        public bool Add(List<Model.DirectShare.DirectShare_IP> directIps)
        {
            // All stops at the first failed insert and returns false, while ranges already
            // inserted stay in the table.
            return directIps.All(Add);
        }

        public bool Update(Model.DirectShare.DirectShare_IP model)
        {
            return Db.Update("DirectShare_IP", model, "SelfID");
        }

        public bool Delete(Guid SelfID)
        {
            // Returns true only if a row with that SelfID was removed.
            return Db.Execute("delete from DirectShare_IP where SelfID = @p0", SelfID) > 0;
        }

        public DataTable Search(Guid? SelfID, bool IsSearchID, Guid? ID, long? IP_nStart, long? IP_nEnd, bool IsSearchIP_Start, string IP_Start, bool IsSearchIP_End, string IP_End, PageInfo pageInfo)
        {
            // The share ID and the text start and end take part only when their flags are set, and
            // a null value then becomes IS NULL. The numeric bounds filter only when they are
            // non-null.
            var filter = new Filter().Eq("SelfID", SelfID).Flag(IsSearchID, "ID", ID).Eq("IP_nStart", IP_nStart).Eq("IP_nEnd", IP_nEnd)
                .Flag(IsSearchIP_Start, "IP_Start", IP_Start).Flag(IsSearchIP_End, "IP_End", IP_End);
            // IP_nStart is the order used when pageInfo is null or gives no usable sort field.
            return Db.Select("DirectShare_IP", filter, pageInfo, "IP_nStart");
        }
    }
}
