/*
 * Business-logic wrapper for password-setting applications, keyed by a Guid ID. CRUD and list
 * calls go straight to one static data-access instance. GetModel filters Search on ID alone.
 * GetModelByCache stores found models in the in-process cache under the ID.
 */
using TortaVia.NetTrmp.Common.Enums;
using TortaVia.NetTrmp.Common.Model;
using System;
using System.Data;
using ApplyPasswordModel = TortaVia.NetTrmp.Common.Model.RedPocket.ApplyPassword;
using TortaVia.NetTrmp.Common.IDAL.RedPocket;
using TortaVia.NetTrmp.Environment;
using TortaVia.Cache;
using TortaVia.NetTrmp.Common.DALFactory;

namespace TortaVia.NetTrmp.Common.BLL.RedPocket
{
	/// <summary>
	/// 密码设置申请
	/// </summary>
	public static class ApplyPassword
	{

		//产生数据接口类实例DAL<IApplyPassword>
		private static readonly IApplyPassword dal = DataAccess.CreatDalInstace<IApplyPassword>();

		#region  BasicMethod

		/// <summary>
		/// 判断某记录是否存在
		/// </summary>
		/// <param name="ID">红包口令ID</param>
		public static bool Exists(Guid ID)
		{
			return dal.Exists(ID);
		}

		/// <summary>
		/// 增加一条记录
		/// </summary>
		/// <param name="model">数据模型</param>
		public static bool Add(ApplyPasswordModel model)
		{
			return dal.Add(model);
		}

		/// <summary>
		/// 更新一条记录
		/// </summary>
		/// <param name="model">数据模型</param>
		public static bool Update(ApplyPasswordModel model)
		{
			return dal.Update(model);
		}

		/// <summary>
		/// 删除一条记录
		/// </summary>
		/// <param name="ID">红包口令ID</param>
		public static bool Delete(Guid ID)
		{
			return dal.Delete(ID);
		}

		/// <summary>
		/// 得到数据模型
		/// </summary>
		/// <param name="ID">红包口令ID</param>
		public static ApplyPasswordModel GetModel(Guid ID)
		{
			// Only ID is passed to Search. AppID and the other filters stay unset, and the first
			// matching row is returned, or null when there is none.
			var list = Search<ApplyPasswordModel>(ID: ID);

			if (list.Length > 0) return list[0];
			else return null;
		}

		/// <summary>
		/// 得到数据模型
		/// </summary>
		/// <param name="ID">红包口令ID</param>
		public static ApplyPasswordModel GetModelByCache(Guid ID)
		{
			// The cache key is the type prefix plus the ID. A null result is not inserted, so
			// missing IDs are looked up again each time.
			var cachekey = $"ApplyPasswordModel-{ID}";
			var model = NetTrmpEnvironment.InProcessCache.Get(cachekey) as ApplyPasswordModel;
			if (model == null)
			{
				model = GetModel(ID);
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
		public static T[] Search<T>(Guid? AppID = null, Guid? ID = null, string Password = null, DateTime? CreateTime = null, string Creator = null, bool IsSearchPassUsername = false, string PassUsername = null, PageInfo pageInfo = null) where T : ApplyPasswordModel, new()
		{
			// The Password value is passed to the data layer exactly as given. The PassUsername
			// filter applies only when IsSearchPassUsername is true.
			return dal.Search<T>(AppID, ID, Password, CreateTime, Creator, IsSearchPassUsername, PassUsername, pageInfo);
		}

		/// <summary>
		/// 获得查询的数据列表
		/// </summary>
		public static DataTable GetList(Guid? AppID = null, Guid? ID = null, string Password = null, DateTime? CreateTime = null, string Creator = null, bool IsSearchPassUsername = false, string PassUsername = null, PageInfo pageInfo = null)
		{
			return dal.GetList(AppID, ID, Password, CreateTime, Creator, IsSearchPassUsername, PassUsername, pageInfo);
		}

		#endregion 扩展方法
	}
}
