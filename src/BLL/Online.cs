/*
 * Tracks online users. Static methods pass add, update, delete and searches of online rows to a
 * data-access object and map rows into Online models, including the extended OnLineEx with company
 * and real name. An instance is a TimeEventBase built with true, true and a span of 2 hours 45
 * minutes, and its Timer override calls DoEraseOnline so the data layer clears the rows it treats
 * as timed out. UpdateLastTime records activity, using the current time when none is given.
 */
namespace TortaVia.NetTrmp.Common.BLL
{
	using TortaVia.Utility.HelperClass;
	using TortaVia.Cache;
	using System;
	using System.Data;


	///<summary>
	///不要修改这些注释。
	///</summary>
	public class Online : TimeEventBase
	{
		private static readonly NetTrmp.Common.IDAL.IOnline dal = NetTrmp.Common.DALFactory.DataAccess.CreatDalInstace<NetTrmp.Common.IDAL.IOnline>();
		///功能 是否存在该记录
		///判断是否存在改记录存在:true;不存在false;
		public static bool Exists(string ID, string Username, int SystemCode, string LoginTime)
		{
			return dal.Exists(ID, Username, SystemCode, LoginTime);
		}


		///功能 增加一条数据
		///增加一条数据：成功:'true';否则:'false';
		public static bool Add(TortaVia.NetTrmp.Common.Model.Online model)
		{
			return dal.Add(model);
		}


		///功能 更新一条数据
		///更新一条数据：成功:'true';否则:'false';
		public static bool Update(TortaVia.NetTrmp.Common.Model.Online model)
		{
			return dal.Update(model);
		}


		///功能 删除一条数据
		///删除成功:'true';否则:'false';
		public static bool Delete(String ID, string Username = null, int? SystemCode = null)
		{
			 return dal.Delete(ID, Username, SystemCode);
		}


		/// <summary>
		/// Returns the first row for that user and system code, or null when there is none.
		/// </summary>
		public static Model.Online GetModel(string Username, int SystemCode)
		{
			DataTable tb = Search(Username: Username, SystemCode: SystemCode);
			if (tb.Rows.Count > 0)
				return DataRowToModel<Model.Online>(tb.Rows[0]);
			return null;
		}

		/// <summary>
		/// 通过session，获取实体
		/// </summary>
		public static Model.Online GetModel(string sessionId)
		{
			// The session id is matched by passing IsSearchID true along with ID.
			DataTable tb = Search(IsSearchID: true, ID: sessionId);
			if (tb.Rows.Count > 0)
				return DataRowToModel<Model.Online>(tb.Rows[0]);
			return null;
		}


		///<summary>转换到数组</summary>
		public static T[] DataTableToArray<T>(DataTable dt)
			where T : Model.Online, new()
		{
			T[] result = new T[dt.Rows.Count];


			for (int i = 0; i < result.Length; i++)
				result[i] = DataRowToModel<T>(dt.Rows[i]);

			return result;
		}

