/*
 * Contract for password-change records keyed by RecordId, searchable by user, creation time,
 * creator and delete sign, returning a typed list.
 */
using System;
using System.Collections.Generic;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.IDAL
{
    /// <summary>
    /// 密码修改记录数据访问接口
    /// </summary>
    public interface IPasswordModifyRecord
    {
        bool Exists(Guid RecordId);
        bool Add(Model.PasswordModifyRecord model);
        bool Update(Model.PasswordModifyRecord model);
        bool Delete(Guid RecordId);
        List<T> Search<T>(Guid? RecordId, bool IsSearchUserId, string UserId, DateTime? CreateTime, bool IsSearchCreator, string Creator, int? DelSign, PageInfo pageInfo) where T : Model.PasswordModifyRecord, new();
    }
}
