/*
 * Business-layer facade over the IPeople data access object for user records: each public static
 * method either forwards to dal or wraps the call with encoding of personal fields, in-process
 * caching, sort checks or conversion of DataTable rows into People models. ID card and telephone
 * values are passed through UserInfoEncode before they are written or used as search keys, and
 * DataRowToModel decodes them when rows are read, so both directions must go through this class to
 * stay matched. Reads by username are cached under "PeopleModel-" keys and reads by username or
 * work number under "PeopleModelUsernameOrWorkNo-" keys; Update and Delete remove those keys so
 * the next read reloads from the database. Company names come from the Company class, and
 * permission clearing is handed to RoleUser and UserPermission.
 */
using System;
using System.Data;
using TortaVia.NetTrmp.Common.IDAL;
using TortaVia.NetTrmp.Common.Model;
using System.Collections.Generic;
using TortaVia.NetTrmp.Common.Enums;
using TortaVia.NetTrmp.Common.DALFactory;
using TortaVia.Utility.EnDeCryption;
using Newtonsoft.Json;
using System.Net.Http;
using System.Linq;
using TortaVia.NetTrmp.Environment;
using TortaVia.Utility;
using TortaVia.MessageQueue;
using TortaVia.Cache;
using TortaVia.NetTrmp.Common.BLL.Permission;

namespace TortaVia.NetTrmp.Common.BLL
{
    /// <summary>
    /// 用户業務邏輯類People 的摘要說明
    /// </summary>
    public sealed class People
    {
        /// <summary>
        /// Single shared data access instance created once by the factory; every database call in
        /// this class goes through it.
        /// </summary>
        private readonly static IPeople dal = DataAccess.CreatDalInstace<IPeople>();
        /// <summary>
        /// 当前版本是否启用敏感数据的加解密处理
        /// </summary>
        private static bool isEncodePersonalInfo { get; } = true;
        #region  BasicMethod
        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public static bool Exists(string Username)
        {
            return dal.Exists(Username);
        }
 
        /// <summary>
        /// 是否存在该工号记录
        /// </summary>
        public static bool ExistsWorkNo(string userId, string workNo)
        {
            return dal.ExistsWorkNo(userId, workNo);
        }

        /// <summary>
        /// 是否存在该身份证记录
        /// </summary>
        public static bool ExistsIDCard(string userId, string idCard)
        {
            // The stored ID card column holds encoded values, so the search key must be encoded
            // the same way or an existing record would never match.
            if (isEncodePersonalInfo)
            {
                idCard = UserInfoEncode(idCard);
            }
            
            return dal.ExistsIDCard(userId, idCard);
        }

        /// <summary>
        /// 增加一条数据
        /// </summary>
        public static bool Add(TortaVia.NetTrmp.Common.Model.People model)
        {
            // Only non-empty fields are encoded, so a null or empty ID card or telephone reaches
            // the database unchanged. The encoded value is taken from RealIDCard and RealTelephone
            // rather than from the IDCard and Telephone properties themselves.
            if (isEncodePersonalInfo)
            {
                if (!string.IsNullOrEmpty(model.IDCard))
                {
                    model.IDCard = UserInfoEncode(model.RealIDCard);
                }
                if (!string.IsNullOrEmpty(model.Telephone))
                {
                    model.Telephone = UserInfoEncode(model.RealTelephone);
                }
            }
            
            // The model passed in is the same object the caller holds, so the encoding above is
            // visible to the caller until the block below reassigns the fields.
            bool rtnValue = dal.Add(model);
            
            // Mirrors the encoding step once the write has returned: each non-empty field is
            // reassigned from UserInfoDecode of its Real counterpart.
            if (isEncodePersonalInfo)
            {
                if (!string.IsNullOrEmpty(model.IDCard))
                {
                    model.IDCard = UserInfoDecode(model.RealIDCard);
                }
                if (!string.IsNullOrEmpty(model.Telephone))
                {
                    model.Telephone = UserInfoDecode(model.RealTelephone);
                }
            }

            // The result is whatever dal.Add reported; the field reassignment above runs whether
            // the insert succeeded or not.
            return rtnValue;
        }

