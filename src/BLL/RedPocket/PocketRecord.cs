/*
 * Static business-layer wrapper for pocket records that passes each call through to an
 * IPocketRecord data-access object. Searches take the same filters in two forms: Search<T> returns
 * typed models and GetList returns a DataTable. GetModel and GetModelByCache look up a single
 * record by its Id through Search<T>.
 */
using TortaVia.Cache;
using TortaVia.NetTrmp.Common.IDAL.RedPocket;
using TortaVia.NetTrmp.Common.Model;
using TortaVia.NetTrmp.Common.Model.RedPocket;
using System;
using System.Data;

namespace TortaVia.NetTrmp.Common.BLL.RedPocket
{
    /// <summary>
    /// PocketRecord
    /// </summary>
    public static class PocketRecord
    {
        /// <summary>
        /// Created once on first use and shared by all methods.
        /// </summary>
        private static readonly IPocketRecord dal = DALFactory.DataAccess.CreatDalInstace<IPocketRecord>();

        public static bool Exists(Guid Id)
        {
            return dal.Exists(Id);
        }

        public static bool Add(Model.RedPocket.PocketRecord model)
        {
            return dal.Add(model);
        }

        public static bool Update(Model.RedPocket.PocketRecord model)
        {
            return dal.Update(model);
        }

        public static bool Delete(Guid Id)
        {

            return dal.Delete(Id);
        }

        public static Model.RedPocket.PocketRecord GetModel(Guid Id)
        {
            // Only the Id filter is set. The first match is returned, or null when there is none.
            var ls = Search<Model.RedPocket.PocketRecord>(Id: Id);
            if (ls.Length > 0)
                return ls[0];
            else
                return null;
        }

        public static Model.RedPocket.PocketRecord GetModelByCache(Guid Id)
        {
            // Only records that were found are cached, so a missing Id reaches the database on
            // every call.
            string CacheKey = "PocketRecordModel-" + Id;
            object objModel = NetTrmpEnvironment.InProcessCache.Get(CacheKey) as Model.RedPocket.PocketRecord;
            if (objModel == null)
            {
                objModel = GetModel(Id);
                if (objModel != null)
                    NetTrmpEnvironment.InProcessCache.Insert(CacheKey, objModel);
            }
            return (Model.RedPocket.PocketRecord)objModel;
        }

        /// <summary>
        /// T may be PocketRecord or a subtype with a parameterless constructor. Each IsSearch flag
        /// travels with its value, and filters left unset stay null.
        /// </summary>
        public static T[] Search<T>(Guid? Id = null, Guid? AppId = null, DateTime? payDate = null, string outBizNo = null, bool IsSearchpayFundOrderId = false, string payFundOrderId = null, string Username = null, int? DeleteSign = null, bool IsSearchAddTime = false, DateTime? AddTime = null, string Creator = null, PageInfo pageInfo = null) where T : Model.RedPocket.PocketRecord, new()
        {
            return dal.Search<T>(Id: Id, AppId: AppId, payDate: payDate, outBizNo: outBizNo, IsSearchpayFundOrderId: IsSearchpayFundOrderId, payFundOrderId: payFundOrderId, Username: Username, DeleteSign: DeleteSign, IsSearchAddTime: IsSearchAddTime, AddTime: AddTime, Creator: Creator, pageInfo: pageInfo);
        }
        /// <summary>
        /// Takes the same filters as Search&lt;T&gt; but returns the data layer's DataTable instead
        /// of models.
        /// </summary>
        public static DataTable GetList(Guid? Id = null, Guid? AppId = null, DateTime? payDate = null, string outBizNo = null, bool IsSearchpayFundOrderId = false, string payFundOrderId = null, string Username = null, int? DeleteSign = null, bool IsSearchAddTime = false, DateTime? AddTime = null, string Creator = null, PageInfo pageInfo = null)
        {
            return dal.GetList(Id: Id, AppId: AppId, payDate: payDate, outBizNo: outBizNo, IsSearchpayFundOrderId: IsSearchpayFundOrderId, payFundOrderId: payFundOrderId, Username: Username, DeleteSign: DeleteSign, IsSearchAddTime: IsSearchAddTime, AddTime: AddTime, Creator: Creator, pageInfo: pageInfo);
        }
    }

}
