/*
 * Contract for per-user search history. A record is identified by RecordID, UserName, SearchText
 * and CreatTime together. Search and GetList take the same filters: Search returns a typed array
 * and GetList returns a DataTable. GetListRecently takes a user name and a top count.
 */
using System;
using System.Data;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.IDAL.GlobalSearch
{
    /// <summary>
    /// 用户搜索记录数据访问
    /// </summary>
    public interface IRecord
    {
        bool Exists(Guid RecordID, string UserName, string SearchText, DateTime? CreatTime);
        bool Add(Model.GlobalSearch.Record model);
        bool Update(Model.GlobalSearch.Record model);
        bool Delete(Guid RecordID, string UserName, string SearchText, DateTime? CreatTime);
        T[] Search<T>(Guid? RecordID, string UserName, string RelaName, string CompnayID, bool IsSearchSearchText, string SearchText, DateTime? CreatTime, int? DelSign, PageInfo pageInfo) where T : Model.GlobalSearch.Record, new();
        DataTable GetList(Guid? RecordID, string UserName, string RelaName, string CompnayID, bool IsSearchSearchText, string SearchText, DateTime? CreatTime, int? DelSign, PageInfo pageInfo);
        DataTable GetListRecently(string userName, int top);
    }
}
