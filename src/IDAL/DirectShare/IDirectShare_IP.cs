/*
 * Contract for the IP ranges attached to a directed share. Each range is addressed by its own
 * SelfID and can be added singly or as a list. Search takes the range ends both as numbers and as
 * strings, and each string end has its own IsSearch flag.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.IDAL.DirectShare
{
    /// <summary>
    /// 定向共享IP段数据访问
    /// </summary>
    public interface IDirectShare_IP
    {
        bool Exists(Guid SelfID);
        bool Add(Model.DirectShare.DirectShare_IP model);
        bool Add(List<Model.DirectShare.DirectShare_IP> directIps);
        bool Update(Model.DirectShare.DirectShare_IP model);
        bool Delete(Guid SelfID);
        DataTable Search(Guid? SelfID, bool IsSearchID, Guid? ID, long? IP_nStart, long? IP_nEnd, bool IsSearchIP_Start, string IP_Start, bool IsSearchIP_End, string IP_End, PageInfo pageInfo);
    }
}
