#region Version Info
/*═════════════════════════════════════════════════════════════════════════════════
// 命名空间: TortaVia.NetTrmp.Common.BLL.QuicklyPanel
// 文 件 名：QuicklyPanel.cs
// 描    述：  本文件 QuicklyPanel 是  相关操作实现类
// 
// ═════════════════════════════════════════════════════════════════════════════════*/
#endregion
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TortaVia.NetTrmp.Common.Model;
using TortaVia.NetTrmp.Common.Model.QuicklyPanel;
using TortaVia.NetTrmp.Common.IDAL.QuicklyPanel;
using TortaVia.NetTrmp.Common.DALFactory;
using TortaVia.NetTrmp.Environment;
namespace TortaVia.NetTrmp.Common.BLL.QuicklyPanel
{
    /// <summary>
    /// QuicklyPanel相关操作实现类 
    /// </summary>
    public static class  QuicklyPanel
    {
        /// <summary>
        /// Dal对象（数据访问底层实例）
        /// </summary>
        private static readonly IQuicklyPanel dal = DataAccess.CreatDalInstace<IQuicklyPanel>();
        /// <summary>
        /// 是否存在该记录 
        /// </summary>
        public static bool Exists(Guid PanelID ) 
        {
            return dal.Exists( PanelID);
        }
        /// <summary>
        /// 增加一条数据 
        /// </summary>
        public static bool Add(TortaVia.NetTrmp.Common.Model.QuicklyPanel.QuicklyPanel model)
        {
            // Clears the cached list of all panels, so GetALLQuicklyPanel rebuilds it with the new
            // panel on its next call.
            NetTrmpEnvironment.InProcessCache.Remove("nettrmp-all-quicklypanel");
            return dal.Add( model);

        }

        /// <summary>
        /// 更新一条数据 
        /// </summary>
        public static bool Update(TortaVia.NetTrmp.Common.Model.QuicklyPanel.QuicklyPanel model)
        {
            NetTrmpEnvironment.InProcessCache.Remove("nettrmp-all-quicklypanel");
            // Both the full list and this panel's cached model are cleared before the write, so
            // neither is served from the old values.
            NetTrmpEnvironment.InProcessCache.Remove("QuicklyPanelModel-" + model.PanelID);
            return dal.Update( model);
        }

        /// <summary>
        /// 删除一条数据 
        /// </summary>
        public static bool Delete(Guid PanelID )
        {
            NetTrmpEnvironment.InProcessCache.Remove("nettrmp-all-quicklypanel");
            // Clears the same two entries as Update before the row is deleted.
            NetTrmpEnvironment.InProcessCache.Remove("QuicklyPanelModel-" + PanelID);
            return dal.Delete( PanelID);
        }

        /// <summary>
        /// 得到一个对象实体 
        /// </summary>
        public static TortaVia.NetTrmp.Common.Model.QuicklyPanel.QuicklyPanel GetModel(Guid PanelID )
        {
             // PanelID binds to Search's first parameter; the first row is returned, or null when
             // there are none.
             DataTable dt = Search(PanelID);
            if (dt.Rows.Count > 0)
            {

                return DataRowToModel(dt.Rows[0]);
            }
            return null;
        }

        /// <summary>
        /// DataTable转为Model列表
        /// </summary>
        public static TortaVia.NetTrmp.Common.Model.QuicklyPanel.QuicklyPanel [] DataTableToArray(DataTable dt)
        {
            // The array length follows the row count, so an empty table gives an empty array.
            TortaVia.NetTrmp.Common.Model.QuicklyPanel.QuicklyPanel[] Arr = new TortaVia.NetTrmp.Common.Model.QuicklyPanel.QuicklyPanel[dt.Rows.Count];
            for (int i = 0; i < Arr.Length; i++)
            {
                Arr[i] = DataRowToModel(dt.Rows[i]);
            }
            return Arr;
        }
        
        /// <summary>
        /// DataRow转为Model
        /// </summary>
        public static TortaVia.NetTrmp.Common.Model.QuicklyPanel.QuicklyPanel  DataRowToModel(DataRow Rows) 
        {
            TortaVia.NetTrmp.Common.Model.QuicklyPanel.QuicklyPanel model = new TortaVia.NetTrmp.Common.Model.QuicklyPanel.QuicklyPanel();
              // PanelID is cast directly and must not be DBNull. Every other column keeps the
              // model's default when it is DBNull.
              model.PanelID=(Guid )Rows["PanelID"];
            if (Rows["PanelName"] != DBNull.Value)
                model.PanelName = (string)Rows["PanelName"];
            if (Rows["PhotoPath"] != DBNull.Value)
                model.PhotoPath = (string)Rows["PhotoPath"];
            if (Rows["HyperLink"] != DBNull.Value)
                model.HyperLink = (string)Rows["HyperLink"];
            if (Rows["DefaultShow"] != DBNull.Value)
                model.DefaultShow = (Int32 )Rows["DefaultShow"];
            if (Rows["OrderNum"] != DBNull.Value)
                model.OrderNum = (Int32 )Rows["OrderNum"];
            if (Rows["ModuleType"] != DBNull.Value)
                model.ModuleType = (Int32 )Rows["ModuleType"];
            if (Rows["PermissionID"] != DBNull.Value)
                model.PermissionID = (string)Rows["PermissionID"];
            if (Rows["DelSign"] != DBNull.Value)
                model.DelSign = (Int32 )Rows["DelSign"];
            if (Rows["AddTime"] != DBNull.Value)
                model.AddTime = (DateTime )Rows["AddTime"];

            return model;
        }

