/*
 * Data access for users' formal photos. Rows are added whole and updated by ID. Delete removes a
 * single row only when ID, Username and AuditState all match, and ClearUserPhoto removes all of a
 * user's rows. Search takes optional filters.
 */
using System;
using System.Data;
using TortaVia.NetTrmp.Common.IDAL;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 用户正式照数据访问类
    /// </summary>
    public class PeoplePhoto : IPeoplePhoto
    {
        public bool Exists(string userId)
        {
            return Db.Exists("select 1 from PeoplePhoto where Username = @p0", userId);
        }

        public bool Add(Model.PeoplePhoto model)
        {
            return Db.Insert("PeoplePhoto", model);
        }

        public bool Update(Model.PeoplePhoto model)
        {
            return Db.Update("PeoplePhoto", model, "ID");
        }

        public bool Delete(Guid ID, string Username, int AuditState)
        {
            // All three values must match, so a photo whose AuditState has changed since it was
            // read is not deleted.
            return Db.Execute("delete from PeoplePhoto where ID = @p0 and Username = @p1 and AuditState = @p2", ID, Username, AuditState) > 0;
        }

        public bool ClearUserPhoto(string userId)
        {
            return Db.Execute("delete from PeoplePhoto where Username = @p0", userId) > 0;
        }

        public DataTable Search(Guid? ID, bool IsSearchUsername, string Username, bool IsSearchPhoto, string Photo, bool IsSearchAuditState, int? AuditState, PageInfo pageInfo)
        {
            // Photo is compared through its ::text cast, so the string argument is matched against
            // the column's text form.
            var filter = new Filter().Eq("ID", ID).Flag(IsSearchUsername, "Username", Username)
                .Flag(IsSearchPhoto, "Photo::text", Photo).Flag(IsSearchAuditState, "AuditState", AuditState);
            return Db.Select("PeoplePhoto", filter, pageInfo, "Username");
        }
    }
}
