/*
 * Business layer for module records. Static methods pass create, update, delete and filtered
 * searches to a data-access object and map rows into Moudle models. GetCachedModelList loads the
 * modules with Flag 1 and keeps that list in the in-process cache, and IsHaveMoudle checks enum
 * values against the IDs in that list. Single models read by id are cached in the same way, with
 * InsertSlider and 20.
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
	public static class Moudle
	{
		private static readonly NetTrmp.Common.IDAL.IMoudle dal = NetTrmp.Common.DALFactory.DataAccess.CreatDalInstace<NetTrmp.Common.IDAL.IMoudle>();
		///功能 是否存在该记录
		///判断是否存在改记录存在:true;不存在false;
		public static bool Exists(int ID)
		{
			return dal.Exists(ID);
		}


		///功能 增加一条数据
		///增加一条数据：成功:'true';否则:'false';
		public static bool Add(TortaVia.NetTrmp.Common.Model.Moudle model)
		{
			return dal.Add(model);
		}


		///功能 更新一条数据
		///更新一条数据：成功:'true';否则:'false';
		public static bool Update(TortaVia.NetTrmp.Common.Model.Moudle model)
		{
			return dal.Update(model);
		}


		///功能 删除一条数据
		///删除成功:'true';否则:'false';
		public static bool Delete(int ID)
		{
			 return dal.Delete(ID);
		}


		public static TortaVia.NetTrmp.Common.Model.Moudle GetModel(int ID)
		{
			DataTable tb = Search(ID);
			if (tb.Rows.Count > 0)
				return DataRowToModel(tb.Rows[0]);
			return null;
		}


		///<summary>转换到数组</summary>
		public static TortaVia.NetTrmp.Common.Model.Moudle[] DataTableToArray(DataTable dt)
		{
			TortaVia.NetTrmp.Common.Model.Moudle[] result = new TortaVia.NetTrmp.Common.Model.Moudle[dt.Rows.Count];


			for (int i = 0; i < result.Length; i++)
				result[i] = DataRowToModel(dt.Rows[i]);

			return result;
		}


		#region  GetModel
		///<summary>
		///得到一个对象实体
		///</summary>
		public static TortaVia.NetTrmp.Common.Model.Moudle DataRowToModel(DataRow Rows)
		{
			TortaVia.NetTrmp.Common.Model.Moudle objModel = new TortaVia.NetTrmp.Common.Model.Moudle();
			// ID, MoudleName, Code and Flag are cast directly and must not be DBNull; only
			// DefaultPage may be null.
			objModel.ID = (int)Rows["ID"];
			objModel.MoudleName = (string)Rows["MoudleName"];
			objModel.Code = (string)Rows["Code"];
			objModel.Flag = (int)Rows["Flag"];
			if (Rows["DefaultPage"] != DBNull.Value) objModel.DefaultPage = (string)Rows["DefaultPage"];
			return objModel;
		}
		#endregion

		#region 缓存方法
		public static TortaVia.NetTrmp.Common.Model.Moudle GetModelByCache(int ID)
		{
			string CacheKey = "MoudleModel-" + ID;
			TortaVia.NetTrmp.Common.Model.Moudle objModel = NetTrmp.Environment.NetTrmpEnvironment.InProcessCache.Get(CacheKey) as TortaVia.NetTrmp.Common.Model.Moudle;
			if (objModel == null)
			{
				objModel = GetModel(ID);


				if (objModel != null)
				{
					// Stored with InsertSlider and the argument 20 rather than plain Insert,
					// unlike the other cached reads in these files.
					NetTrmp.Environment.NetTrmpEnvironment.InProcessCache.InsertSlider(CacheKey, objModel, 20);
				}
			}
			return objModel;
		}
		#endregion

		#region 带有权限考虑的List
		///带权限考虑查询过程，具体规范查询算法。如有必要可以自己添加新方法
		public static DataTable Search(
			  int? ID = null,
			  string MoudleName = null,
			  string Code = null,
			  int? Flag = null,
			  bool IsSearchDefaultPage = false, string DefaultPage = null,


			  PageInfo pageInfo = null)
		{
			return dal.Search(
			ID: ID,
			MoudleName: MoudleName,
			Code: Code,
			Flag: Flag,
			IsSearchDefaultPage: IsSearchDefaultPage, DefaultPage: DefaultPage,


			pageInfo: pageInfo);
		}
		#endregion

		///判断当前功能模块系统是否具有某些模块中的多种模块
		public static bool IsHaveMoudle(params NetTrmp.Common.Enums.Moudle[] Moudle)
		{
			// Enum values are cast to int and compared with each module's ID, so enum numbers must
			// match the database IDs.
			var ids = Moudle.Select(a => (int)a).ToArray();
			var lst = GetCachedModelList();
			// The result is true as soon as any one of the given modules is in the list, and false
			// when no modules are passed.
			return lst.Any(item => ids.Contains(item.ID));
		}
		public static List<Model.Moudle> GetCachedModelList()
		{
			string CacheKey = "CachedMoudleList";
			List<Model.Moudle> moudles = NetTrmp.Environment.NetTrmpEnvironment.InProcessCache.Get(CacheKey) as List<Model.Moudle>;
			if (moudles == null)
			{
				// Only modules with Flag 1 enter the list, so IsHaveMoudle never finds modules
				// with other flags.
				var dt = Search(Flag: 1);
				if (dt != null)
				{
					moudles = new List<Model.Moudle>(DataTableToArray(dt));
					if (moudles != null)
					{
						NetTrmp.Environment.NetTrmpEnvironment.InProcessCache.InsertSlider(CacheKey, moudles, 20);
					}
				}
			}
			return moudles;
		}
	}
}