        /// <summary>
        /// 更新一条数据
        /// </summary>
        public static bool Update(TortaVia.NetTrmp.Common.Model.People model)
        {
            // Same encode-before-write step as Add. It runs before GetModel below, but GetModel
            // reads a fresh row from the database and does not touch this model.
            if (isEncodePersonalInfo)
            {
                if (!string.IsNullOrEmpty(model.IDCard))
                {
                    model.IDCard = UserInfoEncode(model.RealIDCard);
                }
                if (!string.IsNullOrEmpty(model.Telephone))
                {
                    model.Telephone = UserInfoEncode(model.RealTelephone);
                }
            }
            
            // the work number the user may be cached under
            string oldWorkNo = GetModel(model.Username)?.WorkNo;
            // update model to database
            bool isUpdated = dal.Update(model);

            // Reassigns the encoded fields from their decoded Real counterparts, as in Add.
            if (isEncodePersonalInfo)
            {
                if (!string.IsNullOrEmpty(model.IDCard))
                {
                    model.IDCard = UserInfoDecode(model.RealIDCard);
                }
                if (!string.IsNullOrEmpty(model.Telephone))
                {
                    model.Telephone = UserInfoDecode(model.RealTelephone);
                }
            }

            // remove user in cache
            NetTrmpEnvironment.InProcessCache?.Remove($"PeopleModel-{model.Username}");
            // A user can be cached under three work-number keys: the username itself, the work
            // number stored before this update, and the work number in the new model. All three
            // are removed so a changed work number cannot leave a stale entry. When oldWorkNo is
            // null the key becomes "PeopleModelUsernameOrWorkNo-", and removing it has no other
            // effect.
            NetTrmpEnvironment.InProcessCache?.Remove($"PeopleModelUsernameOrWorkNo-{model.Username}");
            NetTrmpEnvironment.InProcessCache?.Remove($"PeopleModelUsernameOrWorkNo-{oldWorkNo}");
            NetTrmpEnvironment.InProcessCache?.Remove($"PeopleModelUsernameOrWorkNo-{model.WorkNo}");
            return isUpdated;
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public static bool Delete(string Username)
        {
            // A null or whitespace username is treated as already deleted: the method returns true
            // without touching the cache or the database.
            if (string.IsNullOrWhiteSpace(Username)) return true;

            // remove user in cache
            NetTrmpEnvironment.InProcessCache?.Remove($"PeopleModel-{Username}");
            NetTrmpEnvironment.InProcessCache?.Remove($"PeopleModelUsernameOrWorkNo-{Username}");
            // GetModel reads the work number from the database, so this removal has to run before
            // dal.Delete below; once the row is gone the work number can no longer be found and
            // its cache key would be left behind.
            NetTrmpEnvironment.InProcessCache?.Remove($"PeopleModelUsernameOrWorkNo-{GetModel(Username)?.WorkNo}");
            return dal.Delete(Username);
        }

        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public static TortaVia.NetTrmp.Common.Model.People GetModel(string Username)
        {
            // A null or whitespace username returns null straight away and never reaches Search.
            if (string.IsNullOrWhiteSpace(Username)) return null;

            // Passes the username through the general Search overload with every other filter left
            // at its default, and uses only the first row that comes back.
            DataTable dt = Search(Username: Username);
            if (dt.Rows.Count > 0)
                return DataRowToModel(dt.Rows[0]);
            else
                return null;
        }

        /// <summary>
        /// 批量转换 DataTable 为 实体对象表
        /// </summary>
        public static TortaVia.NetTrmp.Common.Model.People[] DataTableToArray(DataTable dt)
        {
            // Builds an array the same length as the table. Each row goes through DataRowToModel,
            // so an empty table yields an empty array, not null.
            TortaVia.NetTrmp.Common.Model.People[] result = new TortaVia.NetTrmp.Common.Model.People[dt.Rows.Count];
            for (int i = 0; i < result.Length; i++)
                result[i] = DataRowToModel(dt.Rows[i]);
            return result;
        }

        /// <summary>
        /// 从 DataRow 转换为 model
        /// </summary>
        public static TortaVia.NetTrmp.Common.Model.People DataRowToModel(DataRow Rows)
        {
            // Username, Name, Password, Audited, Company and RegTime are cast directly, so a
            // DBNull in any of them throws InvalidCastException. All other columns are checked for
            // DBNull and leave the model property unset when null. Every column named here must
            // exist in the row.
            TortaVia.NetTrmp.Common.Model.People model = new TortaVia.NetTrmp.Common.Model.People();
            model.Username = (string)Rows["Username"];
            model.Name = (string)Rows["Name"];
            model.Password = (string)Rows["Password"];
            // ID card and telephone are the only columns decoded on read, matching the two fields
            // that Add, Update and Search encode.
            if (Rows["IDCard"] != DBNull.Value)
                model.IDCard = isEncodePersonalInfo ? UserInfoDecode((string)Rows["IDCard"]) : (string)Rows["IDCard"];
            model.Audited = (string)Rows["Audited"];
            model.Company = (string)Rows["Company"];
            if (Rows["WorkNo"] != DBNull.Value)
                model.WorkNo = (string)Rows["WorkNo"];
            if (Rows["WorkType"] != DBNull.Value)
                model.WorkType = (string)Rows["WorkType"];
            if (Rows["Department"] != DBNull.Value)
                model.Department = (string)Rows["Department"];
            if (Rows["Job"] != DBNull.Value)
                model.Job = (string)Rows["Job"];
            if (Rows["Email"] != DBNull.Value)
                model.Email = (string)Rows["Email"];
            if (Rows["Telephone"] != DBNull.Value)
                model.Telephone = isEncodePersonalInfo ? UserInfoDecode((string)Rows["Telephone"]) : (string)Rows["Telephone"];
            if (Rows["Degree"] != DBNull.Value)
                model.Degree = (string)Rows["Degree"];
            if (Rows["sex"] != DBNull.Value)
                model.sex = (string)Rows["sex"];
            if (Rows["JoinTime"] != DBNull.Value)
                model.JoinTime = (DateTime)Rows["JoinTime"];
            if (Rows["BornTime"] != DBNull.Value)
                model.BornTime = (DateTime)Rows["BornTime"];
            model.RegTime = (DateTime)Rows["RegTime"];
            if (Rows["Info"] != DBNull.Value)
                model.Info = (string)Rows["Info"];
            if (Rows["Nation"] != DBNull.Value)
                model.Nation = (string)Rows["Nation"];
            // The integer and Guid columns are unboxed with direct casts, so the database column
            // types must match int and Guid exactly.
            if (Rows["TrainManageType"] != DBNull.Value)
                model.TrainManageType = (int)Rows["TrainManageType"];
            if (Rows["TrainSkillType"] != DBNull.Value)
                model.TrainSkillType = (int)Rows["TrainSkillType"];
            if (Rows["JobRank"] != DBNull.Value)
                model.JobRank = (string)Rows["JobRank"];
            if (Rows["PositionRank"] != DBNull.Value)
                model.PositionRank = (string)Rows["PositionRank"];
            if (Rows["PositionLevel"] != DBNull.Value)
                model.PositionLevel = (string)Rows["PositionLevel"];
            if (Rows["PositionSequence"] != DBNull.Value)
                model.PositionSequence = (string)Rows["PositionSequence"];
            if (Rows["SubGroup"] != DBNull.Value)
                model.SubGroup = (string)Rows["SubGroup"];
            if (Rows["CompanyAttribute"] != DBNull.Value)
                model.CompanyAttribute = (int)Rows["CompanyAttribute"];
            if (Rows["LaborCategory"] != DBNull.Value)
                model.LaborCategory = (int)Rows["LaborCategory"];
            if (Rows["Photo"] != DBNull.Value)
            {
                model.Photo = (Guid)Rows["Photo"];
            }
            return model;
        }

        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public static TortaVia.NetTrmp.Common.Model.People GetModelByCache(string Username)
        {
            // The cache key is built from the raw username with no null check. A null or
            // whitespace username misses the cache, GetModel returns null, and nothing is stored.
            string CacheKey = $"PeopleModel-{Username}";
            TortaVia.NetTrmp.Common.Model.People objModel = NetTrmpEnvironment.InProcessCache.Get(CacheKey) as TortaVia.NetTrmp.Common.Model.People;
            // Only non-null results are cached, so a username with no record goes to the database
            // again on every call. Entries are added with Insert, which takes no duration here,
            // and are removed only by Update and Delete.
            if (objModel == null)
            {
                objModel = GetModel(Username);
                if (objModel != null)
                    NetTrmpEnvironment.InProcessCache.Insert(CacheKey, objModel);
            }
            return objModel;
        }

        /// <summary>
        /// 用户模糊查询
        /// </summary>
        public static DataTable Search(string Username = null, string Name = null, string Password = null, bool IsSearchIDCard = false, string IDCard = null, string Audited = null, string Company = null, bool IsSearchWorkNo = false, string WorkNo = null, bool IsSearchWorkType = false, bool IsWorkTypeNotNull = false, string WorkType = null, bool IsSearchDepartment = false, string Department = null, bool IsSearchJob = false, string Job = null, bool IsSearchEmail = false, string Email = null, bool IsSearchTelephone = false, string Telephone = null, bool IsSearchDegree = false, string Degree = null, bool IsSearchsex = false, string sex = null, bool IsSearchJoinTime = false, DateTime? JoinTime = null, bool IsSearchBornTime = false, DateTime? BornTime = null, DateTime? RegTime = null, bool IsSearchInfo = false, string Info = null, bool IsSearchNation = false, string Nation = null, bool IsSearchTrainManageType = false, int? TrainManageType = null, bool IsSearchTrainSkillType = false, int? TrainSkillType = null, bool IsSearchJobRank = false, string JobRank = null, bool IsSearchPositionRank = false, string PositionRank = null, bool IsSearchPositionLevel = false, string PositionLevel = null, bool IsSearchPositionSequence = false, string PositionSequence = null, bool IsSearchSubGroup = false, string SubGroup = null, bool IsSearchCompanyAttribute = false, int? CompanyAttribute = null, bool IsSearchLaborCategory = false, int? LaborCategory = null, bool IsSearchPhoto = false, Guid? Photo = null, string searchText = null, PageInfo pageInfo = null)
        {
            // Only the ID card and telephone filters are encoded, and only when their IsSearch
            // flag is set and the value is non-empty; every other argument is passed to dal.Search
            // unchanged. The encoded search value has to equal the stored encoded value for a row
            // to match.
            if (isEncodePersonalInfo)
            {
                if (IsSearchIDCard&&!string.IsNullOrEmpty(IDCard))
                {
                    IDCard = UserInfoEncode(IDCard);
                }
                if (IsSearchTelephone && !string.IsNullOrEmpty(Telephone))
                {
                    Telephone = UserInfoEncode(Telephone);
                }
            }
            return dal.Search(Username, Name, Password, IsSearchIDCard, IDCard, Audited, Company, IsSearchWorkNo, WorkNo, IsSearchWorkType, IsWorkTypeNotNull, WorkType, IsSearchDepartment, Department, IsSearchJob, Job, IsSearchEmail, Email, IsSearchTelephone, Telephone, IsSearchDegree, Degree, IsSearchsex, sex, IsSearchJoinTime, JoinTime, IsSearchBornTime, BornTime, RegTime, IsSearchInfo, Info, IsSearchNation, Nation, IsSearchTrainManageType, TrainManageType, IsSearchTrainSkillType, TrainSkillType, IsSearchJobRank, JobRank, IsSearchPositionRank, PositionRank, IsSearchPositionLevel, PositionLevel, IsSearchPositionSequence, PositionSequence, IsSearchSubGroup, SubGroup, IsSearchCompanyAttribute, CompanyAttribute, IsSearchLaborCategory, LaborCategory, IsSearchPhoto, Photo, searchText, pageInfo);
        }

        /// <summary>
        /// 用户综合模糊查询
        /// </summary>
        /// <param name="userText">查询的用户姓名、帐户、工号</param>
        /// <param name="companyId">用户机构ID（以"."结尾时会去掉结尾的"."后再查询）</param>
        /// <param name="userRange">授权范围(此参数会和companyId结合推算出实际搜索的机构范围)</param>
        /// <param name="position">岗位（此参数会被作为强制条件，用户将按此字符串进行组合查询）</param>
        /// <param name="audit">审核状态（此参数会被作为强制条件，用户将按此状态进行组合查询，-1表示不限制）</param>
        /// <param name="formalPhoto">是否为正式照状态（此参数会被作为强制条件，用户将按此状态进行组合查询，-1表示不限制）</param>
        /// <param name="sortField">对结果集排序的字段，仅限username、name、sex、companyname、audited的取值</param>
        /// <param name="sortType">升序或降序</param>
        /// <param name="pageInfo">分页信息</param>
        /// <returns></returns>
        public static DataTable Search(string userText, string companyId, string userRange, string position, int audit, int formalPhoto, string sortField, SortType sortType, PageInfo pageInfo)
        {
            // companyId must not be null. A trailing dot is stripped before the range check and
            // recorded in endsWithDot; TrimEnd removes all trailing dots, so "A.B.." becomes
            // "A.B".
            bool endsWithDot = companyId.EndsWith(".");
            if (endsWithDot)
            {
                companyId = companyId.TrimEnd('.');
            }
            // Company.GetValidCompanyId combines the requested company with the caller's
            // userRange, and its result replaces companyId for the query.
            companyId = Company.GetValidCompanyId(companyId, userRange);

            List<string> sortList = new List<string>() { "username", "name", "sex", "companyname", "audited" };
            // Only the case-insensitive check uses ToLower; a valid field keeps its original case.
            // sortField must not be null. Example: "Name" passes and is stored as "Name"; "foo"
            // fails and becomes "Username".
            if (!sortList.Contains(sortField.ToLower()))
            {
                sortField = "Username";
            }
            pageInfo.SortField1 = sortField;
            pageInfo.SortType1 = sortType;
            // Any primary sort other than username gets Username ascending as a secondary sort, so
            // rows that tie on name, sex, company or audit state come back in a fixed order across
            // pages.
            if (pageInfo.SortField1.ToLower() != "username")
            {
                pageInfo.SortField2 = "Username";
                pageInfo.SortType2 = SortType.Ascending;
            }
            // The flag passed as !endsWithDot is false when companyId arrived with a trailing dot
            // and true otherwise. Example: "A.B." is queried as "A.B" with false, "A.B" as "A.B"
            // with true.
            return dal.Search(userText, companyId, position, audit, formalPhoto, !endsWithDot, pageInfo);
        }

        /// <summary>
        /// 作业指导书授权用户选择界面查询
        /// </summary>
        /// <param name="companyId">用户机构ID</param>
        /// <param name="searchText">查询的用户姓名或帐户或帮助码</param>
        /// <param name="applyRange">授权范围(此参数会和companyId结合推算出实际搜索的机构范围)</param>
        /// <param name="sortField">对结果集排序的字段</param>
        /// <param name="sortType">升序或降序</param>
        /// <param name="pageInfo">分页信息</param>
        /// <returns></returns>
        public static List<TortaVia.NetTrmp.Common.Model.PeopleSimple> DirectShareSelectionSearch(string companyId, string searchText, string applyRange, string sortField, SortType sortType, PageInfo pageInfo)
        {
            // Same trailing-dot handling as the Search overload above, checked against applyRange
            // instead of userRange.
            bool endsWithDot = companyId.EndsWith(".");
            if (endsWithDot)
            {
                companyId = companyId.TrimEnd('.');
            }
            companyId = Company.GetValidCompanyId(companyId, applyRange);

            List<string> sortList = new List<string>() { "username", "name", "sex", "companyid", "companyname"};
            // Unlike Search, the field is lowercased before it is stored, so pageInfo.SortField1
            // always holds one of the five lowercase names; anything else becomes "username".
            sortField = sortField.ToLower();
            if (!sortList.Contains(sortField))
            {
                sortField = "username";
            }
            pageInfo.SortField1 = sortField;
            pageInfo.SortType1 = sortType;
            if (sortField != "username")
            {
                pageInfo.SortField2 = "Username";
                pageInfo.SortType2 = SortType.Ascending;
            }
            // Each row is mapped to a PeopleSimple, with the company name resolved through
            // Company.GetCompanyNameWithParent once per row, including rows that share a company.
            DataTable dt = dal.DirectShareSelectionSearch(companyId, searchText, !endsWithDot, pageInfo);
            return dt
                .AsEnumerable()
                .Select(row => new TortaVia.NetTrmp.Common.Model.PeopleSimple
                {
                    CompanyId = row.Field<string>("CompanyId"),
                    CompanyName = Company.GetCompanyNameWithParent(row.Field<string>("CompanyId")),
                    Realname = row.Field<string>("Name"),
                    Username = row.Field<string>("Username")
                }).ToList();
        }

        /// <summary>
        /// 根据帐户名得到简要信息列表。时效性为进程缓存时间，组织缓存时间。
        /// </summary>
        /// <param name="usernameList">待查用户集合</param>
        /// <param name="companyNameWithParent">是否添加父级组织名称：True-使用组织名(机构名(单组名))  False-使用机构名(单组名)</param>
        /// <returns></returns>
        public static List<TortaVia.NetTrmp.Common.Model.PeopleSimple> GetPeopleSimpleList(IEnumerable<string> usernameList, bool companyNameWithParent = true)
        {
            // Each username is looked up through GetModelByCache, so repeated calls are served
            // from the in-process cache.
            List<TortaVia.NetTrmp.Common.Model.PeopleSimple> result = new List<TortaVia.NetTrmp.Common.Model.PeopleSimple>();
            foreach (string Username in usernameList)
            {
                TortaVia.NetTrmp.Common.Model.People user = People.GetModelByCache(Username);
                // Unknown usernames are skipped, so the result can be shorter than the input and
                // its positions do not line up with usernameList. Duplicate usernames produce
                // duplicate entries.
                if (user == null)
                    continue;

                // companyNameWithParent chooses between the name with its parent
                // (GetCompanyNameWithParent) and the plain name (GetCompanyNameByID).
                TortaVia.NetTrmp.Common.Model.PeopleSimple info = new TortaVia.NetTrmp.Common.Model.PeopleSimple
                {
                    CompanyId = user.Company,
                    CompanyName = companyNameWithParent ? Company.GetCompanyNameWithParent(user.Company) : Company.GetCompanyNameByID(user.Company),
                    Realname = user.Name,
                    Username = user.Username,
                };
                result.Add(info);
            }
            return result;
        }

        /// <summary>
        /// 得到管理员列表
        /// </summary>
        public static DataTable GetManagerList(string companyId, string userText, string userRange, string sortField, SortType sortType, PageInfo pageInfo)
        {
            // Unlike the Search overloads there is no trailing-dot handling here; companyId goes
            // straight into GetValidCompanyId with userRange.
            companyId = Company.GetValidCompanyId(companyId, userRange);

            // sortField must not be null. Anything outside the four allowed fields falls back to
            // "name", not "username" as in the other searches, and any primary sort except
            // username gets a secondary Username ascending sort.
            sortField = sortField.ToLower();

            List<string> sortList = new List<string>() { "username", "name", "sex", "companyname" };
            if (!sortList.Contains(sortField))
            {
                sortField = "name";
            }
            pageInfo.SortField1 = sortField;
            pageInfo.SortType1 = sortType;
            if (sortField != "username")
            {
                pageInfo.SortField2 = "Username";
                pageInfo.SortType2 = SortType.Ascending;
            }
            return dal.GetManagerList(companyId, userText, pageInfo);
        }

        /// <summary>
        /// 更新登录用户个人密码
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="oldPassword"></param>
        /// <param name="newPassword"></param>
        /// <returns>
        /// 0 修改密码失败
        /// 1 成功
        /// 2 用户不存在
        /// 3 原始密码不正确
        /// </returns>
        public static int UpdateSelfPassword(string userId, string oldPassword, string newPassword)
        {
            // Starts at 0, which is returned only when the user exists, the old password matches
            // and People.Update reports failure.
            int result = 0;
            TortaVia.NetTrmp.Common.Model.People model = People.GetModel(userId);
            if (model != null)
            {
                // The stored password is compared with DeEnCode.Encode of the supplied one, so
                // both sides are in encoded form. A mismatch returns 3, and an unknown user
                // returns 2.
                if (model.Password == TortaVia.Utility.EnDeCryption.DeEnCode.Encode(oldPassword))
                {
                    model.Password = TortaVia.Utility.EnDeCryption.DeEnCode.Encode(newPassword);
                    // GetModel decoded the ID card and telephone, and Update encodes them again
                    // before writing, so only the password changes in the stored row. Update also
                    // clears this user's cache entries.
                    if (People.Update(model))
                    {
                        result = 1;
                    }
                }
                else result = 3;
            }
            else result = 2;
            return result;
        }

        /// <summary>
        /// 根据用户名获得用户姓名
        /// </summary>
        /// <param name="Username"></param>
        /// <returns></returns>
        public static string GetPeopleNameByUsername(string Username)
        {
            // A blank username or an unknown user both return an empty string, never null.
            if (string.IsNullOrWhiteSpace(Username)) return string.Empty;

            TortaVia.NetTrmp.Common.Model.People pModel = GetModelByCache(Username);
            return pModel?.Name ?? string.Empty;
        }

        /// <summary>
        /// 通过人员的用户名得到此人当前所属机构中文名称，如果找到相应人员，则返回机构名称，否则返回空字符串
        /// </summary>
        /// <param name="Username"></param>
        /// <returns></returns>
        public static string GetCompanyNameByUsername(string Username, bool withparent = false)
        {
            // No blank check here; a null username reaches GetModelByCache, misses, and returns an
            // empty string. withparent chooses between the name with its parent and the plain
            // company name.
            TortaVia.NetTrmp.Common.Model.People pModel = GetModelByCache(Username);
            if (pModel == null) return string.Empty;
            if (withparent)
            {
                return Company.GetCompanyNameWithParent(pModel.Company);
            }
            else
            {
                return Company.GetCompanyNameByID(pModel.Company);
            }
        }

        /// <summary>
        /// 通过人员的用户名得到机构id，如果找到相应人员，则返回机构id，否则返回空字符串
        /// </summary>
        /// <param name="Username"></param>
        /// <returns></returns>
        public static string GetCompanyIDByUsername(string Username)
        {
            // Returns the user's Company field as stored, or an empty string when no user is
            // found.
            TortaVia.NetTrmp.Common.Model.People pModel = GetModelByCache(Username);
            if (pModel == null) return string.Empty;
            return pModel.Company;
        }

        /// <summary>
        /// 根據Username集合查找對應姓名集合
        /// </summary>
        /// <param name="Usernames">集合類型String集合</param>
        /// <returns>姓名集合</returns>
        public static List<string> GetPeopleNames(IEnumerable<string> Usernames)
        {
            // Produces exactly one entry per input, in input order, using an empty string for
            // blank or unknown usernames, so positions line up with Usernames.
            List<string> names = new List<string>();
            foreach (var username in Usernames)
            {
                if (string.IsNullOrWhiteSpace(username))
                    names.Add(string.Empty);
                else
                    names.Add(GetPeopleNameByUsername(username));
            }
            return names;
        }
   
        /// <summary>
        /// 批量取得姓名和组名
        /// </summary>
        /// <param name="Usernames">用户名集合</param>
        public static DataTable GetPeopleInfos(List<string> Usernames)
        {
            return dal.GetPeopleInfos(Usernames);
        }

        /// <summary>
        /// 取得姓名
        /// </summary>
        /// <param name="Usernames">包含username的"|"字符串</param>
        /// <returns>名字列表，以'|'分隔</returns>
        ///<param name="SplitChar">用以分隔的字符</param>
        public static string GetPeopleNames(string Usernames, char SplitChar = '|')
        {
            // Example with SplitChar '|': "a||b" splits into "a" and "b", and with names Ann and
            // Bo the loop builds "Ann|Bo|", which TrimEnd turns into "Ann|Bo". TrimEnd also strips
            // separators left by trailing unknown users, so "a|x" with x unknown gives "Ann", not
            // "Ann|".
            if (string.IsNullOrWhiteSpace(Usernames)) return string.Empty;

            string rtn = string.Empty;
            foreach (string n in GetPeopleNames(Usernames.Split(new char[] { SplitChar }, StringSplitOptions.RemoveEmptyEntries)))
                rtn += n + SplitChar;
            return rtn.TrimEnd(SplitChar);
        }

        /// <summary>
        ///根据一个机构范围取得这个机构范围内有效用户的数量
        /// </summary>
        /// <param name="sCompanyID_Range"></param>
        /// <returns></returns>
        public static int GetPeopleNumByRange(string sCompanyID_Range)
        {
            return dal.GetPeopleNumByRange(sCompanyID_Range);
        }

        /// <summary>
        /// 清除用户的所有权限
        /// </summary>
        /// <param name="userId"></param>
        public static void ClearUserPermission(string userId)
        {
            // Removes the user's role memberships first and then all of the user's permissions
            // through UserPermission.ClearUserPermission.
            RoleUser.ClearUserRole(userId);
            UserPermission.ClearUserPermission(userId);
        }
        /// <summary>
        /// 清除用户的权限
        /// </summary>
        /// <param name="userId"></param>
        public static void ClearUserPermission(string userId, bool clearRolePermission, List<int> generalPermissionsToClear)
        {
            // Role memberships and role permissions are cleared only when clearRolePermission is
            // true. General permissions are cleared only for the ids listed; the list must not be
            // null, and an empty list skips that step.
            if (clearRolePermission)
            {
                RoleUser.ClearUserRole(userId);
                UserPermission.ClearRolePermission(userId);
            }
            if (generalPermissionsToClear.Count > 0)
            {
                UserPermission.ClearGeneralPermission(userId, generalPermissionsToClear);
            }
        }
        /// <summary>
        /// 清除用户的角色权限
        /// </summary>
        /// <param name="roleIds"></param>
        public static void ClearUserRolePermission(string userId, int[] roleIds)
        {
            // Removes membership in the given roles and then the permissions granted through those
            // roles, both limited to roleIds.
            RoleUser.ClearUserRole(userId, roleIds);
            UserPermission.ClearRolePermission(userId, roleIds);
        }
        /// <summary>
        /// 清除用户的角色权限
        /// </summary>
        /// <param name="formatedRoleIds"></param>
        public static void ClearUserRolePermission(string userId, string formatedRoleIds)
        {
            // Parses a "|"-separated id list, keeping only positive integers and dropping
            // duplicates. Example: "3|0|3|abc|5" gives [3, 5]. When nothing valid remains, no
            // clearing call is made.
            List<int> rids = new List<int>();
            string[] roleIds = formatedRoleIds.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string id in roleIds)
            {
                int rid = 0;
                if (int.TryParse(id, out rid))
                {
                    if (rid > 0 && !rids.Contains(rid))
                    {
                        rids.Add(rid);
                    }
                }
            }
            if (rids.Count > 0)
            {
                ClearUserRolePermission(userId, rids.ToArray());
            }
        }

