/*
 * Contract for online-session records. Exists requires a system code and login time, but Delete
 * takes the system code as nullable. UpdateLastTime touches a session by user name and system
 * code, and DoEraseOnline returns an int.
 */
using System;
using System.Data;
using TortaVia.NetTrmp.Common.Enums;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.IDAL
{
    /// <summary>
    /// 在线人员数据访问
    /// </summary>
    public interface IOnline
    {
        bool Exists(string ID, string Username, int SystemCode, string LoginTime);
        bool Add(Model.Online model);
        bool Update(Model.Online model);
        bool Delete(string ID, string Username, int? SystemCode);
        DataTable Search(bool IsSearchID, string ID, string Username, int? SystemCode, string LoginTime, string User_IP, bool IsSearchActions, string Actions, DateTime? LastTime, PageInfo pageInfo);
        bool UpdateLastTime(string Username, int SystemCode, DateTime time);
        /// <summary>
        /// Second Search filters by company, user text, login and last-operation time windows and
        /// an IP range, with any number of system codes passed last.
        /// </summary>
        DataTable Search(string companyId, string userText, DateTime minLoginTime, DateTime maxLoginTime, DateTime minLastOperateTime, DateTime maxLastOperateTime, string ipRange, PageInfo pageInfo, params SystemCode[] codelist);
        int DoEraseOnline();
    }
}
