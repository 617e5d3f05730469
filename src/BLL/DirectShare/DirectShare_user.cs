/*
 * Links a share ID to usernames through a shared data-access object. Usernames are passed through
 * as strings with no parsing or filtering. GetModel maps the first Search row, and GetModelByCache
 * keeps found models in the in-process cache. No write method here clears that cache.
 * GetDirectContent returns parallel "|"-joined usernames and real names, and DeleteUser removes
 * one username from a share.
 */
using TortaVia.Cache;
using TortaVia.NetTrmp.Common.DALFactory;
using TortaVia.NetTrmp.Common.IDAL.DirectShare;
using TortaVia.NetTrmp.Common.Model;
using TortaVia.NetTrmp.Common.Model.DirectShare;
using System;
using System.Collections.Generic;
using System.Data;

namespace TortaVia.NetTrmp.Common.BLL.DirectShare
{
    //用户提供方
    public static class DirectShare_user
    {
        private static readonly IDirectShare_user dal = DataAccess.CreatDalInstace<IDirectShare_user>();

        public static bool Exists(Guid directId, string userId)
        {
            return dal.Exists(directId, userId);
        }


        /// <summary>
        /// The list goes to the data layer as given, so empty strings or duplicates are not
        /// filtered here.
        /// </summary>
        public static bool Add(Guid directId, List<string> userIds)
        {
            return dal.Add(directId, userIds);
        }

        public static int DeleteByDirectId(Guid directId)
        {
            return dal.DeleteByDirectId(directId);
        }


        public static Model.DirectShare.DirectShare_user GetModel(Guid ID)
        {
            DataTable dt = Search(ID: ID);
            if (dt.Rows.Count > 0)
            {
                return DataRowToModel(dt.Rows[0]);
            }

            return null;
        }

        public static Model.DirectShare.DirectShare_user[] DataTableToArray(DataTable dt)
        {
            Model.DirectShare.DirectShare_user[] modelList = new Model.DirectShare.DirectShare_user[dt.Rows.Count];

            for (var i = 0; i < modelList.Length; i++)
            {
                modelList[i] = DataRowToModel(dt.Rows[i]);
            }

            return modelList;
        }

        public static Model.DirectShare.DirectShare_user DataRowToModel(DataRow Rows)
        {
            var obj = new Model.DirectShare.DirectShare_user();
            obj.ID = (Guid)Rows["ID"];
            // Username is cast with no DBNull check, so a null username throws.
            obj.Username = (string)Rows["Username"];
            return obj;
        }

        public static Model.DirectShare.DirectShare_user GetModelByCache(Guid ID)
        {

            var CacheKey = "DirectShare_userModel-" + ID.ToString();
            var objModel = NetTrmpEnvironment.InProcessCache.Get(CacheKey) as Model.DirectShare.DirectShare_user;
            if (objModel == null)
            {
                objModel = GetModel(ID);
                if (objModel != null)
                    NetTrmpEnvironment.InProcessCache.Insert(CacheKey, objModel);
            }
            return objModel;
        }


        public static DataTable Search(Guid? ID = null, string Username = null, PageInfo pageInfo = null)
        {
            return dal.Search(ID, Username, pageInfo);
        }



        public static void GetDirectContent(Guid directId, out string directValue1, out string directValue2)
        {
            directValue1 = string.Empty;
            directValue2 = string.Empty;

            // The content query supplies both Username and RealName for each user on the share.
            var dtUser = dal.GetDirectContent(directId);

            //用户
            if (dtUser != null && dtUser.Rows.Count > 0)
            {
                foreach (DataRow row in dtUser.Rows)
                {
                    directValue1 += row["Username"].ToString() + "|";
                    // A null RealName adds an empty segment, so the two strings keep the same
                    // number of parts.
                    directValue2 += row["RealName"].ToString() + "|";       
                }
                directValue1 = directValue1.TrimEnd('|');
                directValue2 = directValue2.TrimEnd('|');
            }
        }


        //删除
        public static bool DeleteUser(Guid directId, string sUsername)
        {
            // Returns the data layer's success flag for removing that single username from the
            // share.
            return dal.DeleteUser(directId, sUsername);
        }



    }
}