        /// <summary>
        /// 根据机构ID获取机构下指定审核状态的用户数量
        /// </summary>
        /// <param name="companyId">机构ID，-1代表所有机构</param>
        /// <param name="auditState">指定该机构用户的审核状态，-1代表不指定</param>
        /// <param name="includeSubCompany">是否包含其子机构的用户，true包含，false不包含</param> 
        /// <returns></returns>
        public static int GetCountByCompanyId(string companyId, int auditState = -1, bool includeSubCompany = true)
        {
            // Straight pass-through; the summary documents -1 for companyId and auditState as
            // "all" and "any".
            return dal.GetCountByCompanyId(companyId, auditState, includeSubCompany);
        }

        /// <summary>
        /// 重设机构下指定审核状态的用户重新审核
        /// </summary>
        ///  <param name="companyId">机构ID，-1代表所有机构</param>
        /// <param name="auditState">指定该机构用户的审核状态。待审核的用户为0，取消授权的用户为1，审核未通过的用户为2</param>  
        /// <returns></returns>
        public static int ResetAuditState(string companyId, int auditState)
        {
            // Straight pass-through; returns the count reported by dal.ResetAuditState.
            return dal.ResetAuditState(companyId, auditState);
        }

        /// <summary>
        /// 社会化协作考试系统 根据考试人用户名，考试单位ID取得候选人列表
        /// </summary>
        /// <param name="sUsername">用户名</param>
        /// <param name="sCompanyID">考试单位</param>
        /// <returns></returns>
        public static DataTable GetPeopleListByUsernameAndCompanyID(string sUsername, string sCompanyID)
        {
            // Straight pass-through to the same dal query that GetPeopleList converts into models.
            return dal.GetPeopleListByUsernameAndCompanyID(sUsername, sCompanyID);
        }

