/*
 * Import handler for an Excel sheet of red-packet recipients. GetColomns supplies the expected
 * column headers from a field-to-header map, and CheckData uses the same map to turn the sheet
 * into PocketPeopleInfo rows. CheckData first strips blank trailing rows and records an error for
 * each failed conversion. It then converts the rows to ImportPeopleModel in peopleinexcel and
 * checks each name against the person record for its username. SavaData writes nothing and reports
 * success.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TortaVia.NetTrmp.Common.Model;
using TortaVia.NetTrmp.Common.Model.RedPocket;
using TortaVia.Office.Excel;
using TortaVia.Utility.HelperClass;
using TortaVia.Utility.Process;

namespace TortaVia.NetTrmp.Common.BLL.RedPocket
{
    /// <summary>
    /// 自定义导入窗体，红包人员表
    /// </summary>
    public sealed class PocketPeopleImport : TortaVia.Office.Excel.Import
    {

            /// <summary>
            /// 是否删除未在Excel中存在的人员
            /// </summary>
            public bool DeleteCombo = false;
            public string Username = string.Empty;
            #region

            /// <summary>
            /// Field-to-header map set by GetColomns and reused by CheckData for the conversion, so
            /// GetColomns has to run first.
            /// </summary>
            private Dictionary<string, string> reflect = null;
            private List<PocketPeopleInfo> _peopleinexcel = null;
            public List<ImportPeopleModel> peopleinexcel = null;

        /// <summary>
        /// 设置Excel与实体类相关系
        /// </summary>
        protected override string[] GetColomns()
        {
            // Maps field names to sheet headers. Only the header texts (the values) are returned.
            reflect = PocketPeopleInfo.GetReflect();
            //设置Excel的列，以映射到实体类

            return reflect.Values.ToArray();
        }

        /// <summary>
        /// 校验部分
        /// </summary>
        protected override bool CheckData()
        {
            if (!base.CheckData()) return false;
            // Walks up from the last row, removing rows whose every cell is null, empty or
            // whitespace. It stops at the first row with any content, so blank rows in the middle
            // are kept.
            for (int i = DataInExcel.Rows.Count - 1; i >= 0; i--)
            {
                bool isNullEmpt = true;
                foreach (DataColumn col in DataInExcel.Columns)
                {
                    isNullEmpt = isNullEmpt && string.IsNullOrWhiteSpace(DataInExcel.Rows[i][col]?.ToString());
                }
                if (isNullEmpt)
                {
                    DataInExcel.Rows.RemoveAt(i);
                    
                }
                else
                {
            break;
                }
            }
            List<KeyValuePair<int, string>> ls = null;
            // Each pair handed back in ls gives the row number stored as IntValue and the column
            // header named in the message.
            _peopleinexcel = ClassAndTable.DataTableToEntities<PocketPeopleInfo>(DataInExcel, reflect, ref ls);
            //用于更新界面检验时红的显示的字段
            foreach (var keyValuePair in ls)
                Errors.Add(new ErrorInfo { ErrorCode = -1, IntValue = keyValuePair.Key, ShowMessage = string.Format("列“{0}”数据格式转换失败", keyValuePair.Value) });
            PeopleArrangement();
            peopleinexcel =PocketPeopleInfo.ToBonusList(_peopleinexcel);

            // Starts at 1 and counts rows in peopleinexcel order. The message shows rowIndex + 1.
            int rowIndex = 1;
            //在插入人员时，进行对比插入，当姓名与用户名不匹配时，所求的值为空，报错
            foreach (ImportPeopleModel pe in peopleinexcel)
            {
                string username = pe.Username;
                // An unknown username gives a null name, which differs from any non-null sheet
                // name, so that row is reported too.
                if (pe.Name != People.GetModel(username)?.Name)
                {
                    Errors.Add(new ErrorInfo { ErrorCode = -1, IntValue = rowIndex, ShowMessage = string.Format("列“{0}”人员姓名与用户名无法对应", rowIndex + 1) });
                }
                rowIndex++;

            }
            // Any conversion error or name mismatch makes the check fail.
            return Errors.Count == 0;
        }
        private void PeopleArrangement()
        {
            foreach (var peopleinexcel in _peopleinexcel)
            {
            }
        }

        protected override bool SavaData()
        {
            return true;
        }
            private class PocketPeopleInfo
            {
            public string Username;
            public string Name;
            public double Integral;
            public double Price;




            /// <summary>
            /// Keys are the public field names of this class, and values are the sheet headers.
            /// </summary>
            public static Dictionary<string, string> GetReflect()
                {
                    Dictionary<string, string> dic = new Dictionary<string, string>();
                    dic.Add("Username", "用户名");
                    dic.Add("Name", "姓名");
                    dic.Add("Integral", "分数");
                    dic.Add("Price", "红包金额");
                    return dic;
                }
                /// <summary>
                /// Copies the four fields one to one, keeping list order.
                /// </summary>
                public static List<ImportPeopleModel> ToBonusList(IEnumerable<PocketPeopleInfo> oldlist)
                {
                    List<ImportPeopleModel> newlist = new List<ImportPeopleModel>();
                    foreach (PocketPeopleInfo o in oldlist)
                    {
                        ImportPeopleModel n = new ImportPeopleModel();
                            n.Username = o.Username;
                            n.Name = o.Name;
                            n.Integral = o.Integral;
                            n.Price = o.Price;
                            newlist.Add(n);
                        

                    }
                    return newlist;
                }
            }
        #endregion
    }
}
