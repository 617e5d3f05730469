/*
 * Business-logic wrapper for saved search records. Every call goes to one data-access instance,
 * created when the class first loads. GetModel is the first result of a typed Search call.
 * GetModelByCache puts that lookup in front of the in-process cache, keyed on the record ID alone.
 * The list methods pass their filters and paging straight to the data layer.
 */
using TortaVia.NetTrmp.Common.Enums;
using TortaVia.NetTrmp.Common.Model;
using System;
using System.Data;
using RecordModel = TortaVia.NetTrmp.Common.Model.GlobalSearch.Record;
using TortaVia.NetTrmp.Common.IDAL.GlobalSearch;
using TortaVia.NetTrmp.Environment;
using TortaVia.Cache;
using TortaVia.NetTrmp.Common.DALFactory;

namespace TortaVia.NetTrmp.Common.BLL.GlobalSearch
{
	/// <summary>
	/// 搜索记录业务逻辑类
	/// </summary>
	public static class Record
	{

		//产生数据接口类实例DAL<IRecord>
		private static readonly IRecord dal = DataAccess.CreatDalInstace<IRecord>();

		#region  BasicMethod

		/// <summary>
		/// 判断某记录是否存在
		/// </summary>
		/// <param name="RecordID">ID（主键）</param>
		/// <param name="UserName">员工用户名</param>
		/// <param name="SearchText">搜索内容</param>
		/// <param name="CreatTime">添加时间</param>
		public static bool Exists(Guid RecordID, string UserName = null, string SearchText = null, DateTime? CreatTime = null)
		{
			return dal.Exists(RecordID, UserName, SearchText, CreatTime);
		}

		/// <summary>
		/// 增加一条记录
		/// </summary>
		/// <param name="model">数据模型</param>
		public static bool Add(RecordModel model)
		{
			return dal.Add(model);
		}

		/// <summary>
		/// 更新一条记录
		/// </summary>
		/// <param name="model">数据模型</param>
		public static bool Update(RecordModel model)
		{
			return dal.Update(model);
		}

		/// <summary>
		/// 删除一条记录
		/// </summary>
		/// <param name="RecordID">ID（主键）</param>
		/// <param name="UserName">员工用户名</param>
		/// <param name="SearchText">搜索内容</param>
		/// <param name="CreatTime">添加时间</param>
		public static bool Delete(Guid RecordID, string UserName = null, string SearchText = null, DateTime? CreatTime = null)
		{
			return dal.Delete(RecordID, UserName, SearchText, CreatTime);
		}

		/// <summary>
		/// 得到数据模型
		/// </summary>
		/// <param name="RecordID">ID（主键）</param>
		/// <param name="UserName">员工用户名</param>
		/// <param name="SearchText">搜索内容</param>
		/// <param name="CreatTime">添加时间</param>
		public static RecordModel GetModel(Guid RecordID, string UserName = null, string SearchText = null, DateTime? CreatTime = null)
		{
			// Only RecordID, UserName, SearchText and CreatTime are passed on. RelaName, CompnayID
			// and DelSign stay null, so they do not narrow the lookup. The SearchText filter is
			// switched on only when the text is not blank. For example, SearchText "  " is ignored
			// and the match falls back to the other arguments.
			var list = Search<RecordModel>(RecordID, UserName: UserName, IsSearchSearchText: !string.IsNullOrWhiteSpace(SearchText), SearchText: SearchText, CreatTime: CreatTime);

			if (list.Length > 0) return list[0];
			else return null;
		}

		/// <summary>
		/// 得到数据模型
		/// </summary>
		/// <param name="RecordID">ID（主键）</param>
		/// <param name="UserName">员工用户名</param>
		/// <param name="SearchText">搜索内容</param>
		/// <param name="CreatTime">添加时间</param>
		public static RecordModel GetModelByCache(Guid RecordID, string UserName = null, string SearchText = null, DateTime? CreatTime = null)
		{
			// The cache key uses RecordID only. UserName, SearchText and CreatTime shape the first
			// database lookup but are not part of the key. A later call with the same ID and
			// different filters gets back the model that was cached first.
			var cachekey = $"RecordModel-{RecordID}";
			var model = NetTrmpEnvironment.InProcessCache.Get(cachekey) as RecordModel;
			if (model == null)
			{
				model = GetModel(RecordID, UserName, SearchText, CreatTime);
				// Misses are not cached, so an ID with no match is queried again on every call.
				if (model != null)
					NetTrmpEnvironment.InProcessCache.Insert(cachekey, model);
			}
			return model;
		}
		#endregion  BasicMethod
		#region 扩展方法

		/// <summary>
		/// 获得查询的数据列表
		/// </summary>
		public static T[] Search<T>(Guid? RecordID = null, string UserName = null, string RelaName = null, string CompnayID = null, bool IsSearchSearchText = false, string SearchText = null, DateTime? CreatTime = null, int? DelSign = null, PageInfo pageInfo = null) where T : RecordModel, new()
		{
			// The parameter order here must match the data-layer signature exactly, because the
			// arguments are passed by position.
			return dal.Search<T>(RecordID, UserName, RelaName, CompnayID, IsSearchSearchText, SearchText, CreatTime, DelSign, pageInfo);
		}


		/// <summary>
		/// 获得查询的数据列表
		/// </summary>
		public static DataTable GetList(Guid? RecordID = null, string UserName = null, string RelaName = null, string CompnayID = null, bool IsSearchSearchText = false, string SearchText = null, DateTime? CreatTime = null, int? DelSign = null, PageInfo pageInfo = null)
		{
			return dal.GetList(RecordID, UserName, RelaName, CompnayID, IsSearchSearchText, SearchText, CreatTime, DelSign, pageInfo);
		}

		public static DataTable GetListRecently(string userName, int top)
		{
			// The latest search records for one user name, capped at top rows.
			return dal.GetListRecently(userName, top);
		}

		#endregion 扩展方法
	}
}
