/*
 * Export subclass that fills TableValue with every member of one group for the Export base class,
 * using the filters captured by the constructor. PrepareData builds four text columns and copies
 * UserId, UserName, Sex and CompanyName from each row that GroupUser.GetGroupUsers returns.
 */
using TortaVia.NetTrmp.Common.Enums;
using TortaVia.NetTrmp.Common.Model;
using TortaVia.NetTrmp.Common.Utility.Extend;
using TortaVia.Office.Excel;
using System;
using System.Data;

namespace TortaVia.NetTrmp.Common.BLL.UserGroup
{
    public class GroupUserExport : Export
    {
        private Guid _groupId = Guid.Empty;
        private string _companyId;
        private string _userText;
        private string _sortField;
        private SortType _sortType;
        public GroupUserExport(Guid groupId, string companyId, string userText, string sortField, SortType sortType)
        {
            this._groupId = groupId;
            this._companyId = companyId;
            this._userText = userText;
            this._sortField = sortField;
            this._sortType = sortType;
        }
        protected override bool PrepareData()
        {
            var pageInfo = new PageInfo();
            pageInfo.CurrentPageIndex = 0;
            // A single page of int.MaxValue rows, so the export is not cut at a page boundary.
            pageInfo.PageSize = int.MaxValue;


            this.TableValue = new DataTable();
            this.TableValue.Columns.Add("用户名");
            this.TableValue.Columns.Add("姓名");
            this.TableValue.Columns.Add("性别");
            this.TableValue.Columns.Add("所属机构");

            // The stored company id is passed both as the company filter and as the range given to
            // GetValidCompanyId.
            DataTable dtUsers = GroupUser.GetGroupUsers(this._groupId, this._companyId, this._userText, this._companyId, this._sortField, this._sortType, pageInfo);
            if (dtUsers != null && dtUsers.Rows.Count > 0)
            {
                foreach (DataRow dr in dtUsers.Rows)
                {
                    var resultRow = this.TableValue.NewRow();
                    resultRow.SetField<object>("用户名", dr["UserId"]);
                    resultRow.SetField<object>("姓名", dr["UserName"]);
                    resultRow.SetField<object>("性别", dr["Sex"]);
                    resultRow.SetField<object>("所属机构", dr["CompanyName"]);
                    this.TableValue.Rows.Add(resultRow);
                }
            }

            // Reports success even when the group has no members, which gives a table with headers
            // only.
            return true;
        }
    }
}
