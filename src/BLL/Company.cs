/*
 * Business layer over the ICompany data access object for hierarchical company records. A company
 * ID is a chain of digit segments joined by colons, for example "1:02:3", and each prefix of
 * segments names an ancestor. Parent and child tests, range checks, new-ID generation and level
 * lookups all work on that text instead of querying the tree. Single models are cached under
 * "CompanyModel-{ID}", and Update and Delete clear that entry so later cached reads go back to the
 * data layer. Import writes rows that CompanyImportAnalyzer has already checked.
 */
using TortaVia.NetTrmp.Common.Enums;
using TortaVia.NetTrmp.Common.IDAL;
using TortaVia.NetTrmp.Common.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using TortaVia.Office;
using TortaVia.Utility.StringHelper;
using TortaVia.NetTrmp.Environment;
using TortaVia.Cache;
using TortaVia.Office.Excel;

namespace TortaVia.NetTrmp.Common.BLL
{
    /// <summary>
    /// 机构服务层
    /// </summary>
    public static class Company
    {
        private static readonly ICompany dal = DALFactory.DataAccess.CreatDalInstace<ICompany>();
        /// <summary>
        /// Accepts one or more groups of digits joined by single colons. "1", "1:02" and "10:3:7"
        /// match, while "1:", ":1", "1::2" and "1:a" do not.
        /// </summary>
        private static readonly Regex regCompanyId = new Regex(@"^(?:\d+:)*\d+$", RegexOptions.Compiled | RegexOptions.Singleline);

        #region Methods

        public static bool Exists(string ID)
        {
            return dal.Exists(ID);
        }

        public static bool Add(Model.Company model)
        {
            return dal.Add(model);
        }

        /// <summary>
        /// The cache entry is removed after the data layer call, even when the update fails. This
        /// way GetModelByCache does not keep serving a record that may be out of date.
        /// </summary>
        public static bool Update(Model.Company model)
        {
            bool updated = dal.Update(model);
            DeleteCache(model.ID);
            return updated;
        }

        public static bool Delete(string ID)
        {
            bool deleted = dal.Delete(ID);
            DeleteCache(ID);
            return deleted;
        }

        /// <summary>
        /// Looks a company up by exact ID through Search and takes the first row. Returns null when
        /// Search returns null or nothing matches.
        /// </summary>
        public static Model.Company GetModel(string ID)
        {
            var companies = Search<Model.Company>(ID);
            return companies?.FirstOrDefault();
        }

        public static void DeleteCache(string ID)
        {
            var cachedCompanyKey = $"CompanyModel-{ID}";
            NetTrmpEnvironment.InProcessCache.Remove(cachedCompanyKey);
        }

        /// <summary>
        /// Reads from the in-process cache and falls back to GetModel when the key is absent. Name
        /// lookups such as GetFullName and GetCompanyNameByID go through here.
        /// </summary>
        public static Model.Company GetModelByCache(string ID)
        {
            var cachedCompanyKey = $"CompanyModel-{ID}";
            return NetTrmpEnvironment.InProcessCache.GetOrAddCache(cachedCompanyKey, key => GetModel(ID));
        }

        public static List<T> Search<T>(string ID = null, string Name = null, string Parent = null, string UserID = null, string LinkId = null, string Description = null, int? State = null, int? CompanyType = null, PageInfo pageInfo = null) where T : Model.Company, new()
        {
            return dal.Search<T>(ID, Name, Parent, UserID, LinkId, Description, State, CompanyType, pageInfo);
        }

        /// <summary>
        /// Returns null when the data layer gives no rows. Otherwise it keeps only companies whose
        /// LinkId, split on '|', contains linkId in a case-insensitive comparison. That result can
        /// be an empty list.
        /// </summary>
        public static List<Model.Company> GetCompanyByLinkId(string linkId)
        {
            var dt = dal.GetCompanyByLinkId(linkId);
            if (dt?.Rows.Count > 0)
            {
                var result = Model.Company.DataTableToList<Model.Company>(dt);
                result = result.FindAll(c => (c.LinkId ?? string.Empty).SplitString('|', true, true).Contains(linkId, StringComparer.OrdinalIgnoreCase));
                return result;
            }
            return null;
        }

        public static bool IsCompanyID(string companyId)
        {
            if (string.IsNullOrWhiteSpace(companyId))
                return false;
            return regCompanyId.IsMatch(companyId);
        }

