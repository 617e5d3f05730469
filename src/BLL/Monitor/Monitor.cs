/*
 * Business layer for exam monitoring rules, backed by an IMonitor data layer. Reads go through
 * Search. GetModelByCache keeps models in the in-process cache under a key built from MonitorID,
 * and Update clears that key before writing. FormatMomitorList and ConvertMonitor both resolve a
 * rule's Directional value into company ids and names through DirectShare. The first uses them to
 * build output models, and the second uses them to filter a tuple list by those companies.
 */
using TortaVia.Cache;
using TortaVia.NetTrmp.Common.BLL.DirectShare;
using TortaVia.NetTrmp.Common.Enums;
using TortaVia.NetTrmp.Common.IDAL.Monitor;
using TortaVia.NetTrmp.Common.Model;
using TortaVia.NetTrmp.Common.Model.Monitor;
using System;
using System.Collections.Generic;
using System.Linq;
using static TortaVia.NetTrmp.Common.Model.Monitor.Monitor;

namespace TortaVia.NetTrmp.Common.BLL.Monitor
{
    /// <summary>
    /// 监考规则信息
    /// </summary>
    public static class Monitor
    {
        /// <summary>
        /// Created once for the class, and shared by all methods.
        /// </summary>
        private static readonly IMonitor dal = DALFactory.DataAccess.CreatDalInstace<IMonitor>();
        

        /// <summary>
        /// 增加一条数据
        /// </summary>
        public static bool Add(Model.Monitor.Monitor model)
        {
            return dal.Add(model);
        }
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public static bool Update(Model.Monitor.Monitor model)
        {
            // The cached copy is removed before the update, so a later GetModelByCache does not
            // return the pre-update model from this key.
            DeleteCache(model.MonitorID);
            return dal.Update(model);
        }
        /// <summary>
        /// 删除一条数据
        /// </summary>
        public static bool Delete(Guid ProjID)
        {
            return dal.Delete(ProjID);
        }
        /// <summary>
        /// 获取实体
        /// </summary>    
        public static Model.Monitor.Monitor GetModel(Guid MonitorID,Guid? ProjID = null, int? ModelID = null)
        {
            // ModelID is passed by name because Username and Directional come before it in
            // Search's parameter list.
            List<Model.Monitor.Monitor> monitorList = Search<Model.Monitor.Monitor>(MonitorID, ProjID, ModelID: ModelID);

            // Gives the first match, or null both when the list is empty and when Search returns
            // null.
            return monitorList?.FirstOrDefault();
        }

        /// <summary>
        /// 更新监考规则之后删除缓存
        /// </summary>
        /// <param name="MonitorID"></param>
        public static void DeleteCache(Guid MonitorID)
        {
            // Must keep the same key form as GetModelByCache, or the entry it means to clear is
            // left in place.
            string cacheKey = "MonitorModel-" + MonitorID;
            NetTrmpEnvironment.InProcessCache.Remove(cacheKey);
        }


        /// <summary>
        /// 获取实体（从缓存）
        /// </summary> 
        public static Model.Monitor.Monitor GetModelByCache(Guid MonitorID, Guid? ProjID = null, int? ModelID = null)
        {
            // ProjID and ModelID do not enter the key, so calls that differ only in those values
            // share one cache entry. On a miss, GetModel supplies the value.
            string cacheKey = "MonitorModel-" + MonitorID;           
            return NetTrmpEnvironment.InProcessCache.GetOrAddCache(cacheKey, key =>
                GetModel(MonitorID, ProjID, ModelID)
            );
        }

        /// <summary>
        /// 获取符合条件数据的实体列表
        /// </summary>   
        public static List<T> Search<T>(Guid? MonitorID = null, Guid? ProjID = null, string Username = null,
                                            Guid? Directional = null, int? ModelID = null,int? DelSign = null,
                                            string Creator = null, DateTime? AddTime = null,
                                            string Editor = null, DateTime? UpdateTime = null, PageInfo pageInfo = null) where T : Model.Monitor.Monitor, new()
        {
            return dal.Search<T>(MonitorID, ProjID, Username, Directional, ModelID, DelSign,
                                 Creator, AddTime, Editor, UpdateTime, pageInfo);
        }
        /// <summary>
        /// 转换成对外接口方法一样的格式 
        /// </summary>
        /// <param name="monitorList"></param>
        /// <returns></returns>
        public static List<DirectionDataModel> FormatMomitorList(List<Common.Model.Monitor.Monitor> monitorList)
        {
            List<DirectionDataModel> DirectionData = new List<DirectionDataModel>();
            // monitorList must not be null; an empty list gives an empty result.
            foreach (var monitor in monitorList)
            {
                DirectionDataModel directionModel = new DirectionDataModel();
                directionModel.monitorId = monitor.MonitorID;
                //用户Id
                directionModel.id = monitor.Username;
                //姓名
                directionModel.name = People.GetPeopleNames(monitor.Username, '|');
                //机构信息
                DirectionalType directionalType;
                string companyId;
                string companyName;
                // GetDirectShareInfo fills the type, company id and company name from the rule's
                // Directional value; the type is not used.
                DirectShare.DirectShare.GetDirectShareInfo(monitor.Directional, out directionalType, out companyId, out companyName);
                directionModel.companyId = companyId;
                directionModel.companyName = companyName;
                DirectionData.Add(directionModel);
            }
            return DirectionData;
        }

        public static List<Tuple<string, string, string, string, int, double>> ConvertMonitor(string isMonitoring, Guid projID, string userName,int modelId, List<Tuple<string, string, string, string, int, double>> list)
        {
            // Filtering happens only for the exact string "isTrue". Any other value, including
            // null, returns the input list itself.
            if(isMonitoring == "isTrue")
            {
                List<Tuple<string, string, string, string, int, double>> newList = new List<Tuple<string, string, string, string, int, double>>();
                // Looks up the first non-deleted rule for this project, user and model.
                var monitor = Search<Common.Model.Monitor.Monitor>(ProjID: projID, Username: userName,ModelID: modelId, DelSign: 0)?.FirstOrDefault();
                // When no rule matches, the result is an empty list, not the input.
                if (monitor != null)
                {
                    //机构信息
                    DirectionalType directionalType;
                    string companyId;
                    string companyName;
                    DirectShare.DirectShare.GetDirectShareInfo(monitor.Directional, out directionalType, out companyId, out companyName);
                    // The company id string can hold several ids separated by '|'.
                    string[] arrCompanyIds = companyId.Split('|');
                    // A tuple is kept when its Item3 equals one of the ids or lies beneath it.
                    // With ids "A" and "B:C", Item3 values "A", "A:X" and "B:C:D" pass, while "AB"
                    // and "B" do not.
                    newList.AddRange(list.Where(a => arrCompanyIds.Any(item => a.Item3 == item || a.Item3.StartsWith(item + ":"))).ToList());
                }
                return newList;
            }

            return list;
        }

    }
}
