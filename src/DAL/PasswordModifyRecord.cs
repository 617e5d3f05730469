/*
 * Data access for password change records. It is keyed on RecordId through the KeyedTable base,
 * and Search builds one filter from the given fields and returns typed rows of T.
 */
using System;
using System.Collections.Generic;
using TortaVia.NetTrmp.Common.IDAL;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 密码修改记录数据访问类
    /// </summary>
    public class PasswordModifyRecord : KeyedTable<Model.PasswordModifyRecord, Guid>, IPasswordModifyRecord
    {
        public PasswordModifyRecord() : base("RecordId")
        {
        }

        public List<T> Search<T>(Guid? RecordId, bool IsSearchUserId, string UserId, DateTime? CreateTime, bool IsSearchCreator, string Creator, int? DelSign, PageInfo pageInfo) where T : Model.PasswordModifyRecord, new()
        {
            // UserId and Creator are passed with their IsSearch switches through Flag; RecordId,
            // CreateTime and DelSign go through Eq.
            var filter = new Filter().Eq("RecordId", RecordId).Flag(IsSearchUserId, "UserId", UserId).Eq("CreateTime", CreateTime)
                .Flag(IsSearchCreator, "Creator", Creator).Eq("DelSign", DelSign);
            return Db.Search<T>("PasswordModifyRecord", filter, pageInfo);
        }
    }
}