        /// <summary>
        /// 生产队员派工单
        /// </summary>
        /// <param name="sUsername"></param>
        /// <param name="sCompanyID"></param>
        /// <returns></returns>
        public static List<TortaVia.NetTrmp.Common.Model.PeopleSimple> GetPeopleList(string sUsername, string sCompanyID)
        {
            // Each distinct company id is resolved to its name once, and every person then looks
            // up the name from companyList instead of calling Company again. Example: 50 people in
            // 3 companies cost 3 name lookups, not 50.
            TortaVia.NetTrmp.Common.Model.People[] list = DataTableToArray(dal.GetPeopleListByUsernameAndCompanyID(sUsername, sCompanyID));
            var companyList = list.Select(u => u.Company).Distinct().Select(c => new IdNamePair<string, string>(c, Company.GetCompanyNameWithParent(c))).ToList();
            return list.Select(a => new TortaVia.NetTrmp.Common.Model.PeopleSimple()
            {
                CompanyId = a.Company,
                CompanyName = companyList.Find(c => c.Id == a.Company).Name,
                Realname = a.Name,
                Username = a.Username
            }).ToList();
        }

        /// <summary>
        /// Loads everyone returned for the company through GetPeopleList, keeps only the company
        /// itself and its descendants, removes usernames already in haveIn, and pages what is left
        /// with PeopleSimple.DoPageInfo. haveIn must not be null.
        /// </summary>
        public static List<TortaVia.NetTrmp.Common.Model.PeopleSimple> GetNotInPeople(string company, List<string> haveIn, PageInfo pageinfo)
        {
            var allpeoples= GetPeopleList(null, company);
            if (!string.IsNullOrWhiteSpace(company))
            {
                // The ":" suffix stops sibling ids that share a prefix from matching. Example: for
                // "C1", "C1" and "C1:02" are kept but "C10" is not. A blank company skips this
                // filter.
                string companyPrefix = company + ":";
                allpeoples = allpeoples.FindAll(a => a.CompanyId == company||a.CompanyId.StartsWith(companyPrefix));
            }
            List<TortaVia.NetTrmp.Common.Model.PeopleSimple> result = allpeoples.FindAll(a => !haveIn.Contains(a.Username));
            return PeopleSimple.DoPageInfo(result, pageinfo);
        }

