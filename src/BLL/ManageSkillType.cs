/*
 * Business layer for a tree of manage-skill types, each with an MSId, an MSText and a ParentMSId,
 * where an empty ParentMSId marks a root. A node's full text is the colon-joined chain of MSText
 * values from root to node, such as "A:B:C". GetModelByText walks such a path down from the root
 * one segment at a time through the (text, parent) lookup, and GetFullMSText climbs parent ids to
 * rebuild the path. Both directions go through the shared in-process cache under different key
 * prefixes, while inserts, updates, deletes, moves and child listings go straight to the
 * data-access object.
 */
using System;
using System.Data;
using System.Collections.Generic;
using TortaVia.NetTrmp.Common.Model;
using TortaVia.NetTrmp.Common.Enums;
using TortaVia.Office;
using TortaVia.Cache;

namespace TortaVia.NetTrmp.Common.BLL
{
	/// <summary>
	/// ManageSkillType
	/// </summary>
	public class ManageSkillType
	{
		/// <summary>
		/// A static data-access object shared by all methods; instances made with the public
		/// constructor carry no state of their own.
		/// </summary>
		private readonly static TortaVia.NetTrmp.Common.IDAL.IManageSkillType dal = TortaVia.NetTrmp.Common.DALFactory.DataAccess.CreatDalInstace<TortaVia.NetTrmp.Common.IDAL.IManageSkillType>();
		public ManageSkillType()
		{ }
		#region  BasicMethod

		/// <summary>
		/// 是否存在该记录
		/// </summary>
		public static bool Exists(Guid MSId)
		{
			return dal.Exists(MSId);
		}

		#region 保护级缓存
		public static Model.ManageSkillType GetModel(Guid MSId)
		{
			return dal.GetModel(MSId);
		}

		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		public static Model.ManageSkillType GetCachedModel(Guid MSId)
		{
			// The "CachedModel-", "CachedMSModelByText-", "CacheModel-" and "FullMSText-" prefixes
			// keep the four caches in this class apart.
			var CacheKey = "CachedModel-" + MSId;
			object objModel = NetTrmp.Environment.NetTrmpEnvironment.InProcessCache.Get(CacheKey);
			if (objModel == null)
			{
				try
				{
					// An exception from the lookup is swallowed: objModel stays null, so the
					// method returns null and caches nothing.
					objModel = dal.GetModel(MSId);
					if (objModel != null)
					{
						NetTrmp.Environment.NetTrmpEnvironment.InProcessCache.Insert(CacheKey, objModel);
					}
				}
				catch { }
			}
			return (Model.ManageSkillType)objModel;
		}
		#endregion

		public static Model.ManageSkillType GetModelByText(string fullMSText)
		{
			Model.ManageSkillType ManageSkillModel = null;
			// Leading and trailing spaces and colons are dropped, so ":A:B:" becomes "A:B".
			fullMSText = fullMSText.Trim(' ', ':');
			if (!string.IsNullOrEmpty(fullMSText))
			{
				var mstexts = fullMSText.Split(':');
				foreach (var mstext in mstexts)
				{
					// The first segment is looked up under Guid.Empty, as a root, and each later
					// segment under the MSId found for the one before it; for "A:B", A is found
					// under Guid.Empty, then B under A's MSId.
					var parentmsid = ManageSkillModel == null ? Guid.Empty : ManageSkillModel.MSId;
					ManageSkillModel = GetModel(mstext, parentmsid);
					// The walk stops at the first segment not found, so any unknown segment makes
					// the whole path return null.
					if (ManageSkillModel == null) break;
				}
			}
			return ManageSkillModel;
		}

		public static List<Model.ManageSkillType> GetModelListByTexts(string mstexts)
		{
			List<Model.ManageSkillType> mss = new List<Model.ManageSkillType>();
			// The input is a '|'-separated list of full paths; spaces and bars at the ends are
			// trimmed first.
			mstexts = mstexts.Trim(' ', '|');
			string[] mss_texts = mstexts.Split('|');
			foreach (string mstext in mss_texts)
			{
				var ms = GetCachedModelByText(mstext);
				// Null results are skipped, and a model the list already Contains is added only
				// once.
				if (ms != null && !mss.Contains(ms))
				{
					mss.Add(ms);
				}
			}
			return mss;
		}

