/*
 * Contract for login history keyed by a GUID. Search takes login and logout times as strings.
 * GetLoginTime returns an int for one user name, GetLoginInfo returns four-part tuples for a year
 * and company, and GetPeopleLoginInfo reads a time window under a root company.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.IDAL
{
    /// <summary>
    /// 登录日志数据访问
    /// </summary>
    public interface ILoginLog
    {
        bool Exists(Guid Auto_ID);
        bool Add(Model.LoginLog model);
        bool Update(Model.LoginLog model);
        bool Delete(Guid Auto_ID);
        DataTable Search(Guid? Auto_ID, string Username, int? SystemCode, string LoginTime, string User_IP, bool IsSearchLogoutTime, string LogoutTime, PageInfo pageInfo);
        int GetLoginTime(string UserName);
        Tuple<string, string, int, int>[] GetLoginInfo(int year, string CompanyID);
        List<Tuple<string, string, int>> GetPeopleLoginInfo(DateTime timestart, DateTime timeend, string rootcompay);
    }
}