        public static TortaVia.NetTrmp.Common.Model.QuicklyPanel.QuicklyPanel GetModelByCache(Guid PanelID)
        {            
            // Same key that Update and Delete remove. Only non-null models are stored, so an
            // unknown PanelID queries the database each time.
            string CacheKey = "QuicklyPanelModel-" + PanelID;
            object objModel = NetTrmpEnvironment.InProcessCache.Get(CacheKey);
            if (objModel == null)
            {
                objModel = GetModel(PanelID);
                if (objModel != null)
                    NetTrmpEnvironment.InProcessCache.Insert(CacheKey, objModel);
            }
            return (TortaVia.NetTrmp.Common.Model.QuicklyPanel.QuicklyPanel)objModel;
        }

        /// <summary>
        /// 查询(分页)
        /// </summary>
        public static DataTable Search(Guid? PanelID = null,
                    bool  IsSearchPanelName =false,
         string PanelName=null,
                    bool  IsSearchPhotoPath =false,
         string PhotoPath=null,
                    bool  IsSearchHyperLink =false,
         string HyperLink=null,
                    bool  IsSearchDefaultShow =false,
         int? DefaultShow=null,
                    bool  IsSearchOrderNum =false,
         int? OrderNum=null,
                    bool  IsSearchModuleType =false,
         int? ModuleType=null,
                    bool  IsSearchPermissionID =false,
         string PermissionID=null,
                    bool  IsSearchDelSign =false,
         int? DelSign=null,
                    bool  IsSearchAddTime =false,
         DateTime? AddTime=null,
            PageInfo pageInfo = null)
        {
            //调用dal的查询方法
            return dal.Search(PanelID,
            IsSearchPanelName,PanelName,
            IsSearchPhotoPath,PhotoPath,
            IsSearchHyperLink,HyperLink,
            IsSearchDefaultShow,DefaultShow,
            IsSearchOrderNum,OrderNum,
            IsSearchModuleType,ModuleType,
            IsSearchPermissionID,PermissionID,
            IsSearchDelSign,DelSign,
            IsSearchAddTime,AddTime,
            pageInfo);
        }
        public static List<TortaVia.NetTrmp.Common.Model.QuicklyPanel.QuicklyPanel> GetALLQuicklyPanel()
        {
            // Add, Update and Delete remove this key, which makes the next call here rebuild the
            // list.
            string CacheKey = "nettrmp-all-quicklypanel";

            List<TortaVia.NetTrmp.Common.Model.QuicklyPanel.QuicklyPanel> quicklyPanels = NetTrmpEnvironment.InProcessCache.Get(CacheKey) as List<TortaVia.NetTrmp.Common.Model.QuicklyPanel.QuicklyPanel>;
            if (quicklyPanels == null)
            {
                var allmoudle = Moudle.GetCachedModelList();
                // Only rows with DelSign 0 are loaded; the module list is used below to filter
                // them.
                var dt = Search(IsSearchDelSign: true, DelSign: 0);
                // A panel is kept when it has no ModuleType or when its ModuleType equals the ID
                // of a module returned by Moudle.GetCachedModelList. Example: panels with
                // ModuleType null, 5 and 8 and modules with ID 5 keep the first two. The result is
                // sorted by OrderNum, and panels with a null OrderNum sort first.
                quicklyPanels = DataTableToArray(dt).Where(item =>
                   item.ModuleType == null || allmoudle.Any(mo => mo.ID == item.ModuleType.Value)).OrderBy(item => item.OrderNum).ToList();
                // The list is stored even when empty, so an empty result is not reloaded until a
                // write removes the key.
                NetTrmpEnvironment.InProcessCache.Insert(CacheKey, quicklyPanels);
            }
            return quicklyPanels;
        }

        public static List<TortaVia.NetTrmp.Common.Model.QuicklyPanel.QuicklyPanel> GetALLQuicklyPanel(IEnumerable<int> iModuleType, bool onlydefaultshow = true)
        {
            // Filters the cached list into a new list through FindAll. With onlydefaultshow true,
            // only panels whose DefaultShow is exactly 1 pass, so a null DefaultShow is excluded.
            // A panel with a ModuleType must also have it in iModuleType. Example: DefaultShow 1
            // and ModuleType 4 with iModuleType {4} is kept. iModuleType must not be null if any
            // panel has a ModuleType.
            return GetALLQuicklyPanel().FindAll(panel => (!onlydefaultshow || panel.DefaultShow ==1) &&  (panel.ModuleType == null || iModuleType.Contains(panel.ModuleType.Value)));
        }
    }
}