		/// <summary>
		/// 得到一个对象实体，从缓存中。
		/// </summary>
		public static Model.ManageSkillType GetCachedModelByText(string fullMSText)
		{
			fullMSText = fullMSText.Trim(' ', ':');
			var CacheKey = "CachedMSModelByText-" + fullMSText;
			object objModel = NetTrmp.Environment.NetTrmpEnvironment.InProcessCache.Get(CacheKey);
			if (objModel == null)
			{
				try
				{
					objModel = GetModelByText(fullMSText);
					if (objModel != null)
					{
						NetTrmp.Environment.NetTrmpEnvironment.InProcessCache.Insert(CacheKey, objModel);
					}
				}
				catch { }
			}
			return (Model.ManageSkillType)objModel;
		}
		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		public static Model.ManageSkillType GetModel(string mstext, Guid parentMSId)
		{
			// The text and the parent id are joined without a separator to form the key.
			var CacheKey = "CacheModel-" + mstext + parentMSId;
			object objModel = NetTrmp.Environment.NetTrmpEnvironment.InProcessCache.Get(CacheKey);
			if (objModel == null)
			{
				try
				{
					objModel = dal.GetModel(mstext, parentMSId);
					if (objModel != null)
					{
						NetTrmp.Environment.NetTrmpEnvironment.InProcessCache.Insert(CacheKey, objModel);
					}
				}
				catch { }
			}
			return (Model.ManageSkillType)objModel;
		}

		/// <summary>
		/// 获取该Skill的名称路径。
		/// </summary>
		/// <param name="msId">The Id of Skill</param>
		/// <returns>Full Path of Manage Type</returns>
		public static string GetFullMSText(Guid msId)
		{


			string result = string.Empty;
			Model.ManageSkillType model = null;
			// Each pass prepends the node's text and moves to its parent, stopping at a missing
			// node or a root. For C under B under root A the result grows "C:", "B:C:", "A:B:C:",
			// and the trim gives "A:B:C"; an unknown msId gives an empty string.
			do
			{
				model = GetCachedModel(msId);
				if (model != null)
				{
					result = model.MSText + ":" + result;
					msId = model.ParentMSId;
				}
			} while (model != null && model.ParentMSId != Guid.Empty);
			result = result.TrimEnd(':');
			return result;
		}

		/// <summary>
		/// 获取该Skill的名称路径。
		/// </summary>
		/// <param name="msId">The Id of Skill</param>
		/// <returns>Full Path of Manage Type</returns>
		public static string GetCachedFullMSText(Guid msId)
		{
			// The finished path string is cached, so a later rename of an ancestor is not seen
			// here while this entry remains.
			string CacheKey = "FullMSText-" + msId;
			object name = NetTrmp.Environment.NetTrmpEnvironment.InProcessCache.Get(CacheKey);
			if (name == null)
			{
				try
				{
					name = GetFullMSText(msId);
					if (name != null)
					{
						NetTrmp.Environment.NetTrmpEnvironment.InProcessCache.Insert(CacheKey, name);
					}
				}
				catch { }
			}
			return name.ToString();
		}



		/// <summary>
		/// 根据父节点循环获取子节点集合
		/// </summary>
		/// <param name="gParentId">父节点</param>
		public static DataTable GetListByParentId(Guid gParentId)
		{
			return dal.GetListByParentId(gParentId);
		}

