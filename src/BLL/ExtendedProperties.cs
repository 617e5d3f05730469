/*
 * Manages extended-property definitions. The data layer returns DataTables, and DataRowToModel
 * turns their rows into model objects. A single-record lookup searches by ID, limited to rows
 * whose DeleteSign is 0, and the result can be kept in the process-wide cache per ID. The listing
 * methods fill the sort settings of a PageInfo before calling the data layer. Available properties
 * always sort by CreateCustomer descending first, then by the caller's column, then by a tie-break
 * column. Manageable properties sort by the caller's column, then a tie-break column, then
 * PropertyId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TortaVia.NetTrmp.Common.Model;
using TortaVia.NetTrmp.Common.IDAL;
using System.Data;
using TortaVia.NetTrmp.Common.DALFactory;
using TortaVia.Cache;
using TortaVia.NetTrmp.Environment;
using TortaVia.NetTrmp.Common.Enums;

namespace TortaVia.NetTrmp.Common.BLL
{
	/// <summary>
	/// 公用业务逻辑类ExtendedProperties 的摘要说明。
	/// </summary>
	public static  class  ExtendedProperties
	{
		/// <summary>
		/// Built once, when the class is first used, and shared by every call.
		/// </summary>
		private static readonly IExtendedProperties dal = DataAccess.CreatDalInstace<IExtendedProperties>();
		/// <summary>
		/// 是否存在该记录
		/// </summary>
		public static bool Exists(Guid PropertyId)
		{
			return dal.Exists(PropertyId);
		}

		/// <summary>
		/// 增加一条数据
		/// </summary>
        public static bool Add(TortaVia.NetTrmp.Common.Model.ExtendedProperties model)
		{
			return dal.Add(model);
		}
		/// <summary>
		/// 更新一条数据
		/// </summary>
        public static bool Update(TortaVia.NetTrmp.Common.Model.ExtendedProperties model)
		{
			return dal.Update(model);
		}

		/// <summary>
		/// 删除一条数据
		/// </summary>
		public static bool Delete(Guid PropertyId)
		{
			return dal.Delete(PropertyId);
		}
		/// <summary>
		/// 得到一个对象实体
		/// </summary>
        public static TortaVia.NetTrmp.Common.Model.ExtendedProperties GetModel(Guid PropertyId)
		{
			// With IsSearchDeleteSign true and DeleteSign 0, a row with any other DeleteSign is
			// not returned, so GetModel gives null for it.
			DataTable dt = Search(PropertyId, IsSearchDeleteSign: true, DeleteSign: 0);
			if (dt.Rows.Count > 0) return DataRowToModel(dt.Rows[0]); else return null;
		}


        public static TortaVia.NetTrmp.Common.Model.ExtendedProperties[] DataTableToArray(DataTable dt)
        {
            // The array has one slot per row, so an empty table gives an empty array. Rows are
            // converted in table order.
            TortaVia.NetTrmp.Common.Model.ExtendedProperties[] result = new TortaVia.NetTrmp.Common.Model.ExtendedProperties[dt.Rows.Count];
            for (int n = 0; n < result.Length; n++)
                result[n] = DataRowToModel(dt.Rows[n]);
            return result;
        }
		/// <summary>
        /// 得到一个对象实体
		/// </summary>
        public static TortaVia.NetTrmp.Common.Model.ExtendedProperties DataRowToModel(DataRow Rows)
		{
            TortaVia.NetTrmp.Common.Model.ExtendedProperties model = new TortaVia.NetTrmp.Common.Model.ExtendedProperties();
            // PropertyId is cast without a DBNull check, so that column must be present and
            // non-null. Every other column is copied only when it isn't DBNull, and otherwise the
            // model keeps its default. The direct casts need exact column types, e.g. an int
            // column for OrderIndex.
            model.PropertyId = (Guid)Rows["PropertyId"];
            if (Rows["PropertyName"] != DBNull.Value) model.PropertyName = (string)Rows["PropertyName"];
            if (Rows["RelatedResource"] != DBNull.Value) model.RelatedResource = (string)Rows["RelatedResource"];
            if (Rows["DeleteSign"] != DBNull.Value) model.DeleteSign = (int)Rows["DeleteSign"];
            if (Rows["Creator"] != DBNull.Value) model.Creator = (string)Rows["Creator"];
            if (Rows["CreateTime"] != DBNull.Value) model.CreateTime = (DateTime)Rows["CreateTime"];
            if (Rows["UpdateTime"] != DBNull.Value) model.UpdateTime = (DateTime)Rows["UpdateTime"];
            if (Rows["SignificanceLevel"] != DBNull.Value) model.SignificanceLevel = (int)Rows["SignificanceLevel"];
            if (Rows["OrderIndex"] != DBNull.Value) model.OrderIndex = (int)Rows["OrderIndex"];
            if (Rows["AllowMulti"] != DBNull.Value) model.AllowMulti = (int)Rows["AllowMulti"];
            if (Rows["IsMandatory"] != DBNull.Value) model.IsMandatory = (int)Rows["IsMandatory"];
            if (Rows["RelatedCustomers"] != DBNull.Value) model.RelatedCustomers = (string)Rows["RelatedCustomers"];
            if (Rows["CreateCustomer"] != DBNull.Value) model.CreateCustomer = (int)Rows["CreateCustomer"];
            return model;
		}
        /// <summary>
        /// 得到一个对象实体，从缓存中。
        /// </summary>
        public static TortaVia.NetTrmp.Common.Model.ExtendedProperties GetModelByCache(Guid PropertyId)
		{
            // The Guid is appended in its default string form, giving one cache entry per
            // property.
            string CacheKey = "ExtendedPropertiesModel-" + PropertyId;
            TortaVia.NetTrmp.Common.Model.ExtendedProperties model = NetTrmpEnvironment.InProcessCache.Get(CacheKey) as TortaVia.NetTrmp.Common.Model.ExtendedProperties;
			if (model == null)
			{
				model = GetModel(PropertyId);
				// Only a found model is cached, so a missing or differently signed property is
				// queried again on every call.
				if (model != null)
                    NetTrmpEnvironment.InProcessCache.Insert(CacheKey, model);
			}
			return model;
		}
        /// <summary>
        /// 获得数据列表
        /// </summary>
        public static DataTable Search(
            Guid? PropertyId = null,
                bool IsSearchPropertyName = false, string PropertyName = null,
                bool IsSearchRelatedResource = false, string RelatedResource = null,
                bool IsSearchDeleteSign = false, int? DeleteSign = null,
                bool IsSearchCreator = false, string Creator = null,
                bool IsSearchCreateTime = false, DateTime? CreateTime = null,
                bool IsSearchUpdateTime = false, DateTime? UpdateTime = null,
                bool IsSearchSignificanceLevel = false, int? SignificanceLevel = null,
                bool IsSearchOrderIndex = false, int? OrderIndex = null,
                bool IsSearchAllowMulti = false, int? AllowMulti = null,
                bool IsSearchIsMandatory = false, int? IsMandatory = null,
                bool IsSearchRelatedCustomer = false, int RelatedCustomer = -1,
                bool IsSearchCreateCustomer = false, int? CreateCustomer = null,
                TortaVia.NetTrmp.Common.Model.PageInfo pageInfo = null)
		{
            // Each value is forwarded together with its IsSearch flag, unchanged and in order.
            // RelatedCustomer is a plain int whose unset default is -1, not null.
            return dal.Search(
                    PropertyId,
                    IsSearchPropertyName, PropertyName,
                    IsSearchRelatedResource, RelatedResource,
                    IsSearchDeleteSign, DeleteSign,
                    IsSearchCreator, Creator,
                    IsSearchCreateTime, CreateTime,
                    IsSearchUpdateTime, UpdateTime,
                    IsSearchSignificanceLevel, SignificanceLevel,
                    IsSearchOrderIndex, OrderIndex,
                    IsSearchAllowMulti, AllowMulti,
                    IsSearchIsMandatory, IsMandatory,
                    IsSearchRelatedCustomer, RelatedCustomer,
                    IsSearchCreateCustomer, CreateCustomer,
                    pageInfo);
		}

        /// <summary>
        /// 获取可用的自定义属性
        /// </summary>
        /// <param name="customerId">客户标识</param>
        /// <param name="propertyName">属性名称（支持模糊查询）</param>
        /// <param name="creatorId">创建人标识</param>
        /// <param name="creatorName">创建人姓名（支持模糊查询）</param>
        /// <param name="category">资源类别（参见TortaVia.NetTrmp.Common.Enums.ResourceCategory）</param>
        /// <param name="sortField">排序字段名</param>
        /// <param name="sortType">排序顺序类型</param>
        /// <returns>自定义属性数据集</returns>
        public static DataTable GetAvailableProperties(int customerId, string propertyName, string creatorId, string creatorName, int category, string sortField, SortType sortType, PageInfo pageInfo = null)
        {
            // The allowed names are lower case because sortField is lower-cased before the check.
            // For example "CreateTime" passes and keeps its original casing. Any other name
            // becomes OrderIndex.
            var orderby = new List<string>() { "propertyname", "createtime", "significancelevel", "orderindex", "creatorname" };
            if (!orderby.Contains(sortField.ToLower()))
                sortField = "OrderIndex";
            // A PageInfo passed by the caller is changed in place: its three sort slots are
            // overwritten and its paging settings are left as they are. Without one, an unpaged
            // PageInfo is created.
            pageInfo = pageInfo ?? new PageInfo() { IsPage = false };
            // CreateCustomer, descending, is always the first sort key, so the caller's field
            // orders rows only among those with the same CreateCustomer value.
            pageInfo.SortField1 = "CreateCustomer";
            pageInfo.SortType1 = TortaVia.NetTrmp.Common.Enums.SortType.DESC;
            pageInfo.SortField2 = sortField;
            // The third key breaks ties. Sorting by OrderIndex falls back to SignificanceLevel,
            // and any other field falls back to OrderIndex. Example: "PropertyName" ascending
            // gives CreateCustomer DESC, then PropertyName ASC, then OrderIndex ASC.
            if(sortField.Equals("orderindex", StringComparison.OrdinalIgnoreCase))
                pageInfo.SortField3 = "SignificanceLevel";
            else
                pageInfo.SortField3 = "OrderIndex";
            pageInfo.SortType2 = pageInfo.SortType3 = sortType;
            return dal.GetAvailableProperties(customerId, propertyName, creatorId, creatorName, category, pageInfo);
        }

        /// <summary>
        /// 获取可管理的自定义属性
        /// </summary>
        /// <param name="customerId">客户标识</param>
        /// <param name="propertyName">属性名称（支持模糊查询）</param>
        /// <param name="creatorId">创建人标识</param>
        /// <param name="creatorName">创建人姓名（支持模糊查询）</param>
        /// <param name="category">资源类别（参见TortaVia.NetTrmp.Common.Enums.ResourceCategory）</param>
        /// <param name="sortField">排序字段名</param>
        /// <param name="sortType">排序顺序类型</param>
        /// <param name="pageInfo">分页对象</param>
        /// <returns>自定义属性数据集</returns>
        public static DataTable GetManageableProperties(int customerId, string propertyName, string creatorId, string creatorName, int category, string sortField, SortType sortType, PageInfo pageInfo)
        {
            // pageInfo has no null fallback here, so the caller must supply one. Its sort slots
            // are overwritten below.
            var orderby = new List<string>() { "propertyname", "createtime", "significancelevel", "orderindex", "creatorname" };
            if (!orderby.Contains(sortField.ToLower()))
            {
                sortField = "OrderIndex";
            }
            pageInfo.SortField1 = sortField;
            if (sortField.Equals("orderindex", StringComparison.OrdinalIgnoreCase))
                pageInfo.SortField2 = "SignificanceLevel";
            else
                pageInfo.SortField2 = "OrderIndex";
            // PropertyId as the last key gives rows whose earlier keys are equal a fixed order.
            // All three keys use the caller's direction.
            pageInfo.SortField3 = "PropertyId";
            pageInfo.SortType1 = pageInfo.SortType2 = pageInfo.SortType3 = sortType;
            return dal.GetManageableProperties(customerId, propertyName, creatorId, creatorName , category, pageInfo);
        }

        /// <summary>
        /// 获取指定资源类型下的自定义属性
        /// </summary>
        /// <param name="customerId">客户标识</param>
        /// <param name="resourceCategory">资源类别（参见TortaVia.NetTrmp.Common.Enums.ResourceCategory）</param>
        /// <param name="sortField">排序字段名</param>
        /// <param name="sortType">排序顺序类型</param>
        /// <returns>自定义属性数据集</returns>
        public static DataTable GetRelatedProperties(int customerId, Enums.ResourceCategory resourceCategory, string sortField = "OrderIndex", SortType sortType = SortType.DESC)
        {
            // Leaves the name and creator filters empty and does no paging. With the default
            // arguments the results are sorted by OrderIndex descending, after the fixed
            // CreateCustomer key.
            return GetAvailableProperties(customerId, string.Empty, string.Empty, string.Empty, (int)resourceCategory, sortField, sortType, null);
        }

        /// <summary>
        /// 获取指定资源类型下最重要的自定义属性
        /// </summary>
        /// <param name="resourceCategory">资源类别（参见TortaVia.NetTrmp.Common.Enums.ResourceCategory）</param>
        /// <param name="customerId">客户标识</param>
        /// <returns>最重要的自定义属性对象</returns>
        public static TortaVia.NetTrmp.Common.Model.ExtendedProperties GetForemostProperty(Enums.ResourceCategory resourceCategory, int customerId = -1)
        {
            // SignificanceLevel descending applies only inside the fixed CreateCustomer-descending
            // first key. The first row is therefore the most significant property among those with
            // the highest CreateCustomer value. It is not necessarily the most significant
            // overall.
            DataTable dt = GetAvailableProperties(customerId, string.Empty, string.Empty, string.Empty, (int)resourceCategory, "SignificanceLevel", SortType.DESC, null);
            // A null or empty table gives null.
            if (dt != null && dt.Rows.Count > 0)
            {
                return DataRowToModel(dt.Rows[0]);
            }
            else
            {
                return null;
            }
        }
	}
}