        /// <summary>
        ///  为DataTable加上PeopleName,CompanyID和CompanyName三个字段
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="usernamecol"></param>
        public static void AddPeopleNameAndCompanyName(DataTable dt, string usernamecol)
        {
            // Adding a column whose name already exists in dt throws, so this must be called at
            // most once per table. Rows whose user is not found keep DBNull in all three new
            // columns.
            dt.Columns.Add("PeopleName", typeof(string));
            dt.Columns.Add("CompanyID", typeof(string));
            dt.Columns.Add("CompanyName", typeof(string));
            foreach (DataRow dr in dt.Rows)
            {
                // Each row goes through GetModelByCache, so rows that share a username are served
                // from the cache after the first.
                TortaVia.NetTrmp.Common.Model.People model = People.GetModelByCache(dr.Field<string>(usernamecol));
                if (model != null)
                {
                    dr.SetField<string>("PeopleName", model.Name);
                    dr.SetField<string>("CompanyID", model.Company);
                    dr.SetField<string>("CompanyName", Company.GetCompanyNameWithParent(model.Company));
                }
            }
        }

        /// <summary>
        /// 审核专用用户校验
        /// </summary>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public static string UserCheck(string username, string password, out TortaVia.NetTrmp.Common.Model.People user, bool checkPassword = true)
        {
            // Returns "ok" on success or a message explaining the failure. user is set before any
            // failure check after the lookup, so a caller can receive a non-null user together
            // with a failure message.
            user = null;
            if (string.IsNullOrWhiteSpace(username))
            {
                return "用户名不能为空";
            }
            if (checkPassword && string.IsNullOrWhiteSpace(password))
            {
                return "密码不能为空";
            }

            user = GetModel(username);
            if (user == null)
            {
                // When no account has this username, the same text is tried as an ID card number.
                // Search encodes it before querying, and the first match's username is loaded.
                var dr = Search(IsSearchIDCard: true, IDCard: username).AsEnumerable().FirstOrDefault();
                if (dr != null)
                {
                    user = GetModel(dr.Field<string>("Username"));
                }
                else
                {
                    return "没有此用户或密码不正确！";
                }
            }
            // With checkPassword false the password is ignored entirely. Both unknown user and
            // wrong password return the same message.
            if (checkPassword && user.Password != TortaVia.Utility.EnDeCryption.DeEnCode.Encode(password))
            {
                return "没有此用户或密码不正确！";
            }
            // A company id containing "-1" anywhere counts as unassigned. Audited equal to "0" is
            // rejected; any other value passes this check.
            if (user.Company.IndexOf("-1") > -1)
            {
                return "此用户未分配所属机构，不能登录！";
            }
            if (user.Audited.CompareTo("0") == 0)
            {
                return "此用户没有通过审核，不能登录！";
            }
            return "ok";
        }

