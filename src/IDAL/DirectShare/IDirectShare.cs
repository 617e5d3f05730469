/*
 * Contract for the main directed-share records. It reads them by share type and content MD5, adds
 * and updates them, and runs paged searches. It also tests whether a user, company or IP falls
 * inside a share and lists the people a share covers. DataAccess looks this interface up as
 * DAL.DirectShare.
 */
using System;
using System.Data;
using TortaVia.NetTrmp.Common.Enums;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.IDAL.DirectShare
{
    /// <summary>
    /// 定向共享数据访问
    /// </summary>
    public interface IDirectShare
    {
        DataTable GetList(DirectionalType directType, string contentMd5Code);
        bool Add(Model.DirectShare.DirectShare model);
        bool Update(Model.DirectShare.DirectShare model);
        DataTable Search(Guid? ID, int? Type, bool IsSearchReferenceCount, int? ReferenceCount, bool IsSearchContentMd5Code, string contentMd5Code, PageInfo pageInfo);
        /// <summary>
        /// The IP address is passed as an unsigned integer, not as text.
        /// </summary>
        bool IsInShareExIP(Guid ID, string Username, string CompanyID, uint ip);
        DataTable GetDirectSharePeople(Guid DirectID, PageInfo pageInfo, string RootCompanyID, string PeopleName);
        bool UpdateMd5Code(Guid directId, string md5Code);
        int GetUserCount(Guid gDirectionID);
    }
}
