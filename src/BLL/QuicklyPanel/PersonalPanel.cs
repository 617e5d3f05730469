/*
 * Business layer for a user's personal quick-panel entries. Create, update, delete and search
 * calls pass straight to an IPersonalPanel data-access object. Reads come back as DataTables and
 * are turned into models by DataRowToModel. GetMyselfPanelInfo joins the user's saved entries with
 * the quick-panel catalogue and returns the panels themselves in saved order. InsertBathInfo goes
 * the other way: it turns an ordered list of panel IDs into entries and hands them to the data
 * layer in one batch.
 */
using TortaVia.Cache;
using TortaVia.NetTrmp.Common.IDAL.QuicklyPanel;
using TortaVia.NetTrmp.Common.Model;
using TortaVia.NetTrmp.Common.Model.QuicklyPanel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace TortaVia.NetTrmp.Common.BLL.QuicklyPanel
{
    /// <summary>
    /// PersonalPanel
    /// </summary>
    public static class PersonalPanel
    {
        /// <summary>
        /// Created once when the class is first used, and shared by every method here.
        /// </summary>
        private static readonly IPersonalPanel dal = DALFactory.DataAccess.CreatDalInstace<IPersonalPanel>();

        public static bool Exists(Guid ID)
        {
            return dal.Exists(ID);
        }

        public static bool Add(Model.QuicklyPanel.PersonalPanel model)
        {
            return dal.Add(model);
        }

        public static bool Update(Model.QuicklyPanel.PersonalPanel model)
        {
            return dal.Update(model);
        }

        public static bool Delete(Guid ID)
        {

            return dal.Delete(ID);
        }

        public static Model.QuicklyPanel.PersonalPanel GetModel(Guid ID)
        {
            // Only the ID filter is set, so only the first matching row becomes a model, and no
            // row gives null.
            DataTable ls = Search(ID: ID);
            if (ls.Rows.Count > 0)
                return DataRowToModel(ls.Rows[0]);
            else
                return null;
        }
        //用于DATATable转实体类之一
        public static Model.QuicklyPanel.PersonalPanel[] DataTableToArray(DataTable dt)
        {
            // Builds one model per row in table order, so an empty table gives an empty array.
            Model.QuicklyPanel.PersonalPanel[] rel = new Model.QuicklyPanel.PersonalPanel[dt.Rows.Count];
            for (int i = 0; i < rel.Length; i++)
                rel[i] = DataRowToModel(dt.Rows[i]);
            return rel;
        }
        //用于DATATable转实体类之二
        public static Model.QuicklyPanel.PersonalPanel DataRowToModel(DataRow Rows)
        {
            Model.QuicklyPanel.PersonalPanel model = new Model.QuicklyPanel.PersonalPanel();
            // ID is cast without a DBNull check, so a null ID column throws. The other fields keep
            // their defaults when their column is DBNull. The casts unbox, so the columns must
            // hold exactly Guid, string or int.
            model.ID = (Guid)Rows["ID"];
            if (Rows["Username"] != DBNull.Value)
               model.Username = (string)Rows["Username"];
            if (Rows["PanelID"] != DBNull.Value)
               model.PanelID = (Guid)Rows["PanelID"];
            if (Rows["OrderNum"] != DBNull.Value)
               model.OrderNum = (int)Rows["OrderNum"];
            if (Rows["ModuleType"] != DBNull.Value)
               model.ModuleType =  (int)Rows["ModuleType"];
            return model;
        }

        public static Model.QuicklyPanel.PersonalPanel GetModelByCache(Guid ID)
        {
            // Only models that were found get inserted, so a missing ID goes to the database on
            // every call.
            string CacheKey = "tdcom_PersonalPanelModel-" + ID;
            object objModel = NetTrmpEnvironment.InProcessCache.Get(CacheKey) as Model.QuicklyPanel.PersonalPanel;
            if (objModel == null)
            {
                objModel = GetModel(ID);
                if (objModel != null)
                    NetTrmpEnvironment.InProcessCache.Insert(CacheKey, objModel);
            }
            return (Model.QuicklyPanel.PersonalPanel)objModel;
        }

        public static DataTable Search(Guid? ID = null, bool IsSearchUsername = false, string Username = null, bool IsSearchPanelID = false, Guid? PanelID = null, bool IsSearchOrderNum = false, int? OrderNum = null, bool IsSearchModuleType = false, int? ModuleType = null, PageInfo pageInfo = null)
        {
            // Each IsSearch flag is passed on together with its value. ID has no flag of its own.
            return dal.Search(ID: ID, IsSearchUsername: IsSearchUsername, Username: Username, IsSearchPanelID: IsSearchPanelID, PanelID: PanelID, IsSearchOrderNum: IsSearchOrderNum, OrderNum: OrderNum, IsSearchModuleType: IsSearchModuleType, ModuleType: ModuleType, pageInfo: pageInfo);
        }

        /// <summary>
        /// 获取个人面板信息
        /// </summary>
        public static List<Model.QuicklyPanel.QuicklyPanel> GetMyselfPanelInfo(string sCuruserName, IEnumerable<int> iModuleType)
        {
            // Reads every entry saved under this username.
            Model.QuicklyPanel.PersonalPanel[] ls = DataTableToArray(Search(IsSearchUsername: true, Username: sCuruserName));

            var list =
                        (from my in ls
                         join pan in QuicklyPanel.GetALLQuicklyPanel(iModuleType, false) on my.PanelID equals (Guid?)pan.PanelID
                         where my != null
                         orderby my.OrderNum
                         select pan
                         ).ToList(); //获得个人快捷面板信息
            return list;
        }
        /// <summary>
        /// 批量插入数据(先删除，再插入)
        /// </summary>
        /// <param name="sPanelIDs"></param>
        /// <param name="sCuruserName"></param>
        public static bool InsertBathInfo(IList<Guid> sPanelIDs, IEnumerable<int> moudletype,string sCuruserName)
        {
            // The whole catalogue, with no module-type filter, is used to check each ID and to
            // read its ModuleType.
            List<Model.QuicklyPanel.QuicklyPanel> allPanelList = QuicklyPanel.GetALLQuicklyPanel();
            List<Model.QuicklyPanel.PersonalPanel> addData = new List<Model.QuicklyPanel.PersonalPanel>();
            for (int i = 0; i < sPanelIDs.Count; i++)
            {
                var panelId = sPanelIDs[i];
                Model.QuicklyPanel.QuicklyPanel find = allPanelList.Find(a => a.PanelID == panelId);
                // Unknown IDs are skipped but still use up their index, so OrderNum follows the
                // input position. IDs [A, X, B] with X unknown give A order 0 and B order 2.
                if (find == null)
                    continue;
                addData.Add(new Model.QuicklyPanel.PersonalPanel()
                {
                    ID = Guid.NewGuid(),
                    ModuleType = find.ModuleType,
                    OrderNum = i,
                    PanelID = panelId,
                    Username = sCuruserName
                });
            }
            // The module types and username go along with the new entries, and the data layer
            // handles them as one batch.
            return dal.InsertBathInfo(addData, moudletype, sCuruserName);
        }
    }

}
