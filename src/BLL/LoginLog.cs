/*
 * Business layer for login-log records. Static methods pass existence checks, inserts, updates,
 * deletes and filtered searches to a data-access object, and turn the returned DataTable rows into
 * LoginLog models. Reads of a single record call Search with only the id set and map the first
 * row. The cached read keeps that model in the shared in-process cache. GetLastLoginTime asks for
 * the newest logins sorted by LoginTime descending to pick the latest or the previous login, and
 * the statistics methods check the company id before asking the data layer.
 */
namespace TortaVia.NetTrmp.Common.BLL
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Data;
	using TortaVia.Utility.HelperClass;
	using TortaVia.NetTrmp.Common.Model;
	using TortaVia.NetTrmp.Common.Enums;
	using TortaVia.Cache;


	///<summary>
	///不要修改这些注释。
	///</summary>
	public static class LoginLog
	{
		/// <summary>
		/// Created once, when the class is first used, and shared by every method below.
		/// </summary>
		private static readonly NetTrmp.Common.IDAL.ILoginLog dal = NetTrmp.Common.DALFactory.DataAccess.CreatDalInstace<NetTrmp.Common.IDAL.ILoginLog>();
		///功能 是否存在该记录
		///判断是否存在改记录存在:true;不存在false;
		public static bool Exists(System.Guid Auto_ID)
		{
			return dal.Exists(Auto_ID);
		}


		///功能 增加一条数据
		///增加一条数据：成功:'true';否则:'false';
		public static bool Add(TortaVia.NetTrmp.Common.Model.LoginLog model)
		{
			return dal.Add(model);
		}


		///功能 更新一条数据
		///更新一条数据：成功:'true';否则:'false';
		public static bool Update(TortaVia.NetTrmp.Common.Model.LoginLog model)
		{
			return dal.Update(model);
		}


		///功能 删除一条数据
		///删除成功:'true';否则:'false';
		public static bool Delete(Guid Auto_ID)
		{
			 return dal.Delete(Auto_ID);
		}


		public static TortaVia.NetTrmp.Common.Model.LoginLog GetModel(System.Guid Auto_ID)
		{
			DataTable tb = Search(Auto_ID);
			// No matching row gives null rather than an exception.
			if (tb.Rows.Count > 0)
				return DataRowToModel(tb.Rows[0]);
			return null;
		}


		///<summary>转换到数组</summary>
		public static TortaVia.NetTrmp.Common.Model.LoginLog[] DataTableToArray(DataTable dt)
		{
			// The array is sized to the row count, so an empty table gives an empty array.
			TortaVia.NetTrmp.Common.Model.LoginLog[] result = new TortaVia.NetTrmp.Common.Model.LoginLog[dt.Rows.Count];


			for (int i = 0; i < result.Length; i++)
				result[i] = DataRowToModel(dt.Rows[i]);

			return result;
		}


		#region  GetModel
		///<summary>
		///得到一个对象实体
		///</summary>
		public static TortaVia.NetTrmp.Common.Model.LoginLog DataRowToModel(DataRow Rows)
		{
			TortaVia.NetTrmp.Common.Model.LoginLog objModel = new TortaVia.NetTrmp.Common.Model.LoginLog();
			// Auto_ID, Username, SystemCode, LoginTime and User_IP are cast directly, so a DBNull
			// in any of them throws; only LogoutTime may be DBNull, and then the model keeps its
			// default.
			objModel.Auto_ID = (Guid)Rows["Auto_ID"];
			objModel.Username = (string)Rows["Username"];
			objModel.SystemCode = (int)Rows["SystemCode"];
			objModel.LoginTime = (string)Rows["LoginTime"];
			objModel.User_IP = (string)Rows["User_IP"];
			if (Rows["LogoutTime"] != DBNull.Value) objModel.LogoutTime = (string)Rows["LogoutTime"];
			return objModel;
		}
		#endregion

		#region 缓存方法
		public static TortaVia.NetTrmp.Common.Model.LoginLog GetModelByCache(Guid Auto_ID)
		{
			// The Guid's string form is part of the key, so each record gets its own cache entry.
			string CacheKey = "LoginLogModel-" + Auto_ID;
			TortaVia.NetTrmp.Common.Model.LoginLog objModel = NetTrmp.Environment.NetTrmpEnvironment.InProcessCache.Get(CacheKey) as TortaVia.NetTrmp.Common.Model.LoginLog;
			if (objModel == null)
			{
				objModel = GetModel(Auto_ID);


				// A missing record is not cached, so a later call for the same id queries the
				// database again.
				if (objModel != null)
				{
					NetTrmp.Environment.NetTrmpEnvironment.InProcessCache.Insert(CacheKey, objModel);
				}
			}
			return objModel;
		}
		#endregion

		#region 带有权限考虑的List
		///带权限考虑查询过程，具体规范查询算法。如有必要可以自己添加新方法
		public static DataTable Search(
			  Guid? Auto_ID = null,
			  string Username = null,
			  int? SystemCode = null,
			  string LoginTime = null,
			  string User_IP = null,
			  bool IsSearchLogoutTime = false, string LogoutTime = null,


			  PageInfo pageInfo = null)
		{
			// Every argument goes by name, unchanged, to the data layer, which decides how null
			// filters and IsSearchLogoutTime are applied.
			return dal.Search(
			Auto_ID: Auto_ID,
			Username: Username,
			SystemCode: SystemCode,
			LoginTime: LoginTime,
			User_IP: User_IP,
			IsSearchLogoutTime: IsSearchLogoutTime, LogoutTime: LogoutTime,


			pageInfo: pageInfo);
		}
		#endregion

		public static int GetLoginTime(string UserName)
		{
			return dal.GetLoginTime(UserName);
		}

		/// <param name="ExcludeLastest"> 去掉最后一次。因为通常是当前登录的情况，需要查询出上一次登录的情况，那么需要排除最近的一次</param>
		public static DateTime? GetLastLoginTime(string Username, bool ExcludeLastest = true)
		{
			// With ExcludeLastest true the query asks for the two newest logins and reads the
			// second, the one before the current session; with false it asks for one row and reads
			// it.
			int latestCount = ExcludeLastest ? 2 : 1;

			var dt = Search(Username: Username, pageInfo: new PageInfo()
			{
				IsPage = false,
				IsSelectTop = true,
				PageSize = latestCount,
				SortField1 = "LoginTime",
				SortType1 = SortType.DESC,
			});

			// Fewer rows than requested gives null; for example, a user with a single login
			// returns null while the latest login is excluded.
			if (dt.Rows.Count < latestCount) return null;

			// LoginTime comes back as text and is parsed to a DateTime; a value that cannot be
			// parsed throws FormatException.
			return DateTime.Parse(dt.Rows[latestCount - 1]["LoginTime"].ToString());

		}

		/// <param name="year">指定年</param>
		/// <returns>返回用户Username.年，月，登陆次数</returns>
		public static Tuple<string, string, int, int>[] GetLoginInfo(int year, string CompanyID)
		{
			// An id that fails Company.IsCompanyID gives an empty array rather than an error.
			if (!Company.IsCompanyID(CompanyID)) return new Tuple<string, string, int, int>[] { };

			return dal.GetLoginInfo(year, CompanyID);
		}


		/// <returns>用户、机构、数量</returns>
		public static List<Tuple<string, string, int>> GetPeopleLoginInfo(DateTime timestart, DateTime timeend, string rootcompay)
		{
			// Unlike GetLoginInfo, an invalid root company id throws ArgumentException here.
			if (!Company.IsCompanyID(rootcompay)) throw new ArgumentException();

			return dal.GetPeopleLoginInfo(timestart, timeend, rootcompay);
		}
	}
}
