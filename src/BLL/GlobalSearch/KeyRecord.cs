/*
 * Business-logic wrapper for key-field records used by global search. Almost every call is
 * forwarded to one data-access instance, created once when the class first loads. GetModel takes
 * the first row of Search. GetModelByCache puts GetModel in front of the in-process cache, keyed
 * on the ID alone.
 */
using TortaVia.NetTrmp.Common.Enums;
using TortaVia.NetTrmp.Common.Model;
using System;
using System.Data;
using KeyRecordModel = TortaVia.NetTrmp.Common.Model.GlobalSearch.KeyRecord;
using TortaVia.NetTrmp.Common.IDAL.GlobalSearch;
using TortaVia.NetTrmp.Environment;
using TortaVia.Cache;
using TortaVia.NetTrmp.Common.DALFactory;

namespace TortaVia.NetTrmp.Common.BLL.GlobalSearch
{
	/// <summary>
	/// 关键字段记录业务逻辑类
	/// </summary>
	public static class KeyRecord
	{

		//产生数据接口类实例DAL<IKeyRecord>
		private static readonly IKeyRecord dal = DataAccess.CreatDalInstace<IKeyRecord>();

		#region  BasicMethod

		/// <summary>
		/// 判断某记录是否存在
		/// </summary>
		/// <param name="KeyID">ID（主键）</param>
		public static bool Exists(Guid KeyID, string KeyName = null)
		{
			return dal.Exists(KeyID, KeyName);
		}

		/// <summary>
		/// 增加一条记录
		/// </summary>
		/// <param name="model">数据模型</param>
		public static bool Add(KeyRecordModel model)
		{
			return dal.Add(model);
		}

		/// <summary>
		/// 更新一条记录
		/// </summary>
		/// <param name="model">数据模型</param>
		public static bool Update(KeyRecordModel model)
		{
			return dal.Update(model);
		}

		/// <summary>
		/// 删除一条记录
		/// </summary>
		/// <param name="KeyID">ID（主键）</param>
		public static bool Delete(Guid KeyID, string KeyName = null)
		{
			return dal.Delete(KeyID, KeyName);
		}

		/// <summary>
		/// 得到数据模型
		/// </summary>
		/// <param name="KeyID">ID（主键）</param>
		public static KeyRecordModel GetModel(Guid KeyID, string KeyName = null)
		{
			// The key-name filter is switched on only when KeyName has non-whitespace text, so a
			// null or blank name matches by KeyID alone. The first match is returned, or null when
			// nothing matches.
			var list = Search<KeyRecordModel>(KeyID, IsSearchKeyName: !string.IsNullOrWhiteSpace(KeyName), KeyName: KeyName);

			if (list.Length > 0) return list[0];
			else return null;
		}

		/// <summary>
		/// 得到数据模型
		/// </summary>
		/// <param name="KeyID">ID（主键）</param>
		public static KeyRecordModel GetModelByCache(Guid KeyID, string KeyName = null)
		{
			// The cache key holds only KeyID. Calls with the same ID but different KeyName values
			// therefore share one cache entry, and whichever result was cached first is returned
			// to all of them.
			var cachekey = $"KeyRecordModel-{KeyID}";
			var model = NetTrmpEnvironment.InProcessCache.Get(cachekey) as KeyRecordModel;
			if (model == null)
			{
				model = GetModel(KeyID, KeyName);
				// Only a found model is cached, so a lookup that misses goes back to the data
				// layer on every call.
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
		public static T[] Search<T>(Guid? KeyID = null, string CompanyID = null, bool IsSearchKeyName = false, string KeyName = null, bool IsSearchCount = false, int? Count = null, DateTime? CreatTime = null, int? DelSign = null, PageInfo pageInfo = null) where T : KeyRecordModel, new()
		{
			// Each filter is forwarded unchanged. The IsSearch flag tells the data layer whether
			// to apply KeyName or Count.
			return dal.Search<T>(KeyID, CompanyID, IsSearchKeyName, KeyName, IsSearchCount, Count, CreatTime, DelSign, pageInfo);
		}

		/// <summary>
		/// 获得查询的数据列表
		/// </summary>
		public static DataTable GetList(Guid? KeyID = null, string CompanyID = null, bool IsSearchKeyName = false, string KeyName = null, bool IsSearchCount = false, int? Count = null, DateTime? CreatTime = null, int? DelSign = null, PageInfo pageInfo = null)
		{
			return dal.GetList(KeyID, CompanyID, IsSearchKeyName, KeyName, IsSearchCount, Count, CreatTime, DelSign, pageInfo);
		}

		public static DataTable GetListRecently(string companyID, int top)
		{
			// Returns the most recent rows for one company, limited to top rows. Filtering and
			// ordering are done by the data layer.
			return dal.GetListRecently(companyID, top);
		}

		#endregion 扩展方法
	}
}
