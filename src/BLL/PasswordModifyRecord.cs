/*
 * Stores and reads password-change records for users through one data-access object that all
 * methods share. Single-record reads go through Search with a single filter set. GetModelByCache
 * puts an in-process cache in front of GetModel. GetLatestRecord asks for one page of size one,
 * sorted newest first, and the two-argument Add builds a new record and saves it through the model
 * overload.
 */
using System;
using System.Collections.Generic;
using TortaVia.Cache;
using TortaVia.NetTrmp.Common.Model;
using TortaVia.NetTrmp.Common.Enums;

namespace TortaVia.NetTrmp.Common.BLL
{
	/// <summary>
	/// 密码修改记录,用于检查历史密码是否已经使用过 业务逻辑类PasswordModifyRecord 的摘要说明。
	/// </summary>
    public static class PasswordModifyRecord
	{
		/// <summary>
		/// Created by the data-access factory during static initialisation and used by every method
		/// in this class.
		/// </summary>
		private readonly static TortaVia.NetTrmp.Common.IDAL.IPasswordModifyRecord dal = TortaVia.NetTrmp.Common.DALFactory.DataAccess.CreatDalInstace<TortaVia.NetTrmp.Common.IDAL.IPasswordModifyRecord>();
		#region  BasicMethod

		/// <summary>
		/// 是否存在该记录
		/// </summary>
		public static bool Exists(Guid RecordId)
		{
			return dal.Exists(RecordId);
		}


		/// <summary>
		/// 增加一条数据
		/// </summary>
		public static bool Add(TortaVia.NetTrmp.Common.Model.PasswordModifyRecord model)
		{
			return dal.Add(model);
		}

		/// <summary>
		/// 更新一条数据
		/// </summary>
        public static bool Update(TortaVia.NetTrmp.Common.Model.PasswordModifyRecord model)
		{
			return dal.Update(model);
		}

		/// <summary>
		/// 删除一条数据
		/// </summary>
		public static bool Delete(Guid RecordId)
		{
			return dal.Delete(RecordId);
		}

		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		public static TortaVia.NetTrmp.Common.Model.PasswordModifyRecord GetModel(Guid RecordId)
		{
            // Searches by RecordId only, with no paging; the first row is returned, or null when
            // nothing matches.
            List<TortaVia.NetTrmp.Common.Model.PasswordModifyRecord> list = Search<TortaVia.NetTrmp.Common.Model.PasswordModifyRecord>(RecordId: RecordId);
            if (list.Count > 0) return list[0];
            return null;
		}

		/// <summary>
		/// 得到一个对象实体，从缓存中
		/// </summary>
        public static TortaVia.NetTrmp.Common.Model.PasswordModifyRecord GetModelByCache(Guid RecordId)
		{
			// Each record gets its own key: the Guid's string form appended to
			// "PasswordModifyRecordModel-".
			string CacheKey = "PasswordModifyRecordModel-" + RecordId;
            Model.PasswordModifyRecord objModel = NetTrmpEnvironment.InProcessCache.Get(CacheKey) as Model.PasswordModifyRecord;
			if (objModel == null)
			{
                objModel = GetModel(RecordId);
                // Only found records are cached, so a missing id reaches the data layer on every
                // call; Update and Delete here do not touch this entry.
                if (objModel != null) NetTrmpEnvironment.InProcessCache.Insert(CacheKey, objModel);
			}
			return objModel;
		}

        /// <summary>
        /// 搜索符合条件的对象
        /// </summary>
        /// <typeparam name="T">搜索返回的结果对象类型，必须是该对象的子类</typeparam>        
        public static List<T> Search<T>(Nullable<Guid> RecordId = null, bool IsSearchUserId = false,string UserId = null,
            Nullable<DateTime> CreateTime = null,
            bool IsSearchCreator = false, string Creator = null, Nullable<Int32> DelSign = null,
            PageInfo pageInfo = null) where T : TortaVia.NetTrmp.Common.Model.PasswordModifyRecord, new()
        {
            return dal.Search<T>(RecordId, IsSearchUserId, UserId, CreateTime, IsSearchCreator, Creator, DelSign,pageInfo);
        }

        /// <summary>
        /// 获取用户最近修改的一条密码记录
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public static TortaVia.NetTrmp.Common.Model.PasswordModifyRecord GetLatestRecord(string userId)
        {
            // Page index 0 and page size 1, sorted by CreateTime descending, limit the result to
            // the single newest record.
            PageInfo pageInfo = new PageInfo()
            {
                IsPage = true,
                CurrentPageIndex = 0,
                PageSize = 1,
                SortField1 = "CreateTime",
                SortType1 = SortType.desc,
            };

            Model.PasswordModifyRecord model = null;

            // IsSearchUserId is set together with UserId, and DelSign 0 matches the value the
            // two-argument Add writes; a null or empty result returns null.
            List<TortaVia.NetTrmp.Common.Model.PasswordModifyRecord> modifyRecords = Search<TortaVia.NetTrmp.Common.Model.PasswordModifyRecord>(UserId: userId,DelSign: 0, pageInfo: pageInfo,IsSearchUserId:true);
            if (modifyRecords != null && modifyRecords.Count > 0)
            {
                model = modifyRecords[0];
            }
            return model;
        }

        /// <summary>
        /// 用户密码修改记录
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="creator"></param>
        /// <returns></returns>
        public static Model.PasswordModifyRecord Add(string userId, string creator)
        {
            // Each new record gets a fresh Guid, the local time from DateTime.Now and DelSign 0,
            // so GetLatestRecord can find it.
            Model.PasswordModifyRecord model = new Model.PasswordModifyRecord()
            {
                RecordId = Guid.NewGuid(),
                UserId = userId,
                Creator = creator,
                CreateTime = DateTime.Now,
                DelSign = 0
            };
            //如果添加失败，返回null
            if(!Add(model)) model = null;
            // On success the caller gets the saved model, including its generated RecordId and
            // CreateTime.
            return model;
        }
		#endregion  BasicMethod
	}
}