        /// <summary>
        /// Picks an ID that stays within defaultCompanyId whenever defaultCompanyId is valid. For
        /// example, ("1:2", "1") gives "1:2", while ("3:4", "1") and ("1", "1") give "1". If only
        /// one argument is valid, that one is returned, and if neither is valid the result is an
        /// empty string.
        /// </summary>
        public static string GetValidCompanyId(string companyId, string defaultCompanyId)
        {
            var vaildCompanyId = string.Empty;
            if (IsCompanyID(companyId))
            {
                if (IsCompanyID(defaultCompanyId))
                {
                    //当机构ID有效时，返回父机构ID为基础的机构id
                    if (companyId.StartsWith(defaultCompanyId + ":"))
                    {
                        vaildCompanyId = companyId;
                    }
                    else
                    {
                        vaildCompanyId = defaultCompanyId;
                    }
                }
                else
                {
                    vaildCompanyId = companyId;
                }
            }
            else
            {
                if (IsCompanyID(defaultCompanyId))
                {
                    vaildCompanyId = defaultCompanyId;
                }
            }
            return vaildCompanyId;
        }

        /// <summary>
        /// 判断一个机构是否是另一个机构的子机构
        /// </summary>
        /// <param name="parentId">父机构</param>
        /// <param name="childId">子机构ID</param>
        public static bool IsParentId(string parentId, string childId)
        {
            // True only for a direct child. With parent "1", child "1:5" passes, but "1:5:6" fails
            // because a colon is left after the prefix. A blank parent accepts only single-segment
            // top-level IDs such as "7".
            bool result = false;
            //当父机构为空，且机构ID中不存在:，以及当父机构不为空，且机构ID以父机构为开头时，且机构深度满足要求
            if ((string.IsNullOrWhiteSpace(parentId) && childId.IndexOf(":") < 0) || (childId.StartsWith(parentId + ":") && childId.Substring(parentId.Length + 1).IndexOf(':') < 0))
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// 根据机构ID获取机构名称
        /// </summary>
        public static string GetCompanyNameByID(string CompanyID)
        {
            if (string.IsNullOrWhiteSpace(CompanyID))
                return string.Empty;

            Model.Company model = GetModelByCache(CompanyID);
            return model == null ? string.Empty : model.Name;
        }

        /// <summary>
        /// 根据机构ID获取机构名称，包括上级机构
        /// </summary>
        public static string GetCompanyNameWithParent(string CompanyID)
        {
            // 机构ID为空时返回空
            if (string.IsNullOrWhiteSpace(CompanyID))
                return string.Empty;

            Model.Company model = GetModelByCache(CompanyID);
            if (model == null)
            {
                return string.Empty;
            }
            else
            {
                string parentName = GetCompanyNameByID(model.Parent);
                if (string.IsNullOrWhiteSpace(parentName))
                {
                    return model.Name;     //机构无父级机构时返回自身名称
                }
                else
                {
                    return parentName + ":" + model.Name;
                }
            }
        }

        /// <summary>
        /// Calls itself up the Parent chain, using the cache at each step. It gives a path such as
        /// "Head:Branch:Office". If any ancestor cannot be found, that part becomes an empty
        /// string, leaving a leading ":".
        /// </summary>
        public static string GetFullName(string companyId)
        {
            if (string.IsNullOrWhiteSpace(companyId))
                return string.Empty;

            Model.Company model = GetModelByCache(companyId);
            if (model == null)
            {
                return string.Empty;
            }
            else
            {
                if (string.IsNullOrWhiteSpace(model.Parent))
                {
                    return model.Name;     //机构无父级机构时返回自身名称
                }
                else
                {
                    return GetFullName(model.Parent) + ":" + model.Name;
                }
            }
        }

        /// <summary>
        /// 获取父机构ID
        /// 若无父机构则返回空
        /// </summary>
        public static string GetParentCompanyID(string CompanyID)
        {
            // The ID "0" is handled as having no parent, and it is answered without a cache
            // lookup.
            if (CompanyID == "0")
                return string.Empty;

            Model.Company model = GetModelByCache(CompanyID);
            // An empty string is returned both when the company cannot be found and when it has no
            // parent. The parent ID is trimmed.
            return model?.Parent?.Trim() ?? string.Empty;
        }

        public static int GetCompanyNumByRange(string sCompanyID_Range)
        {
            return dal.GetCompanyNumByRange(sCompanyID_Range);
        }

        /// <summary>
        /// Lists the direct children of companyId, filtered by name. sortField is lowercased and
        /// checked against a fixed allowed list, so any value not on it sorts by "UserID" instead.
        /// </summary>
        public static List<Model.Company> GetSubCompanys(string companyId, string searchText, string sortField, SortType sortType)
        {
            List<string> checkList = new List<string>
            {
                "id",
                "name",
                "userid",
                "leader",
                "state"
            };
            sortField = sortField.ToLower();
            if (!checkList.Contains(sortField))
            {
                sortField = "UserID";
            }

            var pageInfo = new PageInfo
            {
                IsPage = false,
                IsSelectTop = false,
                SortField1 = sortField,
                SortType1 = sortType
            };

            // When the main sort is not id, a second ascending Id sort is added so that rows with
            // the same key stay in a fixed order.
            if (sortField != "id")
            {
                pageInfo.SortField2 = "Id";
                pageInfo.SortType2 = SortType.Asc;
            }

            // Puts a % sign on both sides of the search text before it is passed to Search as the
            // Name filter. A null searchText becomes "%%".
            searchText = "%" + searchText + "%";

            return Search<Model.Company>(null, searchText, companyId, null, null, null, null, null, pageInfo);
        }

        /// <summary>
        /// Direct children of companyId with State 1. They are sorted by UserId descending, then by
        /// ID descending, with paging turned off.
        /// </summary>
        public static List<Model.Company> GetActiveSubCompanys(string companyId)
        {
            var pageInfo = new PageInfo
            {
                IsPage = false,
                SortField1 = "UserId",
                SortType1 = SortType.Desc,
                SortField2 = "ID",
                SortType2 = SortType.Desc
            };

            return Search<Model.Company>(null, null, companyId, null, null, null, 1, null, pageInfo);
        }

        public static Model.Company GetModel(string companyName, string parentId)
        {
            Model.Company company = null;
            // A search runs only when a name is given and parentId is either blank or a valid
            // company ID. Otherwise null is returned without querying.
            if (!string.IsNullOrEmpty(companyName) && (string.IsNullOrWhiteSpace(parentId) || Company.IsCompanyID(parentId)))
            {
                List<Model.Company> companies = Company.Search<Model.Company>(null, companyName, parentId);
                if (companies != null && companies.Count > 0)
                {
                    company = companies[0];
                }
            }
            return company;
        }

        /// <summary>
        /// Generates the next free child ID. With children "1:01" and "1:02", the numeric tails
        /// give a maximum of 2, so the result is "1:03". A parent with no children gets the suffix
        /// ":0".
        /// </summary>
        public static string GetNewId(string parentId)
        {
            string newId = parentId;

            List<Model.Company> companies = Company.Search<Model.Company>(null, null, parentId);
            if (companies != null && companies.Count > 0)
            {
                List<int> idPos = companies.Select(c => int.Parse(c.ID.Replace(parentId + ":", string.Empty))).ToList();
                var max = idPos.Max();
                newId = newId + ":" + (max + 1).ToString("00");
            }
            else
            {
                newId += ":0";
            }

            return newId;
        }

        public static Tuple<string, string, int >[] GetSubCompany(string parent)
        {
            return dal.GetSubCompany(parent);
        }

        //获取所有子机构信息
        public static List<Model.Company> GetSubCompanies(string companyId, bool isDeepSearch)
        {
            List<Model.Company> subCompanies = new List<Model.Company>();
            DataTable dt = dal.GetSubCompanies(companyId, isDeepSearch);
            if (dt != null && dt.Rows.Count > 0)
            {
                subCompanies.AddRange(Model.Company.DataTableToList<Model.Company>(dt));
            }
            return subCompanies;
        }

        /// <summary>
        /// Writes only the rows whose State is true and returns the rows that were written
        /// successfully. A null or empty input gives an empty list.
        /// </summary>
        public static List<CachedImportCompany> Import(List<CachedImportCompany> cachedCompanys)
        {
            var result = new List<CachedImportCompany>();
            if (cachedCompanys != null && cachedCompanys.Count > 0)
            {
                // 1.排序
                var cachedList = cachedCompanys.Where(cachedCompany => cachedCompany.State).OrderBy(cachedCompany => cachedCompany.ID);
                foreach (var cachedCompany in cachedList)
                {
                    var model = GetModel(cachedCompany.ID);
                    if (model != null)
                    {
                        // An existing company gets only its Name and UserID updated. Its Parent
                        // and State are left unchanged.
                        model.Name = cachedCompany.Name;
                        model.UserID = cachedCompany.UserID;
                        if (Update(model))
                        {
                            result.Add(cachedCompany);
                        }
                    }
                    else
                    {
                        model = new Model.Company();
                        model.ID = cachedCompany.ID;
                        // A new company is created active, with State 1. A blank Parent is stored
                        // as null, which marks a top-level company.
                        model.Parent = string.IsNullOrWhiteSpace(cachedCompany.Parent) ? null : cachedCompany.Parent;
                        model.Name = cachedCompany.Name;
                        model.UserID = cachedCompany.UserID;
                        model.State = 1;
                        if (Add(model))
                        {
                            result.Add(cachedCompany);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Counts matching leading characters, not segments. "1:02:3" against "1:04" gives 3, and a
        /// blank argument gives 0.
        /// </summary>
        public static int CompanyPre(string companyId1, string companyId2)
        {
            if (string.IsNullOrWhiteSpace(companyId1) || string.IsNullOrWhiteSpace(companyId2))
                return 0;

            int i = 0;
            for (; i < companyId1.Length && i < companyId2.Length; i++)
            {
                if (companyId1[i] != companyId2[i])
                {
                    break;
                }
            }
            return i;
        }

        public static bool UpdateCompanyRelateData(string newCompanyId, string oldCompanyId)
        {
            return dal.UpdateCompanyRelateData(newCompanyId, oldCompanyId);
        }

        /// <summary>
        /// 根据机构名称得到机构model
        /// </summary>
        public static List<Model.Company> GetCompanyByName(string companyName)
        {
            return Company.Search<Model.Company>(null, companyName);
        }

        /// <summary>
        /// 通过机构名称查询机构list
        /// </summary>
        public static List<Model.Company> GetCompanyByName(string companyName, string companyRange, int nState)
        {
            List<Model.Company> company = GetCompanyByName(companyName);
            switch (nState)
            {
                case 1:
                    company = company.FindAll(c => c.State == 1);
                    break;
                case 0:
                    company = company.FindAll(c => c.State == 0);
                    break;
            }

            return company.FindAll(a => a.ID == companyRange || a.ID.IndexOf(companyRange + ":") == 0);

        }

        /// <summary>
        /// 获取有效的待导入机构ID
        /// </summary>
        public static string GetValidCompanyId(string companyIdToImport, string managerRange, out string processingError)
        {
            string validCompanyId = "";
            processingError = "";

            if (Company.IsCompanyID(companyIdToImport))
            {
                if (companyIdToImport == managerRange || companyIdToImport.StartsWith(managerRange + ":"))
                {
                    if (Company.Exists(companyIdToImport))
                    {
                        validCompanyId = companyIdToImport;
                    }
                    else
                    {
                        processingError = "目标机构不存在；";
                    }
                }
                else
                {
                    processingError = "目标机构不在您管辖范围内；";
                }
            }
            else
            {
                processingError = "机构编码格式有误；";
            }
            return validCompanyId;
        }

        /// <summary>
        /// True for a descendant at any depth, but not for the company itself. Both IDs must pass
        /// IsCompanyID.
        /// </summary>
        public static bool IsChild(string child, string parent)
        {
            if (!Company.IsCompanyID(child) || !Company.IsCompanyID(parent))
                return false;
            return child.StartsWith(parent + ":");
        }

        /// <summary>
        /// Compares whole colon-separated segments. A range "1:2" manages "1:2" and "1:2:3" but not
        /// "1:20" or "1:3". A range with more segments than the company always returns false.
        /// </summary>
        public static bool ManagementAuthority(string peopleRange, string company)
        {
            string[] peopleStr = peopleRange.Split(':');
            string[] companyStr = company.Split(':');
            if (peopleStr.Length > companyStr.Length)
            {
                return false;
            }
            else
            {
                int flg = 0;
                for (int i = 0; peopleStr.Length > i; i++)
                {
                    if (peopleStr[i] != companyStr[i])
                    {
                        flg = 1;
                    }
                }
                if (flg == 0)
                {
                    //有管理权限
                    return true;
                }
                else
                {
                    //无管理权限
                    return false;
                }
            }
        }

        /// <summary>
        /// Takes the first levels segments of companyId (3 by default) and returns that ancestor's
        /// name, or null. For example, "1:2:3:4" with the default gives the name of "1:2:3". A
        /// shorter ID is used whole. levels of 0 or less never reaches the break, so the whole ID
        /// is used.
        /// </summary>
        public static string GetCompanyLevelDetails(string companyId, int? levels = null)
        {
            var depth = levels == null ? 3 : levels.Value;
            if (!string.IsNullOrWhiteSpace(companyId))
            {
                var companyIds = companyId.Split(':');
                depth--;
                var idString = "";
                for (int i = 0; i < companyIds.Length; i++)
                {
                    idString += ":" + companyIds[i];
                    if (i == depth) break;
                }
                idString = string.IsNullOrWhiteSpace(idString) ? "" : idString.Substring(1);
                var companyModel = Company.GetModel(idString);
                return companyModel == null ? null : companyModel.Name;
            }
            return null;
        }
        #endregion
    }
}