        /// <summary>
        /// 根据主键或工号获取一个对象实体
        /// </summary>
        public static TortaVia.NetTrmp.Common.Model.People GetModelFromUsernameOrWorkNo(string UsernameOrWorkNo)
        {
            // This cache is separate from GetModelByCache's, so a user can sit in both under
            // different keys; Update and Delete remove entries from both.
            string CacheKey = $"PeopleModelUsernameOrWorkNo-{UsernameOrWorkNo}";
            TortaVia.NetTrmp.Common.Model.People objModel = NetTrmpEnvironment.InProcessCache.Get(CacheKey) as TortaVia.NetTrmp.Common.Model.People;
            if (objModel == null)
            {
                // Only a non-empty table yields a model, and only a found model is cached, via
                // InsertSlider with 60 as its duration.
                DataTable dt = dal.GetPeopleFromUsernameOrWorkNo(UsernameOrWorkNo);
                if (dt != null && dt.Rows.Count > 0)
                {
                    objModel = DataRowToModel(dt.Rows[0]);
                }
                if (objModel != null)
                    NetTrmpEnvironment.InProcessCache.InsertSlider(CacheKey, objModel, 60);
            }
            return objModel;
        }

        /// <summary>
        /// 取得审核过的除游客以外的用户
        /// </summary>
        /// <returns></returns>
        public static List<string> GetAuditedPeopleNames()
        {
            List<string> rtnList = new List<string>();
            // Filters on Audited "1" and then converts every row to a full model just to read its
            // Username. An empty table returns an empty list.
            DataTable dt = Search(Audited: "1");
            if (dt.Rows.Count > 0)
            {
                rtnList.AddRange(DataTableToArray(dt).Select(m => m.Username));
            }
            return rtnList;
        }

