/*
 * Contract for users' formal photos. Exists checks by user ID only, while Delete needs the photo
 * ID, user name and audit state. ClearUserPhoto removes a user's photo by user ID.
 */
using System;
using System.Data;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.IDAL
{
    /// <summary>
    /// 用户正式照数据访问接口
    /// </summary>
    public interface IPeoplePhoto
    {
        bool Exists(string userId);
        bool Add(Model.PeoplePhoto model);
        bool Update(Model.PeoplePhoto model);
        bool Delete(Guid ID, string Username, int AuditState);
        bool ClearUserPhoto(string userId);
        DataTable Search(Guid? ID, bool IsSearchUsername, string Username, bool IsSearchPhoto, string Photo, bool IsSearchAuditState, int? AuditState, PageInfo pageInfo);
    }
}
