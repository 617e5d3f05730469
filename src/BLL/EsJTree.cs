/*
 * Passes every argument for building a JSON resource tree, including the caller's right-check
 * delegate, unchanged to a data-access object that a factory creates once. The data layer returns
 * the string.
 */
using System;
using TortaVia.NetTrmp.Common.IDAL;
using TortaVia.NetTrmp.Common.DALFactory;
using TortaVia.NetTrmp.Common.Model;
using Model = TortaVia.NetTrmp.Common.Model;
using TortaVia.NetTrmp.Environment;


namespace TortaVia.NetTrmp.Common.BLL
{
    /// <summary>
    /// 公用业务逻辑类 esJTree 的摘要说明。
    /// </summary>
    public class EsJTree
    {
        private static readonly IEsJTree dal = DataAccess.CreatDalInstace<IEsJTree>();
        
        //获取JSON格式的资源树
        public static string GetJsonTree(string start, string sPid, string sTableName, bool bSelf, int nState, string username, string companyid, string peoplerange, int nResourceCountVisibilityInTreeMenu, Func<int, bool> IsHaveRight, int nRequestRole, int nFlag)
        {
            // IsHaveRight is passed as a delegate, so the data layer decides when to call it and
            // how often.
            return dal.GetJsonTree(start, sPid, sTableName, bSelf, nState, username, companyid, peoplerange, nResourceCountVisibilityInTreeMenu, IsHaveRight, nRequestRole, nFlag);
           
        }
    }
}
