/*
 * Stores each user's quick-panel entries in PersonalPanel, with the basic keyed operations coming
 * from KeyedTable on the ID column. Search filters and pages the rows. InsertBathInfo replaces a
 * user's panels for a set of module types by deleting first and then inserting.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TortaVia.NetTrmp.Common.IDAL.QuicklyPanel;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 个人快捷面板数据访问类
    /// </summary>
    public class PersonalPanel : KeyedTable<Model.QuicklyPanel.PersonalPanel, Guid>, IPersonalPanel
    {
        public PersonalPanel() : base("ID")
        {
        }

        public DataTable Search(Guid? ID, bool IsSearchUsername, string Username, bool IsSearchPanelID, Guid? PanelID,
            bool IsSearchOrderNum, int? OrderNum, bool IsSearchModuleType, int? ModuleType, PageInfo pageInfo)
        {
            var filter = new Filter().Eq("ID", ID).Flag(IsSearchUsername, "Username", Username).Flag(IsSearchPanelID, "PanelID", PanelID)
                .Flag(IsSearchOrderNum, "OrderNum", OrderNum).Flag(IsSearchModuleType, "ModuleType", ModuleType);
            // OrderNum comes first and ID breaks ties, so rows with equal OrderNum still page in a
            // fixed order.
            return Db.Select("PersonalPanel", filter, pageInfo, "OrderNum, ID");
        }

        /// <summary>
        /// 先删除用户在这些模块下的面板，再插入 addData
        /// </summary>
        public bool InsertBathInfo(List<Model.QuicklyPanel.PersonalPanel> addData, IEnumerable<int> moudletype, string sCuruserName)
        {
            // Rows with a null ModuleType are deleted too, whatever moudletype holds; an empty
            // moudletype removes only those null rows.
            Db.Execute("delete from PersonalPanel where Username = @p0 and (ModuleType = any(@p1) or ModuleType is null)", sCuruserName, moudletype.ToArray());
            // Count runs Insert once per panel and tallies the true results, so the method returns
            // true only if every insert succeeded. An empty addData returns true, and a failed
            // insert does not bring back the deleted rows.
            return addData.Count(panel => Db.Insert("PersonalPanel", panel)) == addData.Count;
        }
    }
}
