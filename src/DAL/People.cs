using System;
using System.Collections.Generic;
using System.Data;
using TortaVia.NetTrmp.Common.IDAL;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 用户数据访问类
    /// </summary>
    public class People : IPeople
    {
        public bool Exists(string Username)
        {
            return Db.Exists("select 1 from People where Username = @p0", Username);
        }

        public bool ExistsWorkNo(string userId, string workNo)
        {
            return Db.Exists("select 1 from People where WorkNo = @p1 and Username <> @p0", userId, workNo);
        }

        public bool ExistsIDCard(string userId, string idCard)
        {
            return Db.Exists("select 1 from People where IDCard = @p1 and Username <> @p0", userId, idCard);
        }

        public bool Add(Model.People model)
        {
            return Db.Insert("People", model);
        }

        public bool Update(Model.People model)
        {
            return Db.Update("People", model, "Username");
        }

        public bool Delete(string Username)
        {
            return Db.Execute("delete from People where Username = @p0", Username) > 0;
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
            if (IsWorkTypeNotNull)
                filter.Raw("WorkType is not null");
            if (!string.IsNullOrEmpty(searchText))
                filter.Raw("(Username like {0} or Name like {0} or WorkNo like {0})", "%" + searchText + "%");
            return Db.Select("People", filter, pageInfo, "Username");
        }

        public DataTable Search(string userText, string companyId, string position, int audit, int formalPhoto, bool includeSubCompanies, PageInfo pageInfo) => throw new NotImplementedException();
        public DataTable DirectShareSelectionSearch(string companyId, string searchText, bool includeSubCompanies, PageInfo pageInfo) => throw new NotImplementedException();
        public DataTable GetManagerList(string companyId, string userText, PageInfo pageInfo) => throw new NotImplementedException();
        public DataTable GetPeopleInfos(List<string> Usernames) => throw new NotImplementedException();
        public int GetPeopleNumByRange(string sCompanyID_Range) => throw new NotImplementedException();
        public int GetCountByCompanyId(string companyId, int auditState, bool includeSubCompany) => throw new NotImplementedException();
        public int ResetAuditState(string companyId, int auditState) => throw new NotImplementedException();
        public DataTable GetPeopleListByUsernameAndCompanyID(string sUsername, string sCompanyID) => throw new NotImplementedException();
        public DataTable GetPeopleFromUsernameOrWorkNo(string UsernameOrWorkNo) => throw new NotImplementedException();
        public DataTable GetUserNameAndCompanyMsg(string searchText, string companyId) => throw new NotImplementedException();
        public DataTable GetPeopleByPhone(string phone) => throw new NotImplementedException();
        public DataTable GetPeoplesByCompany(string companyId) => throw new NotImplementedException();
    }
}