		/// <summary>
		/// 增加一条数据
		/// </summary>
		public static bool Add(Model.ManageSkillType model) { return dal.Add(model); }
		/// <summary>
		/// 增加一条数据
		/// </summary>
		public static bool Add(Model.ManageSkillType model, bool bAutoSetOrderIndex) { return dal.Add(model, bAutoSetOrderIndex); }
		/// <summary>
		/// 更新一条数据
		/// </summary>
		public static bool Update(Model.ManageSkillType model) { return dal.Update(model); }
		/// <summary>
		/// 删除一条数据
		/// </summary>
		public static bool Delete(Guid MSId) { return dal.Delete(MSId); }



		/// <summary>
		/// 转换到数组
		/// </summary>
		public static List<Model.ManageSkillType> DataTableToList(DataTable dt)
		{
			List<Model.ManageSkillType> modelList = new List<Model.ManageSkillType>();
			// Each of the ten columns is set only when its string form is non-empty, so DBNull
			// leaves the model's default; every column must exist in the table, or the indexer
			// throws.
			int rowsCount = dt.Rows.Count;
			if (rowsCount > 0)
			{
				Model.ManageSkillType model;
				for (int n = 0; n < rowsCount; n++)
				{
					model = new Model.ManageSkillType();
					if (dt.Rows[n]["MSId"].ToString() != "")
					{
						model.MSId = new Guid(dt.Rows[n]["MSId"].ToString());
					}
					if (dt.Rows[n]["MSText"].ToString() != "")
					{
						model.MSText = dt.Rows[n]["MSText"].ToString();
					}
					if (dt.Rows[n]["ParentMSId"].ToString() != "")
					{
						model.ParentMSId = new Guid(dt.Rows[n]["ParentMSId"].ToString());
					}
					if (dt.Rows[n]["CountReference"].ToString() != "")
					{
						model.CountReference = int.Parse(dt.Rows[n]["CountReference"].ToString());
					}
					if (dt.Rows[n]["OrderIndex"].ToString() != "")
					{
						model.OrderIndex = int.Parse(dt.Rows[n]["OrderIndex"].ToString());
					}
					if (dt.Rows[n]["CreateTime"].ToString() != "")
					{
						model.CreateTime = DateTime.Parse(dt.Rows[n]["CreateTime"].ToString());
					}
					if (dt.Rows[n]["UpdateTime"].ToString() != "")
					{
						model.UpdateTime = DateTime.Parse(dt.Rows[n]["UpdateTime"].ToString());
					}
					if (dt.Rows[n]["Creator"].ToString() != "")
					{
						model.Creator = dt.Rows[n]["Creator"].ToString();
					}
					if (dt.Rows[n]["DeleteSign"].ToString() != "")
					{
						model.DeleteSign = int.Parse(dt.Rows[n]["DeleteSign"].ToString());
					}
					if (dt.Rows[n]["QueryId"].ToString() != "")
					{
						model.QueryId = dt.Rows[n]["QueryId"].ToString();
					}

					modelList.Add(model);
				}
			}
			return modelList;
		}


		/// <summary>
		/// 添加Manage Type (如果不存在的话)
		/// </summary>
		public static TortaVia.NetTrmp.Common.Model.ManageSkillType AddNotExist(string strMSText)
		{
			// The whole string goes to GetModelByText, so a colon path is matched as a chain from
			// the root.
			var model = GetModelByText(strMSText);
			if (model == null)
			{
				model = new Model.ManageSkillType();
				model.MSId = Guid.NewGuid();
				// The new node takes the whole string as its MSText, while ParentMSId keeps its
				// default; Add is called with bAutoSetOrderIndex true.
				model.MSText = strMSText;
				model.CountReference = 0;
				if (!Add(model, true))
				{
					// A failed insert returns null rather than the unsaved model.
					model = null;
				}
			}
			return model;
		}
		/// <summary>
		/// 移动一个节点
		/// </summary>
		/// <param name="nIdxSrc">原来的索引</param>
		/// <param name="nIdxTarget">需要移动到的索引</param>
		public static bool Move(Guid gMSId, int nIdxSrc, int nIdxTarget) { return dal.Move(gMSId, nIdxSrc, nIdxTarget); }
		#endregion  BasicMethod
	}
}
