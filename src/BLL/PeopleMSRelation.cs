/*
 * Links users to manage-skill entries by username and skill id, passing storage calls to a
 * data-access object shared by the class. GetModelByCache puts an in-process cache in front of
 * single-row reads. The username queries return a DataTable, which DataTableToList turns into
 * models. GetRelatedMSTexts resolves each relation's MSId to its full text through ManageSkillType
 * and joins the texts with '|', and SaveRelation accepts Guids or strings, dropping strings that
 * do not parse.
 */
using System;
using System.Data;
using System.Collections.Generic;
using TortaVia.Cache;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.BLL
{
    /// <summary>
    /// 人员训练管理技能关系 业务逻辑类PeopleMSRelation 的摘要说明。
    /// </summary>
    public class PeopleMSRelation
    {
        private readonly static TortaVia.NetTrmp.Common.IDAL.IPeopleMSRelation dal =
            TortaVia.NetTrmp.Common.DALFactory.DataAccess.CreatDalInstace<TortaVia.NetTrmp.Common.IDAL.IPeopleMSRelation>();
        public PeopleMSRelation()
        { }
        #region  BasicMethod

        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public static bool Exists(Guid relationId)
        {
            return dal.Exists(relationId);
        }

        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public static bool Exists(string userId, Guid msId)
        {
            return dal.Exists(userId, msId);
        }


        /// <summary>
        /// 增加一条数据
        /// </summary>
        public static bool Add(TortaVia.NetTrmp.Common.Model.PeopleMSRelation model)
        {
            return dal.Add(model);
        }

        public static TortaVia.NetTrmp.Common.Model.PeopleMSRelation AddRelation(string userId, Guid msId)
        {
            return dal.AddRelation(userId, msId);
        }
        
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public static bool Update(TortaVia.NetTrmp.Common.Model.PeopleMSRelation model)
        {
            return dal.Update(model);
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public static bool Delete(Guid RelationId)
        {

            return dal.Delete(RelationId);
        }
        /// <summary>
        /// 批量删除数据
        /// </summary>
        public static bool DeleteList(string relationIds)
        {
            return dal.DeleteList(relationIds);
        }


        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public static TortaVia.NetTrmp.Common.Model.PeopleMSRelation GetModel(Guid relationId)
        {

            return dal.GetModel(relationId);
        }

        /// <summary>
        /// 得到一个对象实体，从缓存中
        /// </summary>
        public static TortaVia.NetTrmp.Common.Model.PeopleMSRelation GetModelByCache(Guid relationId)
        {

            // The key is the relation id appended to "PeopleMSRelationModel-", one entry per
            // relation.
            string CacheKey = "PeopleMSRelationModel-" + relationId;
            object objModel = NetTrmpEnvironment.InProcessCache.Get(CacheKey);
            if (objModel == null)
            {
                // Any exception from the data layer is swallowed, so a failed lookup looks like a
                // missing record: null is returned, nothing is cached, and the next call tries
                // again.
                try
                {
                    objModel = dal.GetModel(relationId);
                    if (objModel != null)
                    {
                        NetTrmpEnvironment.InProcessCache.Insert(CacheKey, objModel);
                    }
                }
                catch { }
            }
            // The cached object is cast directly, so this key must only ever hold a
            // PeopleMSRelation.
            return (TortaVia.NetTrmp.Common.Model.PeopleMSRelation)objModel;
        }


        /// <summary>
        /// Needs RelationId, Username and MSId columns. DBNull cells convert to empty strings and
        /// leave the model's defaults, while a non-empty value that is not a Guid makes new Guid
        /// throw FormatException.
        /// </summary>
        public static List<TortaVia.NetTrmp.Common.Model.PeopleMSRelation> DataTableToList(DataTable dt)
        {
            List<TortaVia.NetTrmp.Common.Model.PeopleMSRelation> modelList = new List<TortaVia.NetTrmp.Common.Model.PeopleMSRelation>();
            int rowsCount = dt.Rows.Count;
            if (rowsCount > 0)
            {
                TortaVia.NetTrmp.Common.Model.PeopleMSRelation model;
                for (int n = 0; n < rowsCount; n++)
                {
                    model = new TortaVia.NetTrmp.Common.Model.PeopleMSRelation();
                    if (!string.IsNullOrEmpty(dt.Rows[n]["RelationId"].ToString()))
                    {
                        model.RelationId = new Guid(dt.Rows[n]["RelationId"].ToString());
                    }
                    if (!string.IsNullOrEmpty(dt.Rows[n]["Username"].ToString()))
                    {
                        model.Username = dt.Rows[n]["Username"].ToString();
                    }
                    if (!string.IsNullOrEmpty(dt.Rows[n]["MSId"].ToString()))
                    {
                        model.MSId = new Guid(dt.Rows[n]["MSId"].ToString());
                    }
                    modelList.Add(model);
                }
            }
            return modelList;
        }

        public static DataTable GetListByUsername(string userId) 
        {
            return dal.GetListByUsername(userId);
        }

        public static List<TortaVia.NetTrmp.Common.Model.PeopleMSRelation> GetModelListByUsername(string userId)
        {
            // The DataTable from GetListByUsername must not be null, because DataTableToList reads
            // its Rows at once.
            return DataTableToList(GetListByUsername(userId));
        }

        /// <summary>
        /// 获取用户关联的训练管理技能信息，如果存在，则用竖线连接
        /// </summary>
        /// <param name="userId">用户名</param>
        /// <returns>多个管理技能信息使用竖线分割</returns>
        public static string GetRelatedMSTexts(string userId)
        {
            var relations = GetModelListByUsername(userId);
            string combinedGTMSTypeTexts = string.Empty;
            foreach (TortaVia.NetTrmp.Common.Model.PeopleMSRelation relation in relations)
            {
                // Null or empty texts are skipped so they add no separators; texts "A", "" and "B"
                // build "A|B|" before trimming.
                string gtmsTypeText = ManageSkillType.GetCachedFullMSText(relation.MSId);
                if (!string.IsNullOrEmpty(gtmsTypeText))
                {
                    combinedGTMSTypeTexts += gtmsTypeText + "|";
                }
            }
            // Removes every trailing '|', so "A|B|" becomes "A|B"; a user with no relations gets
            // an empty string.
            combinedGTMSTypeTexts = combinedGTMSTypeTexts.TrimEnd('|');
            return combinedGTMSTypeTexts;
        }

        public static DataTable GetListByMSId(Guid msId)
        {
            return dal.GetListByMSId(msId);
        }
        #endregion  BasicMethod

        /// <summary>
        /// 保存教员管理技能
        /// </summary>
        /// <param name="userId">教员id</param>
        /// <param name="mstypeIds">管理技能id列表</param>
        /// <returns></returns>
        public static int SaveRelation(string userId, List<Guid> mstypeIds)
        {
            // Returns the count reported by the data layer for the saved relations.
            return dal.SaveRelation(userId, mstypeIds);
        }

        /// <summary>
        /// 保存教员管理技能
        /// </summary>
        /// <param name="userId">教员id</param>
        /// <param name="mstypeIds">管理技能id列表</param>
        /// <returns></returns>
        public static int SaveRelation(string userId, IEnumerable<string> mstypeIds)
        {
            // Strings that are not valid Guids are dropped without error, so {"bad", a valid id}
            // saves only the valid id. An empty or all-invalid input still calls SaveRelation,
            // with an empty list.
            List<Guid> mstypeIdList = new List<Guid>();
            foreach (var item in mstypeIds)
            {
                Guid id;
                //如果转换成功，则添加到List中
                if (Guid.TryParse(item, out id))
                {
                    mstypeIdList.Add(id);
                }
            }
            //保存关系
            return SaveRelation(userId, mstypeIdList);
        }

        /// <summary>
        /// 删除已经创建的关系
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public static int RemoveRelations(string userId)
        {
            // Returns the data layer's count of relations removed for this user.
            return dal.RemoveRelation(userId);
        }
    }
}
