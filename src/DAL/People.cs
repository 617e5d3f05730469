/*
 * Data access for People, keyed on Username through the KeyedTable base. Most queries start from a
 * Filter shaped by three private helpers. InCompany limits results to a company, and optionally to
 * every Company value beginning with that id plus a colon. Text adds a substring match on account,
 * name and work number. CompanyAndAudit combines company and audit state, using -1 to mean no
 * limit. Listing queries go through List, which joins Company for the company name and orders by
 * Username. The count and the audit reset reuse a filter's WhereClause and Parameters in their own
 * SQL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TortaVia.NetTrmp.Common.IDAL;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 用户数据访问类
    /// </summary>
    public class People : KeyedTable<Model.People, string>, IPeople
    {
        public People() : base("Username")
        {
        }

        public bool ExistsWorkNo(string userId, string workNo)
        {
            // Checks whether another user already has this work number. Username <> @p0 leaves out
            // the caller's own row, so re-saving an unchanged record is not reported as a
            // duplicate.
            return Db.Exists("select 1 from People where WorkNo = @p1 and Username <> @p0", userId, workNo);
        }

        public bool ExistsIDCard(string userId, string idCard)
        {
            // Same rule for ID card numbers.
            return Db.Exists("select 1 from People where IDCard = @p1 and Username <> @p0", userId, idCard);
        }

        public DataTable Search(string Username, string Name, string Password, bool IsSearchIDCard, string IDCard, string Audited, string Company, bool IsSearchWorkNo, string WorkNo, bool IsSearchWorkType, bool IsWorkTypeNotNull, string WorkType, bool IsSearchDepartment, string Department, bool IsSearchJob, string Job, bool IsSearchEmail, string Email, bool IsSearchTelephone, string Telephone, bool IsSearchDegree, string Degree, bool IsSearchsex, string sex, bool IsSearchJoinTime, DateTime? JoinTime, bool IsSearchBornTime, DateTime? BornTime, DateTime? RegTime, bool IsSearchInfo, string Info, bool IsSearchNation, string Nation, bool IsSearchTrainManageType, int? TrainManageType, bool IsSearchTrainSkillType, int? TrainSkillType, bool IsSearchJobRank, string JobRank, bool IsSearchPositionRank, string PositionRank, bool IsSearchPositionLevel, string PositionLevel, bool IsSearchPositionSequence, string PositionSequence, bool IsSearchSubGroup, string SubGroup, bool IsSearchCompanyAttribute, int? CompanyAttribute, bool IsSearchLaborCategory, int? LaborCategory, bool IsSearchPhoto, Guid? Photo, string searchText, PageInfo pageInfo)
        {
            var filter = new Filter().Eq("Username", Username).Eq("Name", Name).Eq("Password", Password)
                .Flag(IsSearchIDCard, "IDCard", IDCard).Eq("Audited", Audited).Eq("Company", Company)
                .Flag(IsSearchWorkNo, "WorkNo", WorkNo).Flag(IsSearchWorkType, "WorkType", WorkType)
                .Flag(IsSearchDepartment, "Department", Department).Flag(IsSearchJob, "Job", Job)
                .Flag(IsSearchEmail, "Email", Email).Flag(IsSearchTelephone, "Telephone", Telephone)
                .Flag(IsSearchDegree, "Degree", Degree).Flag(IsSearchsex, "sex", sex)
                .Flag(IsSearchJoinTime, "JoinTime", JoinTime).Flag(IsSearchBornTime, "BornTime", BornTime).Eq("RegTime", RegTime)
                .Flag(IsSearchInfo, "Info", Info).Flag(IsSearchNation, "Nation", Nation)
                .Flag(IsSearchTrainManageType, "TrainManageType", TrainManageType).Flag(IsSearchTrainSkillType, "TrainSkillType", TrainSkillType)
                .Flag(IsSearchJobRank, "JobRank", JobRank).Flag(IsSearchPositionRank, "PositionRank", PositionRank)
                .Flag(IsSearchPositionLevel, "PositionLevel", PositionLevel).Flag(IsSearchPositionSequence, "PositionSequence", PositionSequence)
                .Flag(IsSearchSubGroup, "SubGroup", SubGroup).Flag(IsSearchCompanyAttribute, "CompanyAttribute", CompanyAttribute)
                .Flag(IsSearchLaborCategory, "LaborCategory", LaborCategory).Flag(IsSearchPhoto, "Photo", Photo);
            // This check is independent of IsSearchWorkType: when set, rows with a null WorkType
            // are dropped whatever the WorkType arguments are.
            if (IsWorkTypeNotNull)
                filter.Raw("WorkType is not null");
            // The free text is added by Text after the column conditions, using the p alias that
            // matches the "People p" source.
            return Db.Select("People p", Text(filter, searchText), pageInfo, "Username");
        }

        public DataTable Search(string userText, string companyId, string position, int audit, int formalPhoto, bool includeSubCompanies, PageInfo pageInfo)
        {
            // InCompany builds the company scope on a new Filter and Text adds the text match to
            // it; the position, audit and photo conditions below extend that result.
            var filter = Text(InCompany(new Filter(), companyId, includeSubCompanies), userText);
            //岗位按职务（Job）匹配：库中没有用户与岗位的关系表
            if (!string.IsNullOrEmpty(position))
                filter.Raw("p.Job = {0}", position);
            // audit -1 means no audit filter; any other value is compared as text because Audited
            // holds strings such as "0". formalPhoto follows the same pattern. 1 becomes true =
            // exists(...) and keeps users with a non-null PeoplePhoto; 0 becomes false =
            // exists(...) and keeps users without one; -1 skips the condition.
            if (audit != -1)
                filter.Raw("p.Audited = {0}", audit.ToString());
            //正式照即 PeoplePhoto 中有照片的记录
            if (formalPhoto != -1)
                filter.Raw("({0} = 1) = exists(select 1 from PeoplePhoto f where f.Username = p.Username and f.Photo is not null)", formalPhoto);
            return List(filter, pageInfo);
        }

        public DataTable DirectShareSelectionSearch(string companyId, string searchText, bool includeSubCompanies, PageInfo pageInfo)
        {
            // Same company scope and text match as the search above, without the position, audit
            // or photo conditions.
            return List(Text(InCompany(new Filter(), companyId, includeSubCompanies), searchText), pageInfo);
        }

        /// <summary>
        /// 管理员：拥有权限（UserPermission 中有记录）的用户
        /// </summary>
        public DataTable GetManagerList(string companyId, string userText, PageInfo pageInfo)
        {
            // Sub-companies are always included. A user counts as a manager when any
            // UserPermission row names them.
            var filter = Text(InCompany(new Filter(), companyId, true), userText)
                .Raw("exists(select 1 from UserPermission u where u.Username = p.Username)");
            return List(filter, pageInfo);
        }

        public DataTable GetPeopleInfos(List<string> Usernames)
        {
            // Null paging returns every match. An empty Usernames list gives an empty array, so
            // any() matches no rows; a null list makes ToArray throw.
            return List(new Filter().Raw("p.Username = any({0})", (object)Usernames.ToArray()), null);
        }

        /// <summary>
        /// 有效用户即审核通过的用户
        /// </summary>
        public int GetPeopleNumByRange(string sCompanyID_Range)
        {
            // Counts users with audit state 1 in the company and all its sub-companies.
            return GetCountByCompanyId(sCompanyID_Range, 1, true);
        }

        public int GetCountByCompanyId(string companyId, int auditState, bool includeSubCompany)
        {
            var filter = CompanyAndAudit(companyId, auditState, includeSubCompany);
            // count(*) comes back as an object and is converted with Convert.ToInt32. companyId
            // "-1" together with auditState -1 counts every user.
            return Convert.ToInt32(Db.Scalar("select count(*) from People p" + filter.WhereClause, filter.Parameters));
        }

        /// <summary>
        /// 重新审核即设为未审核（"0"），含子机构的用户
        /// </summary>
        public int ResetAuditState(string companyId, int auditState)
        {
            var filter = CompanyAndAudit(companyId, auditState, true);
            // Matching users, including those in sub-companies, are set back to '0'. With
            // companyId "-1" and auditState -1, every user in the table is reset.
            return Db.Execute("update People p set Audited = '0'" + filter.WhereClause, filter.Parameters);
        }

        public DataTable GetPeopleListByUsernameAndCompanyID(string sUsername, string sCompanyID)
        {
            var filter = new Filter().Eq("p.Username", sUsername);
            // An empty company id skips the company condition, so only the username decides.
            if (!string.IsNullOrEmpty(sCompanyID))
                InCompany(filter, sCompanyID, true);
            return Db.Select("People p", filter, null, "Username");
        }

        /// <summary>
        /// 帐户相符的行排在工号相符的行之前
        /// </summary>
        public DataTable GetPeopleFromUsernameOrWorkNo(string UsernameOrWorkNo)
        {
            // Username <> @p0 is false for an account match, and false sorts before true. For
            // input "1001", a user whose account is "1001" therefore comes before a user whose
            // work number is "1001".
            return Db.Query("select * from People where Username = @p0 or WorkNo = @p0 order by Username <> @p0, Username", UsernameOrWorkNo);
        }

        public DataTable GetUserNameAndCompanyMsg(string searchText, string companyId)
        {
            var filter = new Filter();
            // Here an empty companyId means no company restriction, unlike the callers above that
            // always apply InCompany.
            if (!string.IsNullOrEmpty(companyId))
                InCompany(filter, companyId, true);
            // Null paging returns all matches.
            return List(Text(filter, searchText), null);
        }

        public DataTable GetPeopleByPhone(string phone)
        {
            return Db.Query("select * from People where Telephone = @p0 order by Username", phone);
        }

        public DataTable GetPeoplesByCompany(string companyId)
        {
            return Db.Query("select * from People where Company = @p0 order by Username", companyId);
        }

        /// <summary>
        /// 用户列表：帐户、姓名、性别、审核状态、工号、机构ID与机构名称
        /// </summary>
        private static DataTable List(Filter filter, PageInfo pageInfo)
        {
            // The left join keeps people whose Company has no Company row; CompanyName is null for
            // them.
            return Db.Page("select p.Username, p.Name, p.sex, p.Audited, p.WorkNo, p.Company as CompanyId, c.Name as CompanyName"
                + " from People p left join Company c on c.ID = p.Company" + filter.WhereClause, pageInfo, filter.Parameters, "Username");
        }

        /// <summary>
        /// 帐户、姓名或工号包含 text（为空时不过滤）
        /// </summary>
        private static Filter Text(Filter filter, string text)
        {
            // For text "zh", the single parameter "%zh%" is matched against all three columns.
            return string.IsNullOrEmpty(text) ? filter : filter.Raw("p.Username like {0} or p.Name like {0} or p.WorkNo like {0}", "%" + text + "%");
        }

        private static Filter InCompany(Filter filter, string companyId, bool includeSub)
        {
            // With includeSub, companyId "01" matches "01" itself and any Company starting with
            // "01:", such as "01:03". Without it, only "01" matches.
            return includeSub ? filter.Raw("p.Company = {0} or p.Company like {1}", companyId, companyId + ":%") : filter.Raw("p.Company = {0}", companyId);
        }

        /// <summary>
        /// companyId 为 "-1" 时不限机构，auditState 为 -1 时不限审核状态
        /// </summary>
        private static Filter CompanyAndAudit(string companyId, int auditState, bool includeSub)
        {
            // The check is a string comparison, so only the exact text "-1" lifts the company
            // condition.
            var filter = companyId == "-1" ? new Filter() : InCompany(new Filter(), companyId, includeSub);
            return auditState == -1 ? filter : filter.Raw("p.Audited = {0}", auditState.ToString());
        }
    }
}
