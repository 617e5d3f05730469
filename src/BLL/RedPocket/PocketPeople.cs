/*
 * Business-logic wrapper for named-person entitlement records, keyed by a Guid Id. Single-record
 * calls go straight to one static data-access instance. AddList inserts a batch one record at a
 * time and stops at the first failure. GetModel and GetModelByCache resolve an Id through Search,
 * with the second keeping found models in the in-process cache.
 */
using TortaVia.NetTrmp.Common.Enums;
using TortaVia.NetTrmp.Common.Model;
using System;
using System.Collections.Generic;
using System.Data;
using PocketPeopleModel = TortaVia.NetTrmp.Common.Model.RedPocket.PocketPeople;
using TortaVia.NetTrmp.Common.IDAL.RedPocket;
using TortaVia.NetTrmp.Environment;
using TortaVia.Cache;
using TortaVia.NetTrmp.Common.DALFactory;

namespace TortaVia.NetTrmp.Common.BLL.RedPocket
{
	/// <summary>
	/// 指定人员资格
	/// </summary>
	public static class PocketPeople
	{

		//产生数据接口类实例DAL<IPocketPeople>
		private static readonly IPocketPeople dal = DataAccess.CreatDalInstace<IPocketPeople>();

		#region  BasicMethod

		/// <summary>
		/// 判断某记录是否存在
		/// </summary>
		/// <param name="Id">资格ID</param>
		public static bool Exists(Guid Id)
		{
			return dal.Exists(Id);
		}

		/// <summary>
		/// 增加一条记录
		/// </summary>
		/// <param name="model">数据模型</param>
		public static bool Add(PocketPeopleModel model)
		{
			return dal.Add(model);
		}

		/// <summary>
		/// 增加一条记录
		/// </summary>
		/// <param name="modelList">数据模型列表</param>
		public static bool AddList(List<PocketPeopleModel> modelList)
		{
			// Starting at true means an empty list returns true without touching the data layer. A
			// null list throws at the foreach.
			bool rel = true;
			foreach (var model in modelList)
			{
				// Each model is inserted separately. If the second of three fails, the method
				// returns false. The first insert is not undone here, and the third is never
				// attempted.
				rel = dal.Add(model);
				if (rel == false)
				{ return rel; }
			}

			return rel;
		}

		/// <summary>
		/// 更新一条记录
		/// </summary>
		/// <param name="model">数据模型</param>
		public static bool Update(PocketPeopleModel model)
		{
			return dal.Update(model);
		}

		/// <summary>
		/// 删除一条记录
		/// </summary>
		/// <param name="Id">资格ID</param>
		public static bool Delete(Guid Id)
		{
			return dal.Delete(Id);
		}

		/// <summary>
		/// 得到数据模型
		/// </summary>
		/// <param name="Id">资格ID</param>
		public static PocketPeopleModel GetModel(Guid Id)
		{
			// Only Id narrows the Search. The first row is returned, or null when the Id is not
			// found.
			var list = Search<PocketPeopleModel>(Id: Id);

			if (list.Length > 0) return list[0];
			else return null;
		}

		/// <summary>
		/// 得到数据模型
		/// </summary>
		/// <param name="Id">资格ID</param>
		public static PocketPeopleModel GetModelByCache(Guid Id)
		{
			// The key is the type prefix plus Id. Misses are not stored, so they are queried again
			// on later calls.
			string CacheKey = "PocketPeopleModel-" + Id;
			PocketPeopleModel model = NetTrmpEnvironment.InProcessCache.Get(CacheKey) as PocketPeopleModel;
			if (model == null)
			{
				model = GetModel(Id);
				if (model != null)
					NetTrmpEnvironment.InProcessCache.Insert(CacheKey, model);
			}
			return model;
		}
		#endregion  BasicMethod
		#region 扩展方法

		/// <summary>
		/// 获得查询的数据列表
		/// </summary>
		public static T[] Search<T>(Guid? Id = null, Guid? AppId = null, string Username = null, string Name = null, bool IsSearchCompany = false, string Company = null, decimal? integral = null, int? State = null, int? DeleteSign = null, bool IsSearchAddTime = false, DateTime? AddTime = null, string Creator = null, int? OrderIndex = null, bool IsSearchPrice = false, decimal? Price = null, bool IsSearchDecription = false, string Decription = null, PageInfo pageInfo = null) where T : PocketPeopleModel, new()
		{
			// Company, AddTime, Price and Decription apply only when their IsSearch flag is true.
			// The other values are passed without a flag.
			return dal.Search<T>(Id, AppId, Username, Name, IsSearchCompany, Company, integral, State, DeleteSign, IsSearchAddTime, AddTime, Creator, OrderIndex, IsSearchPrice, Price, IsSearchDecription, Decription, pageInfo);
		}

		/// <summary>
		/// 获得查询的数据列表
		/// </summary>
		public static DataTable GetList(Guid? Id = null, Guid? AppId = null, string Username = null, string Name = null, bool IsSearchCompany = false, string Company = null, decimal? integral = null, int? State = null, int? DeleteSign = null, bool IsSearchAddTime = false, DateTime? AddTime = null, string Creator = null, int? OrderIndex = null, bool IsSearchPrice = false, decimal? Price = null, bool IsSearchDecription = false, string Decription = null, PageInfo pageInfo = null)
		{
			return dal.GetList(Id, AppId, Username, Name, IsSearchCompany, Company, integral, State, DeleteSign, IsSearchAddTime, AddTime, Creator, OrderIndex, IsSearchPrice, Price, IsSearchDecription, Decription, pageInfo);
		}

		#endregion 扩展方法
	}
}
