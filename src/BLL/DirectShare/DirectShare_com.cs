/*
 * Handles the company-target detail rows of a directed share. Most members are thin wrappers over
 * the data-access layer that add, check, update and delete rows by share ID, plus row-to-model
 * mapping and a cached lookup. GetDirectContent joins one share's company IDs and names into two
 * pipe-separated strings, the form that DirectShare hashes again and returns to its callers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TortaVia.NetTrmp.Common.Model.DirectShare;
using TortaVia.NetTrmp.Common.Model;
using TortaVia.Cache;
using TortaVia.Utility.HelperClass;
using TortaVia.NetTrmp.Environment;
namespace TortaVia.NetTrmp.Common.BLL.DirectShare
{
	/// <summary>
	/// DirectShare_com
	/// 
	/// </summary>
	public static class DirectShare_com
	{
		/// <summary>
		/// Created once by the factory and shared by every method of this static class.
		/// </summary>
		private static readonly TortaVia.NetTrmp.Common.IDAL.DirectShare.IDirectShare_com dal = TortaVia.NetTrmp.Common.DALFactory.DataAccess.CreatDalInstace<TortaVia.NetTrmp.Common.IDAL.DirectShare.IDirectShare_com>();

		#region 基本方法

		/// <summary>
		/// 检查是否已经存在定向单位
		/// </summary>
		/// <param name="directId"></param>
		/// <param name="companyId"></param>
		/// <returns></returns>
		public static bool Exists(Guid directId, string companyId)
		{
			return dal.Exists(directId, companyId);
		}
		/// <summary>
		/// 增加一添加
		/// </summary>
		public static bool Add(Guid directId, List<string> companyIds)
		{
			// Writes the company rows for one share. DirectShare passes the sorted, de-duplicated
			// list produced while hashing.
			return dal.Add(directId, companyIds);
		}
		/// <summary>
		/// 更新一条数据
		/// </summary>
		/// <param name="model"></param>
		public static bool Update(TortaVia.NetTrmp.Common.Model.DirectShare.DirectShare_com model)
		{
			return dal.Update(model);
		}

		/// <summary>
		/// 根据定向标识删除定向对象
		/// </summary>
		/// <param name="directId"></param>
		/// <returns>受影响的行数</returns>
		public static int DeleteByDirectId(Guid directId)
		{
			return dal.DeleteByDirectId(directId);
		}

		#endregion

		#region  实例方法

		/// <summary>
		/// 得到一个对象实体
		/// </summary>
        public static TortaVia.NetTrmp.Common.Model.DirectShare.DirectShare_com GetModel(Guid ID)
		{
			// Searches by ID alone and maps only the first row. An empty table yields null.
			DataTable dt = Search(ID);
			if (dt.Rows.Count > 0)
			{
				return DataRowToModel(dt.Rows[0]);
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// 将DataTable里的所有记录加载到列表中
		/// </summary>
		/// <param name="dt"></param>
		/// <returns></returns>
        public static TortaVia.NetTrmp.Common.Model.DirectShare.DirectShare_com[] DataTableToArray(DataTable dt)
		{
			TortaVia.NetTrmp.Common.Model.DirectShare.DirectShare_com[] modelList = new TortaVia.NetTrmp.Common.Model.DirectShare.DirectShare_com[dt.Rows.Count];
			for (int n = 0; n < modelList.Length; n++)
			{
				modelList[n] = DataRowToModel(dt.Rows[n]);
			}
			return modelList;
		}


		/// <summary>
		/// 从DataRow到类型的转换
		/// </summary>
		/// <param name="Rows"></param>
		/// <returns></returns>
        public static TortaVia.NetTrmp.Common.Model.DirectShare.DirectShare_com DataRowToModel(DataRow Rows)
		{
            TortaVia.NetTrmp.Common.Model.DirectShare.DirectShare_com model = new TortaVia.NetTrmp.Common.Model.DirectShare.DirectShare_com();
			model.ID = (System.Guid)Rows["ID"];
			// Company is cast directly, so a DBNull value in that column would throw.
			model.Company = (string)Rows["Company"];

			return model;
		}


        public static TortaVia.NetTrmp.Common.Model.DirectShare.DirectShare_com GetModelByCache(Guid ID)
		{
            // Follows the same caching pattern as DirectShare.GetModelByCache. An ID with no row
            // is not cached and is queried again on every call.
            string CacheKey = "DirectShare_comModel-" + ID;

            TortaVia.NetTrmp.Common.Model.DirectShare.DirectShare_com ret = NetTrmpEnvironment.InProcessCache.Get(CacheKey) as TortaVia.NetTrmp.Common.Model.DirectShare.DirectShare_com;
			if (ret == null)
			{
				ret = GetModel(ID);
				if (ret != null)
					NetTrmpEnvironment.InProcessCache.Insert(CacheKey, ret);
			}
			return ret;
		}


		/// <summary>
		/// 执行普通查询
		/// </summary>
		/// <param name="ID">标识</param>
		/// <param name="Company">单位ID</param>
		/// <param name="pageInfo">分页排序信息</param>
		/// <returns>查询结果</returns>
		public static DataTable Search(Guid? ID = null, string Company = null, TortaVia.NetTrmp.Common.Model.PageInfo pageInfo = null)
		{
			return dal.Search(ID, Company, pageInfo);
		}
		#endregion


		#region 自定义方法
		/// <summary>
		/// 读取某条定向记录的定向内容及名称
		/// </summary>
		/// <param name="directId">定向记录ID</param>
		/// <param name="directValue1">定向内容</param>
		/// <param name="directValue2">定向名称</param>
		/// <returns></returns>
		public static void GetDirectContent(Guid directId, out string directValue1, out string directValue2)
		{
			// Both outputs start empty, so a share with no company rows returns two empty strings.
			directValue1 = string.Empty;
			directValue2 = string.Empty;
			DataTable dt = dal.GetDirectContent(directId);
			if (dt != null && dt.Rows.Count > 0)
			{
				foreach (DataRow dr in dt.Rows)
				{
					// Each row appends a value and a "|", which keeps IDs and names aligned by
					// position. For example, rows (1, A) and (2, B) give "1|2" and "A|B".
					directValue1 += dr["CompanyId"].ToString() + "|";
					directValue2 += dr["CompanyName"].ToString() + "|";
				}
				// TrimEnd removes every trailing pipe, not just the last separator added by the
				// loop.
				directValue1 = directValue1.TrimEnd('|');
				directValue2 = directValue2.TrimEnd('|');
			}

		}
		#endregion
	}
}