        /// <summary>
        /// Straight pass-through to dal.GetUserNameAndCompanyMsg.
        /// </summary>
        public static DataTable GetUserNameAndCompanyMsg(string searchText, string companyId)
        {
            return dal.GetUserNameAndCompanyMsg(searchText, companyId);
        }

        /// <summary>
        /// 缓存法查询一个组织下的人员数<para />
        /// 缓存60秒
        /// </summary>
        /// <param name="companyId"></param>
        /// <param name="auditState"></param>
        /// <param name="includeSubCompany"></param>
        /// <returns></returns>
        public static int GetCachedCountByCompanyId(string companyId, int auditState = -1, bool includeSubCompany = true)
        {
            // The key encodes all three arguments. Example: companyId "C1", auditState -1 and
            // includeSubCompany true give "UserCount-C1--1-1".
            string cacheKey = string.Format("UserCount-{0}-{1}-{2}", companyId, auditState, (includeSubCompany ? 1 : 0));
            var cachedCount = NetTrmpEnvironment.InProcessCache.Get(cacheKey);
            if (cachedCount == null)
            {
                cachedCount = People.GetCountByCompanyId(companyId, auditState, includeSubCompany);
                // The count is stored with InsertAbsolute and 60 as its duration, so it can lag
                // real changes for that long. Counts of zero are cached too. The unbox below
                // requires the stored value to be an int.
                NetTrmpEnvironment.InProcessCache.InsertAbsolute(cacheKey, cachedCount, 60);
            }
            return (int)cachedCount;
        }

