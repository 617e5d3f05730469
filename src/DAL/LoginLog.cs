/*
 * Data access for login records. The base keyed on Auto_ID handles single rows, and Search filters
 * and pages. Three queries count logins: overall per user, per user and month for a company tree
 * in one year, and per user over a time range. The statistics cast LoginTime to timestamp, so its
 * text must parse as a time.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TortaVia.NetTrmp.Common.IDAL;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 登录日志数据访问类（LoginTime 为文本，统计时按时间解析）
    /// </summary>
    public class LoginLog : KeyedTable<Model.LoginLog, Guid>, ILoginLog
    {
        public LoginLog() : base("Auto_ID")
        {
        }

        public DataTable Search(Guid? Auto_ID, string Username, int? SystemCode, string LoginTime, string User_IP, bool IsSearchLogoutTime, string LogoutTime, PageInfo pageInfo)
        {
            var filter = new Filter().Eq("Auto_ID", Auto_ID).Eq("Username", Username).Eq("SystemCode", SystemCode)
                .Eq("LoginTime", LoginTime).Eq("User_IP", User_IP).Flag(IsSearchLogoutTime, "LogoutTime", LogoutTime);
            return Db.Select("LoginLog", filter, pageInfo);
        }

        public int GetLoginTime(string UserName)
        {
            // Counts every login row of the user, with no time limit; Convert handles the integer
            // type that count(*) returns.
            return Convert.ToInt32(Db.Scalar("select count(*) from LoginLog where Username = @p0", UserName));
        }

        public Tuple<string, string, int, int>[] GetLoginInfo(int year, string CompanyID)
        {
            // The company condition takes the company and every ID below it in the ':' path, so
            // 'A' matches 'A' and 'A:B' but not 'AB'. The year range is half-open: year Y runs
            // from Y-01-01 up to, but not including, (Y+1)-01-01. In the group by, 2 refers to the
            // month column.
            var dt = Db.Query("select l.Username, extract(month from l.LoginTime::timestamp)::int as Month, count(*)::int as Times"
                + " from LoginLog l join People p on p.Username = l.Username"
                + " where (p.Company = @p0 or p.Company like @p0 || ':%') and l.LoginTime::timestamp >= @p1 and l.LoginTime::timestamp < @p2"
                + " group by l.Username, 2 order by l.Username, 2", CompanyID, new DateTime(year, 1, 1), new DateTime(year + 1, 1, 1));
            // Each tuple holds username, the year as text, month 1 to 12 and count; a month with
            // no logins gives no tuple.
            return dt.Rows.Cast<DataRow>()
                .Select(r => Tuple.Create((string)r["Username"], year.ToString(), (int)r["Month"], (int)r["Times"])).ToArray();
        }

        public List<Tuple<string, string, int>> GetPeopleLoginInfo(DateTime timestart, DateTime timeend, string rootcompay)
        {
            // between includes both ends, unlike the half-open year range; the counts are grouped
            // by each user's own company within the root's tree.
            var dt = Db.Query("select l.Username, p.Company, count(*)::int as Times"
                + " from LoginLog l join People p on p.Username = l.Username"
                + " where (p.Company = @p0 or p.Company like @p0 || ':%') and l.LoginTime::timestamp between @p1 and @p2"
                + " group by l.Username, p.Company order by p.Company, l.Username", rootcompay, timestart, timeend);
            return dt.Rows.Cast<DataRow>()
                .Select(r => Tuple.Create((string)r["Username"], (string)r["Company"], (int)r["Times"])).ToList();
        }
    }
}
