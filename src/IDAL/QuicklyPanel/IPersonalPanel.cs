/*
 * Declares storage for each user's quick panel entries, keyed by Guid, with a paged search using
 * paired IsSearch flags and a batch save.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.IDAL.QuicklyPanel
{
    /// <summary>
    /// 个人快捷面板数据访问接口
    /// </summary>
    public interface IPersonalPanel
    {
        bool Exists(Guid ID);
        bool Add(Model.QuicklyPanel.PersonalPanel model);
        bool Update(Model.QuicklyPanel.PersonalPanel model);
        bool Delete(Guid ID);
        DataTable Search(Guid? ID, bool IsSearchUsername, string Username, bool IsSearchPanelID, Guid? PanelID,
            bool IsSearchOrderNum, int? OrderNum, bool IsSearchModuleType, int? ModuleType, PageInfo pageInfo);
        /// <summary>
        /// Batch insert that takes the rows, a set of module type ints and the current user's name.
        /// </summary>
        bool InsertBathInfo(List<Model.QuicklyPanel.PersonalPanel> addData, IEnumerable<int> moudletype, string sCuruserName);
    }
}
