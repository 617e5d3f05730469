/*
 * Exports to Excel the users linked to one job level. The constructor stores the filter and sort
 * choices. PrepareData, overriding the Export base, checks the sort field and fetches every
 * matching row through JobLevelUser.GetJobLevelUsers in one page. It then copies four columns into
 * TableValue under Chinese headers.
 */
using TortaVia.NetTrmp.Common.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace TortaVia.NetTrmp.Common.BLL.JobLevel
{
    public class JobLevelUserExport : TortaVia.Office.Excel.Export
    {
        //所属岗位Id
        private Guid _jobLevelId = Guid.Empty;

        //所属单位ID
        private string _companyId;

        //输入查询用户名
        private string _userText;

        private string _sortField;
        private Enums.SortType _sortType;

        public JobLevelUserExport(Guid jobLevelId, string companyId, string userText, string sortField, Enums.SortType sortType)
        {
            _jobLevelId = jobLevelId;
            _companyId = companyId;
            _userText = userText;
            _sortField = sortField;
            _sortType = sortType;
        }


        protected override bool PrepareData()
        {
            PageInfo pageInfo = new PageInfo();
            List<string> sortFields = new List<string> { "userid", "username", "sex", "companyname", "createtime" };
            // The field is lowercased and checked against the list above, and anything else falls
            // back to "username". For example, "UserName" passes as "username", while "email"
            // becomes "username".
            _sortField = _sortField.ToLower();
            if (!sortFields.Contains(_sortField))
            {
                _sortField = "username";
            }
            pageInfo.SortField1 = _sortField;
            pageInfo.SortType1 = _sortType;
            // RelationId ascending breaks ties in the chosen sort.
            pageInfo.SortField2 = "RelationId";
            pageInfo.SortType2 = Enums.SortType.ASC;
            pageInfo.CurrentPageIndex = 0;
            pageInfo.PageSize = int.MaxValue;

            //创建表头
            this.TableValue = new DataTable();
            TableValue.Columns.Add("用户名");
            TableValue.Columns.Add("姓名");
            TableValue.Columns.Add("性别");
            TableValue.Columns.Add("所属机构");

            // _companyId is passed as both the companyId and the userRange argument.
            DataTable result = JobLevelUser.GetJobLevelUsers(_jobLevelId, _companyId, _userText, _companyId, pageInfo);

            if (result != null && result.Rows.Count > 0)
            {
                foreach (DataRow dr in result.Rows)
                {
                    DataRow newDr = TableValue.NewRow();
                    newDr.SetField("用户名", dr["UserId"]);
                    newDr.SetField("姓名", dr["UserName"]);
                    newDr.SetField("性别", dr["Sex"]);
                    newDr.SetField("所属机构", dr["CompanyName"]);
                    TableValue.Rows.Add(newDr);
                }
            }
            // True is returned even when no rows match, which leaves a table with headers only.
            return true;
        }
    }
}
