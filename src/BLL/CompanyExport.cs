/*
 * Exports the direct child companies of one parent as a four-column table of name, code, user ID
 * and state. The constructor stores the same filter and sort arguments that Company.GetSubCompanys
 * takes. PrepareData then runs that query and fills TableValue, which is inherited from Export.
 */
using System.Collections.Generic;
using System.Data;
using TortaVia.NetTrmp.Common.Enums;
using TortaVia.NetTrmp.Common.Model;
using TortaVia.Office.Excel;


namespace TortaVia.NetTrmp.Common.BLL
    {
    public class CompanyExport : Export
        {
        #region Member Variables

        private string _parentId;
        private string _searchText;
        private string _sortField;
        private SortType _sortType;

        #endregion

        #region Constructor 

        public CompanyExport(string parentId, string searchText, string sortField, SortType sortType) : base()
            {
            _parentId = parentId;
            _searchText = searchText;
            _sortField = sortField;
            _sortType = sortType;
            }

        #endregion

        #region Override Method

        /// <summary>
        /// Builds a new table on each call, with one row per child company in the order
        /// GetSubCompanys returns them. It returns true even when there are no rows.
        /// </summary>
        protected override bool PrepareData()
            {
            TableValue = new DataTable();
            TableValue.Columns.Add("机构名称");
            TableValue.Columns.Add("机构编码");
            TableValue.Columns.Add("用户ID");
            TableValue.Columns.Add("状态");

            List<Model.Company> dataList = Company.GetSubCompanys(_parentId, _searchText, _sortField, _sortType);

            foreach (var data in dataList)
                {
                DataRow row = TableValue.NewRow();
                row.SetField("机构名称", data.Name);
                row.SetField("机构编码", data.ID);
                row.SetField("用户ID", data.UserID);
                row.SetField("状态", data.State);

                TableValue.Rows.Add(row);
                }

            return true;
            }


        #endregion

        }
    }
