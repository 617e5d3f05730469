/*
 * Single-method contract that builds a resource tree as a JSON string. The rights check is
 * supplied by the caller as an int-to-bool callback.
 */
using System;

namespace TortaVia.NetTrmp.Common.IDAL
{
    /// <summary>
    /// JSON 格式资源树数据访问接口
    /// </summary>
    public interface IEsJTree
    {
        string GetJsonTree(string start, string sPid, string sTableName, bool bSelf, int nState, string username, string companyid, string peoplerange, int nResourceCountVisibilityInTreeMenu, Func<int, bool> IsHaveRight, int nRequestRole, int nFlag);
    }
}
