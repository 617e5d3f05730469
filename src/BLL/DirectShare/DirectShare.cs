/*
 * Manages directed-share records. Each record is keyed by its type plus an MD5 hash of its
 * normalized target list, so an identical target set reuses the same row and bumps its reference
 * counter instead of inserting a duplicate. AddOrUpdateDirectShare hashes the pipe-separated
 * values through GetDirectShareContentMd5Code, looks the hash up through the data-access layer,
 * and writes per-type detail rows through the helper classes only when it creates a new row.
 * GetDirectShareInfo goes the other way: it reads the detail rows back as pipe-joined strings,
 * which RefreshDirectshareMd5 hashes again. Several lookups are cached in process, and the full
 * people list is cached as XML.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using TortaVia.NetTrmp.Common.Enums;
using TortaVia.NetTrmp.Common.Model.DirectShare;
using TortaVia.NetTrmp.Common.Model;
using TortaVia.Cache;
using TortaVia.Utility.HelperClass;
using TortaVia.Utility.EnDeCryption;
using TortaVia.NetTrmp.Environment;
using DirectShareInfo = TortaVia.NetTrmp.Common.Model.DirectShare.DirectShare;

namespace TortaVia.NetTrmp.Common.BLL.DirectShare
{
	/// <summary>
	/// 定向共享接口
	/// 
	/// </summary>
	public static class DirectShare
	{
		/// <summary>
		/// Created once by the factory and shared by every method of this static class.
		/// </summary>
		private static readonly TortaVia.NetTrmp.Common.IDAL.DirectShare.IDirectShare dal = DALFactory.DataAccess.CreatDalInstace<TortaVia.NetTrmp.Common.IDAL.DirectShare.IDirectShare>();

		#region 基本方法

		private static DataTable GetList(DirectionalType directType, string contentMd5Code)
		{
			return dal.GetList(directType, contentMd5Code);
		}


		private static bool Add(DirectShareInfo model)
		{
			return dal.Add(model);
		}
		private static bool Update(DirectShareInfo model)
		{
			return dal.Update(model);
		}
		#endregion



		/// <summary>
		/// 增加或修改
		/// </summary>
		/// <param name="directType">定向类型</param>
		/// <param name="directValue1">定向值</param>
		/// <returns>定向ID</returns>
		public static DirectShareInfo AddOrUpdateDirectShare(DirectionalType directType, string directValue1, string directValue2, Guid? OldDirectShareID = null)
		{
			// Public and secrecy shares carry no targets, so their value is blanked. All such
			// calls then produce the same hash and resolve to one row per type.
			if (directType == DirectionalType.publics || directType == DirectionalType.secrecy)
			{
				directValue1 = "";
			}
			string[] selectOut;
			// selectOut receives the sorted, de-duplicated targets, but they are used only when a
			// new record is created below.
			string newMd5Code = DirectShare.GetDirectShareContentMd5Code(directValue1, out selectOut);
			DirectShareInfo directShare = GetModel(directType, newMd5Code);
			// A matching row with the same type and hash is reused. Only its ReferenceCount is
			// incremented and saved, and its existing detail rows are left unchanged.
			if (directShare != null)
			{
				directShare.ReferenceCount = directShare.ReferenceCount + 1;
				Update(directShare);

				return directShare;
			}

			// 不存在则创建新的记录
			directShare = new DirectShareInfo();
			directShare.ID = Guid.NewGuid();
			directShare.Type = (int)directType;
			directShare.ReferenceCount = 1;

			directShare.ContentMd5Code = newMd5Code;

			// If the main row cannot be inserted, null is returned and no detail rows are written.
			if (Add(directShare)==false)
			{
				 return null;
			}

			// Detail rows keyed by the new ID go to the table for the type. Company and
			// JointImplementationGroup both use the company table, while public and secrecy have
			// no detail rows.
			switch (directType)
			{
				case DirectionalType.publics:
				case DirectionalType.secrecy:
					break;
				case DirectionalType.user:
					DirectShare_user.Add(directShare.ID, new List<string>(selectOut));
					break;
				case DirectionalType.company:
				case DirectionalType.JointImplementationGroup:
					DirectShare_com.Add(directShare.ID, new List<string>(selectOut));
					break;
				case DirectionalType.MSType:
					DirectShare_MSType.Add(directShare.ID, new List<string>(selectOut));
					break;
				case DirectionalType.Position:
					DirectShare_Position.Add(directShare.ID, new List<string>(selectOut));
					break;
				case DirectionalType.role:
					DirectShare_role.Add(directShare.ID, new List<string>(selectOut));
					break;
				case DirectionalType.IP:
					DirectShare_IP.Add(directShare.ID, new List<string>(selectOut));
					break;
				case DirectionalType.Tag:
					DirectShare_Tag.Add(directShare.ID, new List<string>(selectOut));
					break;
			}
			return directShare;
		}

		/// <summary>
		/// 创建相对保密定向
		/// </summary>
		/// <returns></returns>
		public static Guid AddSecrecy()
		{
			// Once the secrecy row exists, each call returns its same ID and raises its
			// ReferenceCount by one.
			return AddOrUpdateDirectShare(DirectionalType.secrecy, string.Empty, string.Empty).ID;
		}

		/// <summary>
		/// 创建公开定向
		/// </summary>
		/// <returns></returns>
		public static Guid AddPublic()
		{
			return AddOrUpdateDirectShare(DirectionalType.publics, string.Empty, string.Empty).ID;
		}


		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		public static DirectShareInfo GetModel(Guid ID)
		{
			// Searches with only the ID filter set. The first matching row becomes the model.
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
		/// 获取定向分享model
		/// </summary>
		/// <param name="directType"></param>
		/// <param name="contentMd5Code"></param>
		/// <returns></returns>
		public static DirectShareInfo GetModel(DirectionalType directType, string contentMd5Code)
		{
			// Filters by type and hash. If several rows match, the first one returned is used.
			DataTable dt = GetList(directType,contentMd5Code);
			DirectShareInfo model;
			if (dt != null && dt.Rows.Count > 0)
			{
				model = DataRowToModel(dt.Rows[0]);
			}
			else
			{
				model = null;
			}
			return model;
		}


		/// <summary>
		/// 得到某条定向记录的定向内容及名称
		/// </summary>
		public static bool GetDirectShareInfo(Guid directId, out DirectionalType directType, out string directValue1, out string directValue2)
		{
			DirectShareInfo dtinModel = GetModel(directId);

			// The outputs are set before the lookup, so a missing record yields false with type -1
			// and two empty strings.
			directType = (DirectionalType)(-1);
			directValue1 = string.Empty;
			directValue2 = string.Empty;
			if (dtinModel == null)
				return false;

			directType = (DirectionalType)dtinModel.Type;
			// JointImplementationGroup is reported to callers as company, and its targets are read
			// from the company table.
			if (directType == DirectionalType.JointImplementationGroup)
				directType = DirectionalType.company;
			switch (directType)
			{
				case DirectionalType.secrecy:
				case DirectionalType.publics:
					break;
				case DirectionalType.company:
				case DirectionalType.JointImplementationGroup:
					DirectShare_com.GetDirectContent(directId, out directValue1, out directValue2);
					break;
				case DirectionalType.user:
					DirectShare_user.GetDirectContent(directId, out directValue1, out directValue2);
					break;
				case DirectionalType.role:
					DirectShare_role.GetDirectContent(directId, out directValue1, out directValue2);
					break;
				case DirectionalType.Position:
					DirectShare_Position.GetDirectContent(directId, out directValue1, out directValue2);
					break;
				case DirectionalType.MSType:
					DirectShare_MSType.GetDirectContent(directId, out directValue1, out directValue2);
					break;
				case DirectionalType.IP:
					DirectShare_IP.GetDirectContent(directId, out directValue1, out directValue2);
					break;
				case DirectionalType.Tag:
					DirectShare_Tag.GetDirectContent(directId, out directValue1, out directValue2);
					break;
				default:
					break;
			}
			return true;
		}

		/// <summary>
		/// 将DataTable里的所有记录加载到列表中
		/// </summary>
		/// <param name="dt"></param>
		/// <returns></returns>
		public static DirectShareInfo[] DataTableToArray(DataTable dt)
		{
			// The array is sized to the row count, so an empty table gives an empty array.
			DirectShareInfo[] modelList = new DirectShareInfo[dt.Rows.Count];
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
		public static DirectShareInfo DataRowToModel(DataRow Rows)
		{
			DirectShareInfo model = new DirectShareInfo();
			// ID and Type are cast directly and must not be DBNull. ReferenceCount and
			// ContentMd5Code keep the model defaults when their columns are DBNull.
			model.ID = (System.Guid)Rows["ID"];
			model.Type = (int)Rows["Type"];
			if (Rows["ReferenceCount"] != DBNull.Value)
			{
				model.ReferenceCount = (int)Rows["ReferenceCount"];
			}
			if (Rows["ContentMd5Code"] != DBNull.Value)
			{
				model.ContentMd5Code = Rows["ContentMd5Code"].ToString();
			}

			return model;
		}

		/// <summary>
		/// 从缓存得到一个对象实体
		/// </summary>
		/// <param name="ID"></param>
		/// <returns></returns>
		public static DirectShareInfo GetModelByCache(Guid ID)
		{
			//定义缓存Key
			string CacheKey = "DirectShareModel-" + ID;

			// On a cache miss the record is loaded from the database. Only non-null results are
			// stored, so an unknown ID goes to the database on every call.
			DirectShareInfo ret = NetTrmpEnvironment.InProcessCache.Get(CacheKey) as DirectShareInfo;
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
		/// <param name="ID">唯一标识</param>
		/// <param name="Type">定向类型</param>
		/// <param name="IsSearchReferenceCount">是否检索 引用次数</param>
		/// <param name="ReferenceCount">引用次数</param>
		/// <param name="IsSearchContentMd5Code">是否检索 定向内容MD5Code</param>
		/// <param name="contentMd5Code">定向内容MD5Code</param>
		/// <param name="pageInfo">分页排序信息</param>
		/// <returns></returns>

		public static System.Data.DataTable Search(Guid? ID = null, int? Type = null, bool IsSearchReferenceCount = false, int? ReferenceCount = null, bool IsSearchContentMd5Code = false, string contentMd5Code = null, TortaVia.NetTrmp.Common.Model.PageInfo pageInfo = null)
		{
			return dal.Search(ID, Type, IsSearchReferenceCount, ReferenceCount, IsSearchContentMd5Code, contentMd5Code, pageInfo);
		}

		/// <summary>
		/// 是否满足定向分享许可的 IIP 或 IActor
		/// </summary>
		/// <param name="ID"></param>
		/// <param name="Username"></param>
		/// <param name="ip"></param>
		/// <param name="CompanyID"></param>
		/// <returns></returns>
		public static bool IsInShareExIP(Guid ID, string Username, string CompanyID, uint ip = 0)
		{
			return dal.IsInShareExIP(ID, Username, CompanyID, ip);
		}

		/// <summary>
		/// 获取定向分享人员列表
		/// </summary>
		/// <param name="DirectID"></param>
		/// <param name="pageInfo"></param>
		/// <param name="RootCompanyID"></param>
		/// <param name="PeopleName"></param>
		/// <returns></returns>
		public static DataTable GetDirectSharePeople(Guid DirectID, TortaVia.NetTrmp.Common.Model.PageInfo pageInfo, string RootCompanyID = null, string PeopleName = null)
		{
			// An empty root company defaults to "0", and that value must still pass
			// Company.IsCompanyID like any other.
			if (string.IsNullOrWhiteSpace(RootCompanyID))
				RootCompanyID = "0";
			if (!Company.IsCompanyID(RootCompanyID))
				throw new ArgumentException("单位ID不合法", "RootCompanyID");
			// When paging without a sort field, the result is sorted by username ascending. The
			// caller's pageInfo object is changed in place.
			if (pageInfo != null && string.IsNullOrWhiteSpace(pageInfo.SortField1))
			{
				pageInfo.SortField1 = "[Username]";
				pageInfo.SortType1 = SortType.Asc;
			}

			return dal.GetDirectSharePeople(DirectID, pageInfo, RootCompanyID, PeopleName);
		}

		/// <summary>
		/// 获取定向分享的内容哈希值
		/// </summary>
		/// <param name="selectedValues"></param>
		/// <param name="processedValues">经过排序，去重、空白处理得到的实际值，与散列值一对一对应。</param>
		/// <returns></returns>
		public static string GetDirectShareContentMd5Code(string selectedValues, out string[] processedValues)
		{
			// Null or empty input gives the hash of an empty string and an empty value array, as
			// does input made only of separators such as "||" at the next check.
			if (string.IsNullOrEmpty(selectedValues))
			{
				processedValues = new string[0];
				return MD5.GetStringMD5Code(string.Empty);
			}

			// RemoveEmptyEntries drops empty pieces but keeps whitespace-only ones. Values are not
			// trimmed, so " a" and "a" hash differently.
			string[] splitValues = selectedValues.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
			if (splitValues.Length == 0)
			{
				processedValues = new string[0];
				return MD5.GetStringMD5Code(string.Empty);
			}

			// Sorting before Distinct makes the hash ignore order and duplicates. For example,
			// "b|a|b" and "a|b" both become "a|b". The sort uses the default string comparer.
			IEnumerable<string> distinctList = splitValues.OrderBy(id => id).Distinct();
			StringBuilder temp = new StringBuilder();

			foreach (string v in distinctList)
			{
				temp.Append(v);
				temp.Append('|');
			}

			// Removes the trailing separator. The loop ran at least once, because splitValues is
			// non-empty here.
			temp.Remove(temp.Length - 1, 1);
			// processedValues holds the same strings, in the same order, that were joined for the
			// hash.
			processedValues = distinctList.ToArray();
			return MD5.GetStringMD5Code(temp.ToString());
		}

		/// <summary>
		/// 引用 +1
		/// </summary>
		/// <param name="directId"></param>
		/// <returns></returns>
		[Obsolete("定向指定永久保留，不再减小删除")]
		public static bool IncreaseReference(Guid directId)
		{
			// Does nothing and always reports success.
			return true;
		}

		/// <summary>
		/// 引用 -1
		/// </summary>
		/// <param name="directId"></param>
		/// <returns></returns>
		[Obsolete("定向指定永久保留，不再减小删除")]
		public static bool DecreaseReference(Guid directId)
		{
			return true;
		}

		/// <summary>
		/// 更新定向分享对象Md5Code
		/// </summary>
		/// <param name="directId"></param>
		/// <param name="md5Code"></param>
		/// <returns></returns>
		public static bool UpdateMd5Code(Guid directId, string md5Code)
		{
			return dal.UpdateMd5Code(directId, md5Code);
		}


		/// <summary>
		/// 重算分享分享对象的Md5Code
		/// </summary>
		/// <param name="directId"></param>
		/// <returns></returns>
		public static bool RefreshDirectshareMd5(Guid directId)
		{
			// If the record is missing, GetDirectShareInfo leaves directValue1 empty. The hash of
			// empty content is then written by UpdateMd5Code.
			DirectionalType directType = (DirectionalType)(-1);
			string directValue1 = string.Empty;
			string directValue2 = string.Empty;

			GetDirectShareInfo(directId, out directType, out directValue1, out directValue2);

			string[] selectOut;
			// The stored pipe-joined content is sorted again while hashing, so the order in which
			// the detail rows are read does not affect the result.
			string newMd5Code = DirectShare.GetDirectShareContentMd5Code(directValue1, out selectOut);

			return UpdateMd5Code(directId, newMd5Code);
		}


		/// <summary>
		/// 读取指定定向人员的数量
		/// </summary>
		/// <param name="gDirectionID"></param>
		public static int GetUserCount(Guid gDirectionID)
		{
			string CacheKey = "directionpoeplecountcache-" + gDirectionID;
			// The count is cached as a boxed int, so a cached zero is still a hit. Misses are
			// stored with InsertSlider and the value 20.
			int? count = NetTrmpEnvironment.InProcessCache.Get(CacheKey) as int?;
			if (count.HasValue)
				return count.Value;

			count = dal.GetUserCount(gDirectionID);
			NetTrmpEnvironment.InProcessCache.InsertSlider(CacheKey, count.Value, 20);
			return count.Value;
		}

		/// <summary>
		/// 获取指定定向分享下的所有人员列表
		/// </summary>
		/// <param name="directShareId"></param>
		/// <returns></returns>
		public static List<TortaVia.NetTrmp.Common.Model.PeopleSimple> GetAllDirectSharePeopleList(Guid directShareId)
		{
			string CacheKey = "NetTrmp30.DirectShare.AllPeople." + directShareId;
			// The cached form is an XML string. Each call deserializes it, so callers get new
			// objects and changing them does not alter the cache.
			string xmlPeopeSimpleList = NetTrmpEnvironment.InProcessCache.Get(CacheKey) as string;
			if (xmlPeopeSimpleList == null)
			{
				// No paging, no root company and no name filter are passed, so the root company
				// defaults to "0" and every person of the share is fetched.
				DataTable dt = DirectShare.GetDirectSharePeople(directShareId, null, null, null);
				if (dt == null)
					return new List<TortaVia.NetTrmp.Common.Model.PeopleSimple>();
				// Only the Username column is used. The rest of each person's data comes from
				// People.GetPeopleSimpleList.
				List<string> usernames = dt.AsEnumerable().Select(a => a.Field<string>("Username")).ToList();
				List<Model.PeopleSimple> result = People.GetPeopleSimpleList(usernames, true);

				xmlPeopeSimpleList = Serializer.XMLSerializer(result);
				NetTrmpEnvironment.InProcessCache.Insert(CacheKey, xmlPeopeSimpleList);
			}

			return TortaVia.Utility.HelperClass.Serializer.XMLDeserialize<List<Model.PeopleSimple>>(xmlPeopeSimpleList);
		}

		/// <summary>
		/// 获取不在haveIn列表里面的人员
		/// </summary>
		/// <param name="directShareId">定向分享标识</param>
		/// <param name="haveIn">已经存在的人员的用户名集合</param>
		/// <param name="pageinfo">分布排序配置</param>
		/// <returns></returns>
		public static List<Model.PeopleSimple> GetNotInPeopleList(Guid directShareId, List<string> haveIn, PageInfo pageinfo)
		{
			return GetNotInPeopleList(directShareId, null, haveIn, pageinfo);
		}

		/// <summary>
		/// 获取不在haveIn列表里面的人员列表
		/// </summary>
		/// <param name="directShareId">定向分享标识</param>
		/// <param name="company">指定的单位</param>
		/// <param name="haveIn">已经存在的人员的用户名集合</param>
		/// <param name="pageinfo">分布排序配置</param>
		/// <returns></returns>
		public static List<Model.PeopleSimple> GetNotInPeopleList(Guid directShareId, string company, IEnumerable<string> haveIn, PageInfo pageinfo)
		{
			List<Model.PeopleSimple> users = GetAllDirectSharePeopleList(directShareId);
			if (!string.IsNullOrWhiteSpace(company))
			{
				string companyPrefix = company + ":";
				// Keeps people whose company ID equals the given one or starts with it plus ":".
				// For example, "12" matches "12" and "12:5" but not "123".
				users = users.FindAll(a => a.CompanyId == company || a.CompanyId.StartsWith(companyPrefix));
			}
			// Usernames are matched exactly as stored. The filtered list is then paged and sorted
			// by PeopleSimple.DoPageInfo.
			List<Model.PeopleSimple> notInUsers = users.FindAll(a => !haveIn.Contains(a.Username));
			return PeopleSimple.DoPageInfo(notInUsers, pageinfo);
		}


	}
}
