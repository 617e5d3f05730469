/*
 * Business-layer access to per-user range records, each holding a username, company ID, apply
 * range and flag, through an IPeopleRange data object. Single-record reads go through Search and
 * then DataRowToModel. GetRange and GetApplyRange work out a user's effective company ID and keep
 * it in the in-process cache under keys built from this class's full name and the username. Add,
 * Update, Delete and TransferRange each call DeleteCache for the affected usernames before calling
 * the data layer, so the next range lookup is recomputed. Update and Delete also remove the per-ID
 * model entry that GetModelByCache fills.
 */
using TortaVia.NetTrmp.Common.DALFactory;
using TortaVia.NetTrmp.Common.Enums;
using TortaVia.NetTrmp.Common.IDAL.Permission;
using TortaVia.NetTrmp.Common.Model;
using TortaVia.NetTrmp.Common.Model.Permission;
using TortaVia.NetTrmp.Environment;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace TortaVia.NetTrmp.Common.BLL.Permission
{
    public static class PeopleRange
    {
        /// <summary>
        /// Dal对象（数据访问底层实例）
        /// </summary>
        private static readonly IPeopleRange dal = DataAccess.CreatDalInstace<IPeopleRange>();
        /// <summary>
        /// 是否存在该记录 
        /// </summary>
        public static bool Exists(int ID)
        {
            return dal.Exists(ID);
        }
        /// <summary>
        /// 增加一条数据 
        /// </summary>
        public static int Add(TortaVia.NetTrmp.Common.Model.Permission.PeopleRange model)
        {
            // The user's cached range values are dropped before the insert, so GetRange and
            // GetApplyRange recompute them with the new record.
            DeleteCache(model.Username);
            return dal.Add(model);
        }

        /// <summary>
        /// 更新一条数据 
        /// </summary>
        public static bool Update(TortaVia.NetTrmp.Common.Model.Permission.PeopleRange model)
        {
            DeleteCache(model.Username);
            // GetModel still reads the stored row here because dal.Update has not run yet, so this
            // clears the previous owner's entries. If a record moves from user A to user B, both
            // A's and B's cached ranges are dropped. A missing ID yields null, which DeleteCache
            // ignores.
            DeleteCache(GetModel(model.ID)?.Username);
            NetTrmpEnvironment.InProcessCache.Remove("PeopleRangeModel-" + model.ID);
            return dal.Update(model);
        }

        /// <summary>
        /// 删除一条数据 
        /// </summary>
        public static bool Delete(int ID)
        {
            // The username must be read before dal.Delete removes the row, or there would be no
            // name to clear.
            DeleteCache(GetModel(ID)?.Username);
            NetTrmpEnvironment.InProcessCache.Remove("PeopleRangeModel-" + ID);
            return dal.Delete(ID);
        }

        /// <summary>
        /// 得到一个对象实体 
        /// </summary>
        public static TortaVia.NetTrmp.Common.Model.Permission.PeopleRange GetModel(int ID)
        {
            // ID binds to Search's first parameter; only the first row is used, and null is
            // returned when nothing matches.
            DataTable dt = Search(ID);
            if (dt.Rows.Count > 0)
            {
                return DataRowToModel(dt.Rows[0]);
            }
            return null;
        }

        public static TortaVia.NetTrmp.Common.Model.Permission.PeopleRange GetModel(string userId)
        {
            // Looks the record up by username rather than by ID; if several rows match, only the
            // first is turned into a model.
            DataTable dt = Search(Username: userId);
            if (dt.Rows.Count > 0)
            {
                return DataRowToModel(dt.Rows[0]);
            }
            return null;
        }

        /// <summary>
        /// DataTable转为Model列表
        /// </summary>
        public static TortaVia.NetTrmp.Common.Model.Permission.PeopleRange[] DataTableToArray(DataTable dt)
        {
            // The array length follows the row count, so an empty table gives an empty array.
            TortaVia.NetTrmp.Common.Model.Permission.PeopleRange[] Arr = new TortaVia.NetTrmp.Common.Model.Permission.PeopleRange[dt.Rows.Count];
            for (int i = 0; i < Arr.Length; i++)
            {
                Arr[i] = DataRowToModel(dt.Rows[i]);
            }
            return Arr;
        }

        /// <summary>
        /// DataRow转为Model
        /// </summary>
        public static TortaVia.NetTrmp.Common.Model.Permission.PeopleRange DataRowToModel(DataRow Rows)
        {
            TortaVia.NetTrmp.Common.Model.Permission.PeopleRange model = new TortaVia.NetTrmp.Common.Model.Permission.PeopleRange();
            // Field<int> throws on a DBNull ID, string columns come back as null, and Flag is read
            // as int? so a DBNull flag becomes null.
            model.ID = Rows.Field<int>("ID");


            model.Username = Rows.Field<string>("Username");


            model.CompanyID = Rows.Field<string>("CompanyID");


            model.ApplyRange = Rows.Field<string>("ApplyRange");


            model.Flag = Rows.Field<int?>("Flag");

            return model;
        }

        public static TortaVia.NetTrmp.Common.Model.Permission.PeopleRange GetModelByCache(int ID)
        {
            // Same key that Update and Delete remove. Only non-null models are stored, so an
            // unknown ID goes back to the database on every call.
            string CacheKey = "PeopleRangeModel-" + ID;
            TortaVia.NetTrmp.Common.Model.Permission.PeopleRange peoplerange = NetTrmpEnvironment.InProcessCache.Get(CacheKey) as TortaVia.NetTrmp.Common.Model.Permission.PeopleRange;
            if (peoplerange == null)
            {
                peoplerange = GetModel(ID);
                if (peoplerange != null)
                    NetTrmpEnvironment.InProcessCache.Insert(CacheKey, peoplerange);
            }
            return peoplerange;
        }

        /// <summary>
        /// 查询(分页)
        /// </summary>
        public static DataTable Search(int? ID = null,
            string Username = null,
            string CompanyID = null,
            string applyRange = null,
            bool IsSearchFlag = false, int? Flag = null,
            PageInfo pageInfo = null)
        {
            //调用dal的查询方法
            return dal.Search(ID, Username, CompanyID, applyRange, IsSearchFlag, Flag, pageInfo);
        }


        public static void DeleteCache(string username)
        {
            // Null or blank usernames have no cache entries, so nothing is removed.
            if (string.IsNullOrWhiteSpace(username))
                return;
            // These two key formats must stay identical to the ones built in GetRange and
            // GetApplyRange, or clearing would miss them.
            string rangeKey = typeof(PeopleRange).FullName + "-peoplerange-" + username;
            string applyRangeKey = typeof(PeopleRange).FullName + "-applyrange-" + username;
            NetTrmpEnvironment.InProcessCache.Remove(applyRangeKey);
            NetTrmpEnvironment.InProcessCache.Remove(rangeKey);
          

        }


        public static string GetRange(string username)
        {
            if (string.IsNullOrWhiteSpace(username))
                return string.Empty;
            string cacheKey = typeof(PeopleRange).FullName + "-peoplerange-" + username;

            return NetTrmpEnvironment.InProcessCache.GetOrAddCache(cacheKey, key =>
            {
                // A record only counts when Flag is exactly 1 and its CompanyID passes
                // Company.IsCompanyID. For example, Flag 1 with a valid CompanyID returns that
                // CompanyID. Flag 0 or null, or no record at all, falls back to
                // People.GetCompanyIDByUsername.
                var p = GetModel(username);
                if (p != null && p.Flag == 1)
                {
                    string statuscompanyId = p.CompanyID;
                    if (Company.IsCompanyID(statuscompanyId))
                        return statuscompanyId;

                }
                return People.GetCompanyIDByUsername(username);


            });
        }
        /// <summary>
        /// 获取应用范围 
        /// </summary>
        /// <param name="username"></param>
        /// <returns></returns>
        public static string GetApplyRange(string username)
        {
            if (string.IsNullOrWhiteSpace(username))
                return string.Empty;
            string cacheKey = typeof(PeopleRange).FullName + "-applyrange-" + username;

            return NetTrmpEnvironment.InProcessCache.GetOrAddCache(cacheKey, key =>
            {
                // Same as GetRange, but ApplyRange is tried first and CompanyID second. Example:
                // Flag 1, ApplyRange not a valid company ID and CompanyID valid, so CompanyID is
                // returned. If neither is valid, the People fallback is used.
                var p = GetModel(username);
                if (p != null && p.Flag == 1)
                {
                    string statuscompanyId = p.ApplyRange;
                    if (!Company.IsCompanyID(statuscompanyId))
                        statuscompanyId = p.CompanyID;

                    if (Company.IsCompanyID(statuscompanyId))
                        return statuscompanyId;

                }
                return People.GetCompanyIDByUsername(username);
            });
        }



        public static DataTable GetManagerRange(string companyId, string peopleRange, string applyRange,
            string userText,int assignTag, string currentUserRange, string sortField, SortType sortType, PageInfo pageInfo)
        {
            // The requested company is passed through Company.GetValidCompanyId together with the
            // caller's own range before querying. sortField must not be null, because ToLower is
            // called on it.
            companyId = Company.GetValidCompanyId(companyId, currentUserRange);
            sortField = sortField.ToLower();
            var sortfields = new List<string>() { "username", "name", "companyname", "flag" };
            // Only the four listed column names are accepted; anything else sorts by CompanyName.
            if (!sortfields.Contains(sortField))
            {
                sortField = "CompanyName";
            }

            pageInfo.SortField1 = sortField;
            pageInfo.SortType1 = sortType;
            // If the primary sort is not username, Username ascending becomes the second sort key
            // so rows with equal primary values keep a stable order. pageInfo is modified in place
            // and must not be null.
            if (sortField != "username")
            {
                pageInfo.SortField2 = "Username";
                pageInfo.SortType2 = SortType.asc;
            }
           
          
            return dal.GetManagerRange(companyId, peopleRange, applyRange, userText, assignTag, pageInfo);
        }

        public static int TransferRange(string sourceUser, string targetUser)
        {
            // Both users' cached range values are cleared before the data layer moves the range
            // from source to target.
            DeleteCache(targetUser);
            DeleteCache(sourceUser);
            return dal.TransferRange(sourceUser, targetUser);
        }
    }
}
