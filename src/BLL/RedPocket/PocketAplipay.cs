/*
 * Stores and reads a user's payment-account binding, keyed by user name. Add and Update encode the
 * account field on the caller's model before the data call, then decode it back, so the caller
 * still sees plain text afterwards. Reads go through Search, and GetModelByCache keeps found
 * models in the in-process cache keyed on the user name.
 */
using TortaVia.NetTrmp.Common.Enums;
using TortaVia.NetTrmp.Common.Model;
using System;
using System.Data;
using PocketAplipayModel = TortaVia.NetTrmp.Common.Model.RedPocket.PocketAplipay;
using TortaVia.NetTrmp.Common.IDAL.RedPocket;
using TortaVia.NetTrmp.Environment;
using TortaVia.Cache;
using TortaVia.NetTrmp.Common.DALFactory;

namespace TortaVia.NetTrmp.Common.BLL.RedPocket
{
    /// <summary>
    /// 支付宝绑定
    /// </summary>
    public static class PocketAplipay
    {

        //产生数据接口类实例DAL<IPocketAplipay>
        private static readonly IPocketAplipay dal = DataAccess.CreatDalInstace<IPocketAplipay>();

        #region  BasicMethod

        /// <summary>
        /// 判断某记录是否存在
        /// </summary>
        /// <param name="Username">绑定人员</param>
        public static bool Exists(string Username)
        {
            return dal.Exists(Username);
        }

        /// <summary>
        /// 增加一条记录
        /// </summary>
        /// <param name="model">数据模型</param>
        public static bool Add(PocketAplipayModel model)
        {
            // The model passed in is changed in place. A null or empty account is left untouched,
            // and the data layer stores it as given.
            if (!String.IsNullOrEmpty(model.AplipayAccount))
            {
                model.AplipayAccount = UserInfoEncode(model.AplipayAccount);
            }
            // If dal.Add throws, the decode step below never runs, and the caller's model keeps
            // the encoded account.
            var rel = dal.Add(model);
            // The check runs on the encoded value. Decode restores the caller's text only if
            // Decode reverses Encode for every non-empty input.
            if (!String.IsNullOrEmpty(model.AplipayAccount))
            {
                model.AplipayAccount = UserInfoDecode(model.AplipayAccount);
            }
            return rel;
        }

        /// <summary>
        /// 更新一条记录
        /// </summary>
        /// <param name="model">数据模型</param>
        public static bool Update(PocketAplipayModel model)
        {
            // Update uses the same encode, save, decode sequence as Add, with the same in-place
            // change to the caller's model.
            if (!String.IsNullOrEmpty(model.AplipayAccount))
            {
                model.AplipayAccount = UserInfoEncode(model.AplipayAccount);
            }
            var rel = dal.Update(model);
            if (!String.IsNullOrEmpty(model.AplipayAccount))
            {
                model.AplipayAccount = UserInfoDecode(model.AplipayAccount);
            }
            return rel;
        }

        /// <summary>
        /// 删除一条记录
        /// </summary>
        /// <param name="Username">绑定人员</param>
        public static bool Delete(string Username)
        {
            return dal.Delete(Username);
        }

        /// <summary>
        /// 得到数据模型
        /// </summary>
        /// <param name="Username">绑定人员</param>
        public static PocketAplipayModel GetModel(string Username)
        {
            // The model comes back exactly as Search returns it. No UserInfoDecode is applied in
            // this method.
            var list = Search<PocketAplipayModel>(Username: Username);

            if (list.Length > 0) return list[0];
            else return null;
        }

        /// <summary>
        /// 得到数据模型
        /// </summary>
        /// <param name="Username">绑定人员</param>
        public static PocketAplipayModel GetModelByCache(string Username)
        {
            // The key is built by concatenation, so a null Username gives the bare prefix
            // "PocketAplipayModel-".
            string CacheKey = "PocketAplipayModel-" + Username;
            PocketAplipayModel model = NetTrmpEnvironment.InProcessCache.Get(CacheKey) as PocketAplipayModel;
            if (model == null)
            {
                model = GetModel(Username);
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
        public static T[] Search<T>(int? DeleteSign = null, bool IsSearchAddTime = false, DateTime? AddTime = null, string Creator = null, string Username = null, bool IsSearchName = false, string Name = null, bool IsSearchAplipayAccount = false, string AplipayAccount = null, PageInfo pageInfo = null) where T : PocketAplipayModel, new()
        {
            // The AplipayAccount filter value is forwarded without being encoded here.
            return dal.Search<T>(DeleteSign, IsSearchAddTime, AddTime, Creator, Username, IsSearchName, Name, IsSearchAplipayAccount, AplipayAccount, pageInfo);
        }

        /// <summary>
        /// 获得查询的数据列表
        /// </summary>
        public static DataTable GetList(int? DeleteSign = null, bool IsSearchAddTime = false, DateTime? AddTime = null, string Creator = null, string Username = null, bool IsSearchName = false, string Name = null, bool IsSearchAplipayAccount = false, string AplipayAccount = null, PageInfo pageInfo = null)
        {
            return dal.GetList(DeleteSign, IsSearchAddTime, AddTime, Creator, Username, IsSearchName, Name, IsSearchAplipayAccount, AplipayAccount, pageInfo);
        }

        /// <summary>
        /// Thin wrapper over DeEnCode.Encode. Add and Update rely on UserInfoDecode being its exact
        /// inverse.
        /// </summary>
        private static string UserInfoEncode(string info)
        {
            return TortaVia.Utility.EnDeCryption.DeEnCode.Encode(info);
        }

        private static string UserInfoDecode(string info)
        {
            return TortaVia.Utility.EnDeCryption.DeEnCode.Decode(info);
        }

        #endregion 扩展方法
    }
}