        /// <summary>
        /// Returns Guid.Empty both for an unknown user and for a user with no photo, so callers
        /// cannot tell the two apart.
        /// </summary>
        public static Guid GetUserPhoto(string userID)
        {
            TortaVia.NetTrmp.Common.Model.People people = GetModelByCache(userID);
            if (people == null)
            {
                return Guid.Empty;
            }
            return people.Photo ?? Guid.Empty;
        }

        /// <summary>
        /// Goes through the general Search with only the e-mail filter set and returns the first
        /// row, or null when none match.
        /// </summary>
        public static TortaVia.NetTrmp.Common.Model.People GetPeopleByEmail(string email)
        {
            DataTable dt = Search(IsSearchEmail: true, Email: email);
            if (dt == null || dt.Rows.Count == 0)
            {
                return null;
            }
            return DataRowToModel(dt.Rows[0]);
        }

        /// <summary>
        /// True only when a user with this e-mail exists and Audited is exactly "1".
        /// </summary>
        public static bool CheckUserEmail(string email)
        {
            TortaVia.NetTrmp.Common.Model.People people = GetPeopleByEmail(email);
            return people != null && people.Audited == "1";
        }

        /// <summary>
        /// Phone numbers are stored encoded, so the lookup value is encoded before it is passed to
        /// dal.GetPeopleByPhone.
        /// </summary>
        public static TortaVia.NetTrmp.Common.Model.People GetPeopleByPhone(string phone)
        {
            if (isEncodePersonalInfo)
            {
                phone = UserInfoEncode(phone);
            }
            DataTable dt = dal.GetPeopleByPhone(phone);
            if (dt == null || dt.Rows.Count == 0)
            {
                return null;
            }
            return DataRowToModel(dt.Rows[0]);
        }

        /// <summary>
        /// True only when a user with this phone exists and Audited is exactly "1".
        /// </summary>
        public static bool CheckUserPhone(string phone)
        {
            TortaVia.NetTrmp.Common.Model.People people = GetPeopleByPhone(phone);
            return people != null && people.Audited == "1";
        }

        /// <summary>
        /// Returns "ok" on success or a message. The new password is checked by
        /// PasswordSecurityStrategy before the old one is verified; model is null when the user
        /// does not exist and is still passed to that check.
        /// </summary>
        public static string ModifyPass(string currentUserId, string oldPassword, string newPassword)
        {
            string rtnValue = "";
            TortaVia.NetTrmp.Common.Model.People model = GetModel(currentUserId);
            string errorInfo = string.Empty;
            if (!PasswordSecurityStrategy.IsPasswordValid(model, newPassword, out errorInfo))
            {
                rtnValue = errorInfo;
            }
            else
            {
                // Maps UpdateSelfPassword's codes to messages: 2 is user not found, 3 is wrong old
                // password, 0 is update failed. Only code 1 reaches PasswordModifyRecord.Add,
                // which records the user as both the subject and the one making the change.
                var reVal = UpdateSelfPassword(userId: currentUserId, oldPassword, newPassword);
                if (2 == reVal)
                {
                    rtnValue = "未找到相关用户！";
                }
                else if (3 == reVal)
                {
                    rtnValue = "原密码不正确！";
                }
                else if (reVal == 0)
                {
                    rtnValue = "密码修改失败！";
                }
                else
                {
                    PasswordModifyRecord.Add(currentUserId, currentUserId);
                    rtnValue = "ok";
                }
            }
            return rtnValue;
        }

        /// <summary>
        /// Splits a stored telephone into country prefix and local number. Blank input, no
        /// prefixes, or no matching prefix all return empty strings for both outputs, so an
        /// unmatched number is dropped, not returned as it is.
        /// </summary>
        public static string GetPhoneNumber(string telephone, out string phoneCountryPrefix)
        {
            if (string.IsNullOrWhiteSpace(telephone))
            {
                phoneCountryPrefix = "";
                return "";
            }
            var prefixes = CountryMobilePrefix.GetCountryMobilePrefixesByCache();
            if (prefixes == null || prefixes.Count == 0)
            {
                phoneCountryPrefix = "";
                return "";
            }
            // The first prefix in list order that the number starts with wins. If one prefix
            // starts with another, for example "+1" and "+12", whichever comes first in the list
            // decides the split.
            foreach (var prefix in prefixes)
            {
                if (telephone.StartsWith(prefix.MobilePrefix))
                {
                    phoneCountryPrefix = prefix.MobilePrefix;
                    return telephone.Substring(prefix.MobilePrefix.Length);
                }
            }
            phoneCountryPrefix = "";
            return "";
        }

        /// <summary>
        /// Returns an empty list, never null, when dal returns null or no rows.
        /// </summary>
        public static List<TortaVia.NetTrmp.Common.Model.People> GetPeoplesByCompany(string companyId)
        {
            List<TortaVia.NetTrmp.Common.Model.People> result = new List<TortaVia.NetTrmp.Common.Model.People>();
            DataTable dt = dal.GetPeoplesByCompany(companyId);
            if (dt != null && dt.Rows.Count > 0)
            {
                result.AddRange(DataTableToArray(dt));
            }
            return result;
        }


        /// <summary>
        /// 用户敏感信息加密
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        private static string UserInfoEncode(string info)
        {
            // Used on every write and search path that touches ID card or telephone; it must stay
            // paired with UserInfoDecode so stored values read back as the originals.
            return TortaVia.Utility.EnDeCryption.DeEnCode.Encode(info);
        }

        /// <summary>
        /// 用户敏感信息解密
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static string UserInfoDecode(string info)
        {
            // Public, unlike UserInfoEncode, and used by DataRowToModel, Add and Update to turn
            // stored ID card and telephone values back into their readable form.
            return TortaVia.Utility.EnDeCryption.DeEnCode.Decode(info);
        }
        #endregion
    }
}
