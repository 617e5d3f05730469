/*
 * Static business layer over an IP-range data-access object that all its methods share and that is
 * created once when the class is first used. The string-list Add turns "start-end" entries into
 * range records, with numeric bounds from IPChange.ToUint32 and a fresh SelfID for each, then
 * passes the batch to the list overload. Reads go through Search: GetModel takes the first row,
 * DataRowToModel maps its columns, and GetModelByCache keeps found models in the in-process cache
 * keyed by SelfID. GetDirectContent joins a share's ranges into one "|"-separated string and
 * returns it in both out values.
 */
using TortaVia.Cache;
using TortaVia.NetTrmp.Common.DALFactory;
using TortaVia.NetTrmp.Common.IDAL.DirectShare;
using TortaVia.NetTrmp.Common.Model;
using TortaVia.NetTrmp.Common.Model.DirectShare;
using TortaVia.Utility.StringHelper;
using System;
using System.Collections.Generic;
using System.Data;

namespace TortaVia.NetTrmp.Common.BLL.DirectShare
{
    /// <summary>
    /// IP段提供方
    /// </summary>
    public static class DirectShare_IP
    {
        /// <summary>
        /// Created once through the factory and reused by every call, so the concrete data-access
        /// type is fixed for the life of the process.
        /// </summary>
        private static readonly IDirectShare_IP dal = DataAccess.CreatDalInstace<IDirectShare_IP>();


        public static bool Exists(Guid SelfID)
        {
            return dal.Exists(SelfID);
        }


        public static bool Add(Model.DirectShare.DirectShare_IP model)
        {
            return dal.Add(model);
        }

        public static bool Add(List<Model.DirectShare.DirectShare_IP> directIps)
        {
            return dal.Add(directIps);
        }

        public static bool Add(Guid directId, List<string> selectedIPs)
        {
            //如果是IP段分享，插入IP段
            bool res = true;
            if (selectedIPs.Count > 0)
            {
                List<Model.DirectShare.DirectShare_IP> directIPs = new List<Model.DirectShare.DirectShare_IP>();
                foreach (string ip in selectedIPs)
                {
                    string[] ipArray = ip.Split('-');    
                    if (ipArray.Length == 2)//是IP段
                    {
                        uint ip1 = 0;
                        uint ip2 = 0;
                        ip1 = IPChange.ToUint32(ipArray[0]);
                        ip2 = IPChange.ToUint32(ipArray[1]);
                        var directIP = new Model.DirectShare.DirectShare_IP()
                        {
                            ID = directId,
                            SelfID = Guid.NewGuid(),
                            IP_Start = ipArray[0],
                            IP_End = ipArray[1],
                            IP_nStart = ip1,
                            IP_nEnd = ip2,
                        };
                        directIPs.Add(directIP);
                    }
                }
                //IP段分享
                res = DirectShare_IP.Add(directIPs);
            }
            return res;
        }

        public static bool Update(Model.DirectShare.DirectShare_IP model)
        {
            return dal.Update(model);
        }

        public static bool Delete(Guid SelfID)
        {
            return dal.Delete(SelfID);
        }

        public static Model.DirectShare.DirectShare_IP GetModel(Guid SelfID)
        {
            // Only SelfID is set, and every other filter keeps its null or false default.
            DataTable dt = Search(SelfID: SelfID);
            if (dt.Rows.Count > 0)
            {
                return DataRowToModel(dt.Rows[0]);
            }

            return null;
        }

        public static Model.DirectShare.DirectShare_IP[] DataTableToArray(DataTable dt)
        {
            // The array is sized to the row count, so an empty table gives an empty array, not
            // null.
            Model.DirectShare.DirectShare_IP[] modelList = new Model.DirectShare.DirectShare_IP[dt.Rows.Count];

            for (var i = 0; i < modelList.Length; i++)
            {
                modelList[i] = DataRowToModel(dt.Rows[i]);
            }

            return modelList;
        }

        public static Model.DirectShare.DirectShare_IP DataRowToModel(DataRow Rows)
        {
            var obj = new Model.DirectShare.DirectShare_IP();
            // SelfID, IP_nStart and IP_nEnd are cast with no DBNull check, so a null in any of
            // them throws InvalidCastException. ID and the text ends stay at their defaults when
            // null.
            obj.SelfID = (Guid)Rows["SelfID"];
            if (Rows["ID"] != DBNull.Value) obj.ID = (Guid)Rows["ID"];
            obj.IP_nStart = (long)Rows["IP_nStart"];
            obj.IP_nEnd = (long)Rows["IP_nEnd"];
            //string
            if (Rows["IP_Start"] != DBNull.Value) obj.IP_Start = (string)Rows["IP_Start"];
            if (Rows["IP_End"] != DBNull.Value) obj.IP_End = (string)Rows["IP_End"];
            return obj;
        }

        public static Model.DirectShare.DirectShare_IP GetModelByCache(Guid SelfID)
        {

            var CacheKey = "DirectShare_IPModel-" + SelfID.ToString();
            var objModel = NetTrmpEnvironment.InProcessCache.Get(CacheKey) as Model.DirectShare.DirectShare_IP;
            // A lookup that finds nothing is not cached, so a missing SelfID reaches the database
            // on every call.
            if (objModel == null)
            {
                objModel = GetModel(SelfID);
                if (objModel != null)
                    NetTrmpEnvironment.InProcessCache.Insert(CacheKey, objModel);
            }
            return objModel;
        }


        public static DataTable Search(Guid? SelfID = null, bool IsSearchID = false, Guid? ID = null, long? IP_nStart = null, long? IP_nEnd = null, bool IsSearchIP_Start = false, string IP_Start = null, bool IsSearchIP_End = false, string IP_End = null, PageInfo pageInfo = null)
        {
            // Arguments are forwarded unchanged and in the same order, and the data layer decides
            // how the IsSearch flags apply.
            return dal.Search(SelfID, IsSearchID, ID, IP_nStart, IP_nEnd, IsSearchIP_Start, IP_Start, IsSearchIP_End, IP_End, pageInfo);
        }




        /// <summary>
        /// 获取共享明细
        /// </summary>
        /// <param name="directId"></param>
        /// <param name="directValue1"></param>
        /// <param name="directValue2"></param>
        public static void GetDirectContent(Guid directId, out string directValue1, out string directValue2)
        {
            // Both outputs start empty, so callers get "" when the share has no ranges.
            directValue1 = string.Empty;
            directValue2 = string.Empty;

            // Filters by the owning share ID, with IsSearchID set so that ID is used.
            var dtIP = DirectShare_IP.Search(ID: directId, IsSearchID: true);
            //IP段
            if (dtIP != null && dtIP.Rows.Count > 0)
            {
                foreach (DataRow row in dtIP.Rows)
                {

                    directValue1 += row["IP_Start"].ToString() + "-" + row["IP_End"].ToString() + "|";
                }
                directValue1 = directValue1.TrimEnd('|');
            }
            //value2==value1
            directValue2 = directValue1;
        }
    }
}
