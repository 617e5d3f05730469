/*
 * Contract for user accounts keyed by Username. Beyond CRUD it offers duplicate checks on work
 * number and ID card and several search shapes: a field-by-field search, a filtered list by
 * company with sub-company options, a directed-share picker and a manager list. It also provides
 * bulk lookups by name list, company, phone and username-or-work-number, counts by company range
 * or audit state, and a company-wide audit-state reset.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.IDAL
{
    /// <summary>
    /// 用户数据访问接口
    /// </summary>
    public interface IPeople
    {
        bool Exists(string Username);
        /// <summary>
        /// Both duplicate checks take a user ID alongside the work number or ID card being checked.
        /// </summary>
        bool ExistsWorkNo(string userId, string workNo);
        bool ExistsIDCard(string userId, string idCard);
        bool Add(Model.People model);
        bool Update(Model.People model);
        bool Delete(string Username);
        /// <summary>
        /// Most filters pair with an IsSearch flag. Username, Name, Password, Audited, Company and
        /// RegTime have none, and WorkType has two flags (IsSearchWorkType and IsWorkTypeNotNull).
        /// searchText is a separate free-text argument just before pageInfo.
        /// </summary>
        DataTable Search(string Username, string Name, string Password, bool IsSearchIDCard, string IDCard, string Audited, string Company, bool IsSearchWorkNo, string WorkNo, bool IsSearchWorkType, bool IsWorkTypeNotNull, string WorkType, bool IsSearchDepartment, string Department, bool IsSearchJob, string Job, bool IsSearchEmail, string Email, bool IsSearchTelephone, string Telephone, bool IsSearchDegree, string Degree, bool IsSearchsex, string sex, bool IsSearchJoinTime, DateTime? JoinTime, bool IsSearchBornTime, DateTime? BornTime, DateTime? RegTime, bool IsSearchInfo, string Info, bool IsSearchNation, string Nation, bool IsSearchTrainManageType, int? TrainManageType, bool IsSearchTrainSkillType, int? TrainSkillType, bool IsSearchJobRank, string JobRank, bool IsSearchPositionRank, string PositionRank, bool IsSearchPositionLevel, string PositionLevel, bool IsSearchPositionSequence, string PositionSequence, bool IsSearchSubGroup, string SubGroup, bool IsSearchCompanyAttribute, int? CompanyAttribute, bool IsSearchLaborCategory, int? LaborCategory, bool IsSearchPhoto, Guid? Photo, string searchText, PageInfo pageInfo);
        /// <summary>
        /// Compact overload: audit and formalPhoto are ints, and includeSubCompanies widens the
        /// company filter.
        /// </summary>
        DataTable Search(string userText, string companyId, string position, int audit, int formalPhoto, bool includeSubCompanies, PageInfo pageInfo);
        DataTable DirectShareSelectionSearch(string companyId, string searchText, bool includeSubCompanies, PageInfo pageInfo);
        DataTable GetManagerList(string companyId, string userText, PageInfo pageInfo);
        /// <summary>
        /// Reads details for many users at once from a list of user names.
        /// </summary>
        DataTable GetPeopleInfos(List<string> Usernames);
        int GetPeopleNumByRange(string sCompanyID_Range);
        int GetCountByCompanyId(string companyId, int auditState, bool includeSubCompany);
        /// <summary>
        /// Sets the audit state for a company's users and returns an int.
        /// </summary>
        int ResetAuditState(string companyId, int auditState);
        DataTable GetPeopleListByUsernameAndCompanyID(string sUsername, string sCompanyID);
        DataTable GetPeopleFromUsernameOrWorkNo(string UsernameOrWorkNo);
        DataTable GetUserNameAndCompanyMsg(string searchText, string companyId);
        DataTable GetPeopleByPhone(string phone);
        DataTable GetPeoplesByCompany(string companyId);
    }
}