		/// <summary>
		/// The generic T lets OnLineEx reuse this mapping. ID and Actions may be DBNull, while
		/// Username, SystemCode, LoginTime, User_IP and LastTime are cast directly; ActionCategory
		/// falls back to 0 when the value is DBNull or not an int.
		/// </summary>
		public static T DataRowToModel<T>(DataRow Rows)
			where T : Model.Online, new()
		{
			T objModel = new T();
			if (Rows["ID"] != DBNull.Value) objModel.ID = (string)Rows["ID"];
			objModel.Username = (string)Rows["Username"];
			objModel.SystemCode = (int)Rows["SystemCode"];
			objModel.LoginTime = (string)Rows["LoginTime"];
			objModel.User_IP = (string)Rows["User_IP"];
			if (Rows["Actions"] != DBNull.Value) objModel.Actions = (string)Rows["Actions"];
			objModel.LastTime = (DateTime)Rows["LastTime"];
			objModel.ActionCategory = Rows["ActionCategory"] as int? ?? 0;
			return objModel;
		}
		#region 缓存方法
		public static Model.Online GetModelByCache(string ID, string Username, int SystemCode, string LoginTime)
		{
			// The four values are joined with no separators to form the key.
			string CacheKey = "OnlineModel-" + ID + Username + SystemCode + LoginTime;
			Model.Online objModel = NetTrmp.Environment.NetTrmpEnvironment.InProcessCache.Get(CacheKey) as Model.Online;
			if (objModel == null)
			{
				// All four values are passed as filters, with ID enabled through IsSearchID true.
				DataTable tb = Search(IsSearchID: true, ID: ID, Username: Username, SystemCode: SystemCode, LoginTime: LoginTime);
				objModel = tb.Rows.Count > 0 ? DataRowToModel<Model.Online>(tb.Rows[0]) : null;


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
			  Boolean IsSearchID = false, string ID = null,
			  string Username = null,
			  int? SystemCode = null,
			  string LoginTime = null,
			  string User_IP = null,
			  Boolean IsSearchActions = false, string Actions = null,
			  DateTime? LastTime = null,


			  NetTrmp.Common.Model.PageInfo pageInfo = null)
		{
			return dal.Search(
			IsSearchID: IsSearchID, ID: ID,
			Username: Username,
			SystemCode: SystemCode,
			LoginTime: LoginTime,
			User_IP: User_IP,
			IsSearchActions: IsSearchActions, Actions: Actions,
			LastTime: LastTime,


			pageInfo: pageInfo);
		}
		#endregion
		public static bool UpdateLastTime(string Username, int SystemCode, DateTime? time = null)
		{
			// A null time means DateTime.Now, which is local time.
			if (time == null) { time = DateTime.Now; }
			return dal.UpdateLastTime(Username, SystemCode, time.Value);
		}


		public static OnLineEx[] Search(string companyId, string userText, DateTime minLoginTime, DateTime maxLoginTime, DateTime minLastOperateTime, DateTime maxLastOperateTime, string ipRange, NetTrmp.Common.Model.PageInfo pageInfo, params TortaVia.NetTrmp.Common.Enums.SystemCode[] codelist)
		{
			DataTable dt = dal.Search(companyId, userText, minLoginTime, maxLoginTime, minLastOperateTime, maxLastOperateTime, ipRange, pageInfo, codelist);
			// Rows are mapped by position, so result[i] matches dt.Rows[i] in the loop below.
			OnLineEx[] result = DataTableToArray<OnLineEx>(dt);
			for (int i = 0; i < result.Length; i++)
			{
				// The table must also hold Company and Realname columns; Field<string> gives null
				// for DBNull.
				result[i].Company = dt.Rows[i].Field<string>("Company");
				result[i].Realname = dt.Rows[i].Field<string>("Realname");
			}

			return result;
		}

		public static int DoEraseOnline()
		{
			return dal.DoEraseOnline();
		}
		public class OnLineEx : TortaVia.NetTrmp.Common.Model.Online
		{
			/// <summary>
			/// The name is looked up through Company.GetCompanyNameByID on every read and is not
			/// stored.
			/// </summary>
			public string CompanyName { get { return TortaVia.NetTrmp.Common.BLL.Company.GetCompanyNameByID(Company); } }
			public string Company;
			public string Realname;
			/// <summary>
			/// The stored int is cast to the SystemCode enum; a number with no enum member prints
			/// as digits.
			/// </summary>
			public string SystemCodeString { get { return ((NetTrmp.Common.Enums.SystemCode)this.SystemCode).ToString(); } }
		}


		public static int GetOnlineNumber(params TortaVia.NetTrmp.Common.Enums.SystemCode[] systemCodeList)
		{
			// Every other filter is null or DateTime.MinValue, and the count is the array length,
			// so all matching rows are loaded and mapped to count them.
			return Search(null, null, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, null, null, systemCodeList).Length;
		}

		/// <summary>
		/// Passes true, true and 2:45:00 to TimeEventBase, which drives calls to Timer.
		/// </summary>
		public Online() : base(true, true, new TimeSpan(2, 45, 0))
		{

		}
		/// <summary>
		/// 清除超时的在线人员：
		/// </summary>
		public override void Timer()
		{
			DoEraseOnline();
		}

	}
}
