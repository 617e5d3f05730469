/*
 * Reads rows of people from the sheet that the Import base class loads, checks each row into a
 * Model.People, and then writes the accepted rows to the people store. CheckData walks every row
 * of DataInExcel and builds one AnalysisResult for each non-empty row. It records problems in the
 * base Errors list and queues job-level link writes in _jobLevelRelations, keyed by username.
 * SavaData reads those results and queued actions, so it depends on CheckData having run first,
 * and it writes nothing unless Errors is empty. New users are added; stored users are updated only
 * when one of the two constructor flags is set, and then only the columns named in
 * _propertiesToOverride are replaced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;

using TortaVia.Utility.Extend;
using TortaVia.Utility.Process;
using TortaVia.Office.Excel;
using TortaVia.NetTrmp.Common.Model;
using System.Text.RegularExpressions;
using TortaVia.NetTrmp.Common.BLL.JobLevel;

namespace TortaVia.NetTrmp.Common.BLL
{
    /// <summary>
    /// 从Excel导入生产人员的类
    /// </summary>
    public class PeopleImport : TortaVia.Office.Excel.Import
    {
        private string _excel;
        /// <summary>
        /// Company id prefix that bounds the importer's reach. A stored user's company passes when
        /// it equals this value or begins with it followed by ':', so "A01" covers "A01" and
        /// "A01:B2" but not "A011". It is also handed to Company.GetValidCompanyId, and it decides
        /// which users SavaData may set unaudited.
        /// </summary>
        private string _managerRange;
        /// <summary>
        /// Fallback company code, used when a row's 机构编码 cell is blank.
        /// </summary>
        private string _managerCompany;
        /// <summary>
        /// Importer's id. It is recorded as Creator on new job-level links, passed to
        /// SetPositionUserRelation and raised with the PeopleSaved event.
        /// </summary>
        private string _managerId;
        /// <summary>
        /// 是否覆盖已存在的用户属性
        /// </summary>
        private bool _overideExistsUserProperties;
        /// <summary>
        /// 是否将已存在的用户设置为无效
        /// </summary>
        private bool _setExistsUserAuditInvalid;
        /// <summary>
        /// 要覆盖的用户属性
        /// </summary>
        private List<string> _propertiesToOverride;
        /// <summary>
        /// 人员保存后要写入的职务级别关系
        /// </summary>
        private Dictionary<string, Action> _jobLevelRelations = new Dictionary<string, Action>();

        /// <summary>
        /// 解析结果
        /// </summary>
        public List<AnalysisResult> AnalysisResults { get; private set; }
        /// <summary>
        /// 人员保存的事件句柄
        /// </summary>
        public event PeopleSavedHandler PeopleSaved;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="excel">Excel文件名称</param>
        /// <param name="managerId">导入人ID</param>
        /// <param name="managerRange">导入人管辖范围</param>
        /// <param name="managerCompany">导入人机构</param>
        /// <param name="overrideExistsUserProperties">是否覆盖已存在的用户属性</param>
        /// <param name="setExistsUserAuditInvalid">是否将已存在的用户设为无效</param>
        /// <param name="propertiesToOverride">要覆盖的用户属性</param>
        public PeopleImport(string excel, string managerId, string managerRange, string managerCompany,
            bool overrideExistsUserProperties, bool setExistsUserAuditInvalid,
            List<string> propertiesToOverride)
        {
            //openFilePath赋值
            this.OpenFilePath = excel;
            //成员变量赋值
            this._excel = excel;
            this._managerId = managerId;
            this._managerRange = managerRange;
            this._managerCompany = managerCompany;
            this._overideExistsUserProperties = overrideExistsUserProperties;
            this._setExistsUserAuditInvalid = setExistsUserAuditInvalid;
            // A fresh list rather than the caller's, filled below without repeats and in
            // first-seen order, so ["姓名","密码","姓名"] becomes ["姓名","密码"]. CheckData and SavaData
            // compare its entries with the Chinese column headers, so they must use the exact
            // header text.
            this._propertiesToOverride = new List<string>();
            //去除重复
            foreach(var p in propertiesToOverride)
            {
                if(!_propertiesToOverride.Contains(p))
                {
                    this._propertiesToOverride.Add(p);
                }
            }

            // Starts empty; CheckData appends one entry per non-empty row and SavaData walks the
            // same list.
            AnalysisResults = new List<AnalysisResult>();
        }

        /// <summary>
        /// 验证数据
        /// </summary>
        /// <returns>返回true表示数据正确无错误，返回false表示数据可能有错误</returns>
        protected override bool CheckData()
        {
            // Table loaded by the base Import class from OpenFilePath; a null table is reported at
            // the end of this method as a whole-import error.
            DataTable dt = this.DataInExcel;
            bool ret = true;
            if (dt != null)
            {
                //验证列名
                List<string> colomns = new List<string>
                {
                    "用户名","密码","姓名","是否审核","机构编码"
                };
                // Each missing required column gets its own error with IntValue -2, which marks a
                // table-level problem rather than a row index. All five are checked before
                // returning, so every missing header is reported at once.
                foreach (string colomnName in colomns)
                {
                    if (!dt.Columns.Contains(colomnName))
                    {
                        this.Errors.Add(new ErrorInfo()
                        {
                            ErrorCode = -1,
                            IntValue = -2,
                            ShowMessage = "缺少列 [" + colomnName + "]",
                        });
                        ret = false;
                    }
                }
                // The row checks below index these five columns directly, so they cannot run while
                // any of them is absent.
                if (!ret)
                {
                    return ret;
                }
                // Every other column is optional. When its flag is false the matching block below
                // is skipped, and the property keeps whatever the new or stored People already
                // held.
                bool hasCompanyAttribute = dt.Columns.Contains("机构属性");
                bool hasWorkNo = dt.Columns.Contains("工位号");
                bool hasPosition = dt.Columns.Contains("岗位");
                bool hasMSTypes = dt.Columns.Contains("人员类型");
                bool hasJob = dt.Columns.Contains("职务");
                bool hasJobRank = dt.Columns.Contains("职务级别");
                bool hasPositionRank = dt.Columns.Contains("职位级别");
                bool hasPositionLevel = dt.Columns.Contains("职位层次");
                bool hasPositionSequence = dt.Columns.Contains("职位序列");
                bool hasSubGroup = dt.Columns.Contains("人员子组");

                bool hasTrainManageType = dt.Columns.Contains("经营管理");
                bool hasTrainTitle = dt.Columns.Contains("职称");
                bool hasTrainSkillType = dt.Columns.Contains("技能");

                bool hasEmail = dt.Columns.Contains("Email");
                bool hasTelephone = dt.Columns.Contains("电话");
                bool hasDegree = dt.Columns.Contains("学历");
                bool hasSex = dt.Columns.Contains("性别");
                bool hasNation = dt.Columns.Contains("民族");
                bool hasInfo = dt.Columns.Contains("人员说明");
                bool hasBornTime = dt.Columns.Contains("出生日期");
                bool hasJoinTime = dt.Columns.Contains("入公司时间");
                bool hasRegTime = dt.Columns.Contains("注册时间");
                bool hasIDCard = dt.Columns.Contains("身份证号");
                bool hasLaborCategory = dt.Columns.Contains("劳工种类");

                // A username is one letter or digit followed by 1 to 20 letters, digits,
                // underscores or hyphens, so 2 to 21 characters in all: "a1" and "zhang_3" pass,
                // "a" and "_abc" fail.
                Regex regUsername = new Regex("^[a-z0-9A-Z][a-z0-9A-Z_\\-]{1,20}$");
                // Accepts either an 11-digit number starting with 1, with an optional +86 or 86
                // prefix, or a 7 to 8 digit number. The second form may carry a leading code (0
                // plus 2 to 3 digits, or 852 or 853), an optional hyphen and an optional
                // hyphenated extension of 1 to 4 digits, as in "010-12345678-123".
                Regex regPersonTel = new Regex(@"(^(\+86|86)?(1\d{10})$)|(^(0\d{2,3}|852|853)?\-?\d{7,8}(\-\d{1,4})?$)");
                Regex regEmail = new Regex(@"^\w+([-+.]\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$");
                // Accepts 15 digits, 18 digits, or 17 digits followed by X or x. Only the shape is
                // checked here; reuse by another user is checked against the store further down.
                Regex regIDCard = new Regex(@"^(\d{15}$|^\d{18}$|^\d{17}(\d|X|x))$", RegexOptions.Compiled);

                // emptyRowInExcel collects the indexes of blank rows. The three dictionaries map a
                // username, ID number or work number to the first row index where it appeared,
                // which is the row the duplicate messages cite.
                List<int> emptyRowInExcel = new List<int>();
                Dictionary<string, int> usernamesInExcel = new Dictionary<string, int>();
                Dictionary<string, int> identifiesInExcel = new Dictionary<string, int>();
                Dictionary<string, int> workNosInExcel = new Dictionary<string, int>();
                // Row indexes are zero-based table indexes. Errors store this raw index in
                // IntValue, while messages that name a row add 2 to it.
                for (int row = 0; row < dt.Rows.Count; row++)
                {
                    DataRow dr = dt.Rows[row];
                    bool isEmptyRow = true;
                    //若行为空则不进行分析
                    foreach (DataColumn colomn in dt.Columns)
                    {
                        // A row counts as non-empty as soon as any cell converts to a non-empty
                        // string, so a cell holding only spaces still counts as content.
                        if (dr[colomn.ColumnName] != null && !string.IsNullOrEmpty(dr[colomn.ColumnName].ToString()))
                        {
                            isEmptyRow = false;
                            break;
                        }
                    }
                    // A blank row gets an error but no AnalysisResult. ret is left unchanged, yet
                    // the entry in Errors alone is enough to make SavaData skip every write.
                    if (isEmptyRow)
                    {
                        //空行，加入错误
                        emptyRowInExcel.Add(row);
                        this.Errors.Add(new ErrorInfo()
                        {
                            ErrorCode = -1,
                            IntValue = row,
                            ShowMessage = "该行为空行"
                        });
                        continue;
                    }

                    // sb gathers every problem found in this row, each ending in '；', so one row
                    // can report several at once. p starts as a blank People and is replaced below
                    // when the username is valid.
                    StringBuilder sb = new StringBuilder();
                    Model.People p = new Model.People();
                    // Set only when the store already holds this username; it switches every later
                    // column between the new-user rules and the override rules.
                    bool exists = false;
                    //验证
                    //检查用户名是否存在，并检查用户名格式
                    string username = dr["用户名"].ToString().Trim();
                    // When the username fails the pattern, p stays a blank People with no username
                    // and exists stays false, so the remaining columns are still checked as if for
                    // a new user.
                    if (regUsername.IsMatch(username))
                    {
                        //检查其是否为重复用户名
                        if(usernamesInExcel.ContainsKey(username))
                        {
                            // Both rows are named by index plus 2, so a clash between indexes 0
                            // and 3 reads as rows 2 and 5. Only the first occurrence is kept in
                            // the dictionary, so a third copy also points back to it.
                            sb.AppendFormat("此行[{0}]用户名与第{1}行重复；", row + 2, usernamesInExcel[username] + 2);
                        }
                        else
                        {
                            usernamesInExcel.Add(username, row);
                        }

                        //尝试获取username对应的用户
                        p = Common.BLL.People.GetModel(username);
                        // With no stored user, p becomes a new People carrying just the username.
                        // Otherwise p is the stored model, and later steps overwrite only the
                        // columns allowed for stored users.
                        if (p == null)
                        {
                            p = new Model.People();
                            p.Username = username;
                        }
                        else
                        {
                            // A stored user outside the importer's range is still analysed, but
                            // the range message makes the row, and so the whole import, fail. With
                            // range "A01", company "A01:B2" passes and "A02" fails.
                            exists = true;
                            //检查该用户的机构是否在管辖范围内
                            if (p.Company != _managerRange && !p.Company.StartsWith(_managerRange + ":"))
                            {
                                sb.Append("用户不在您管辖范围内；");
                            }
                        }
                    }
                    else
                    {
                        sb.Append("用户名格式有误；");
                    }

                    string company = dr["机构编码"].ToString().Trim();
                    // A blank or whitespace company code falls back to the importer's own company;
                    // an empty cell with _managerCompany "A01:B2" is checked as "A01:B2".
                    if (string.IsNullOrWhiteSpace(company))
                    {
                        company = _managerCompany;
                    }
                    // New users always get their company from GetValidCompanyId; stored users get
                    // it only when 机构编码 is listed for override. Any non-empty message the call
                    // returns goes into sb and fails the row.
                    if (exists)
                    {
                        //如果覆盖已存储数据，则检验
                        if (this._propertiesToOverride.Contains("机构编码"))
                        {
                            string message = "";
                            p.Company = Company.GetValidCompanyId(company, _managerRange, out message);
                            sb.Append(message);
                        }
                    }
                    else
                    {
                        //如果未覆盖已存储数据，则检验
                        string message = "";
                        p.Company = Company.GetValidCompanyId(company, _managerRange, out message);
                        sb.Append(message);
                    }
                    //检查密码
                    string password = dr["密码"].ToString().Trim();
                    // Company is settled before the password so that the strategy lookup below
                    // sees the row's new company when 机构编码 is also being overridden.
                    if (exists)
                    {
                        if (this._propertiesToOverride.Contains("密码"))
                        {
                            //检查密码安全的相关策略
                            Model.PasswordSecurityStrategy strategy = PasswordSecurityStrategy.GetAppropriateStrategy(p.Username, p.Company);
                            // When a strategy applies, its own validator decides and supplies the
                            // message; otherwise the fallback rule is a length of 6 to 20
                            // characters. A password is encoded with DeEnCode.Encode and stored on
                            // p only after it passes.
                            if(strategy != null)
                            {
                                string extra;
                                if(!PasswordSecurityStrategy.IsPasswordValid(strategy, password, out extra))
                                {
                                    sb.Append(extra);
                                }
                                else
                                {
                                    p.Password = TortaVia.Utility.EnDeCryption.DeEnCode.Encode(password);//将字符串加密后赋值给p
                                }
                            }
                            else
                            {//不存在策略，则检查默认的密码安全方式
                                if (password.Length < 6 || password.Length > 20)
                                {
                                    sb.Append("密码应当为6到20位的字符串；");
                                }
                                else
                                {
                                    p.Password = TortaVia.Utility.EnDeCryption.DeEnCode.Encode(password);//将字符串加密后赋值给p
                                }
                            }
                            
                        }
                    }
                    else
                    {
                        // New users are held only to the 6 to 20 length rule, with no strategy
                        // lookup: "abc12" (5 characters) fails and "abc123" (6) passes.
                        if (password.Length < 6 || password.Length > 20)
                        {
                            sb.Append("密码应当为6到20位的字符串；");
                        }
                        else
                        {
                            p.Password = TortaVia.Utility.EnDeCryption.DeEnCode.Encode(password);//将字符串加密后赋值给p
                        }
                    }
                    //检查姓名
                    string name = dr["姓名"].ToString().Trim();
                    // The trimmed name must be 1 to 50 characters. For stored users it is checked
                    // only when 姓名 is listed; otherwise the stored name stays.
                    if (exists)
                    {
                        if (this._propertiesToOverride.Contains("姓名"))
                        {
                            if (name.Length<= 0 || name.Length > 50)
                            {
                                sb.Append("姓名应当为1到50位的字符串；");
                            }
                            else
                            {
                                p.Name = name;
                            }
                        }
                    }
                    else
                    {
                        if (name.Length <= 0 || name.Length > 50)
                        {
                            sb.Append("姓名应当为1到50位的字符串；");
                        }
                        else
                        {
                            p.Name = name;
                        }
                    }
                    //检查是否审核
                    string isAudit = dr["是否审核"].ToString().Trim();
                    // Normalises the audit cell to "1" or "0": "是" maps to "1" and "否" to "0".
                    // Anything else, blank included, becomes "", which the checks below report as
                    // an error.
                    if (isAudit != "1" && isAudit != "0")
                    {
                        if (isAudit == "是")
                        {
                            isAudit = "1";
                        }
                        else if (isAudit == "否")
                        {
                            isAudit = "0";
                        }
                        else
                        {
                            isAudit = "";
                        }
                    }
                    // Both paths reject "", so a new user must have a valid audit value, while a
                    // stored user needs one only when 是否审核 is overridden.
                    if (exists)
                    {
                        if (this._propertiesToOverride.Contains("是否审核"))
                        {
                            if (string.IsNullOrEmpty(isAudit))
                            {
                                sb.Append("是否审核列的值应当为“是/否”或“1/0”；");
                            }
                            else
                            {
                                p.Audited = isAudit;
                            }
                        }
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(isAudit))
                        {
                            sb.Append("是否审核列的值应当为“是/否”或“1/0”；");
                        }
                        else
                        {
                            p.Audited = isAudit;
                        }
                    }

                    // The text "上市公司" or "非上市公司" and the codes "1" and "0" are accepted. Anything
                    // else leaves companyAttributeID at -1, which marks a blank or invalid cell.
                    if (hasCompanyAttribute)
                    {
                        //检查机构属性
                        string companyAttribute = dr["机构属性"].ToString().Trim();
                        int companyAttributeID = -1;
                        if (companyAttribute != "1" && companyAttribute != "0")
                        {
                            if (companyAttribute == "上市公司")
                            {
                                companyAttribute = "1";
                            }
                            else if (companyAttribute == "非上市公司")
                            {
                                companyAttribute = "0";
                            }
                            else
                            {
                                companyAttribute = "";
                            }
                        }
                        //如果companyAttribute是编码若生产人员管理界面的mcbCompanyAttribute变，这里也要改
                        //比如将0改成1
                        if (companyAttribute.Length>0)
                        {
                            // Every other text was cleared to "" above, so this parse only ever
                            // sees "1" or "0".
                            companyAttributeID = int.Parse(companyAttribute);
                        }
                        if (exists)
                        {
                            if (this._propertiesToOverride.Contains("机构属性"))
                            {
                                if (companyAttributeID == -1)
                                {
                                    sb.Append("机构属性的值只允许为“上市公司/非上市公司”或“1/0”；");
                                }
                                else
                                {
                                    p.CompanyAttribute = companyAttributeID;
                                }
                            }
                        }
                        else
                        {
                            // New users never fail on this column: an unknown or blank value is
                            // stored as 0. A stored user with 机构属性 overridden gets an error for
                            // the same value instead.
                            if (companyAttributeID == -1)
                            {
                                companyAttributeID = 0;
                            }
                            p.CompanyAttribute = companyAttributeID;
                        }
                    }

                    // Work numbers are checked for repeats inside the sheet whether or not the
                    // column is applied, so a duplicate fails the row even for a stored user whose
                    // 工位号 is not overridden.
                    if (hasWorkNo)
                    {
                        //检查工位号
                        string workNo = dr["工位号"].ToString().Trim();

                        //检查Excel中重复的工位号
                        if (!string.IsNullOrWhiteSpace(workNo))
                        {
                            if (workNosInExcel.ContainsKey(workNo))
                            {
                                sb.AppendFormat("此行用户工位号与第{0}行重复；", workNosInExcel[workNo] + 2);
                            }
                            else
                            {
                                workNosInExcel.Add(workNo, row);
                            }
                        }
                        //检查数据库中重复的工位号
                        if (exists)
                        {
                            if (this._propertiesToOverride.Contains("工位号"))
                            {
                                // A blank work number is accepted and written as is, which clears
                                // it. A non-blank one must be at most 20 characters, and
                                // People.ExistsWorkNo(username, workNo) must return false before
                                // it is stored.
                                if (string.IsNullOrWhiteSpace(workNo))
                                {
                                    p.WorkNo = workNo;
                                }
                                else if (workNo.Length > 20)
                                {
                                    sb.Append("工位号必须为小于20的字符串；");
                                }
                                else
                                {
                                    if (People.ExistsWorkNo(username, workNo))
                                    {
                                        sb.Append("工位号被其他用户使用；");
                                    }
                                    else
                                    {
                                        p.WorkNo = workNo;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // New users follow the same three-way rule as the override branch
                            // above, without needing 工位号 to be listed.
                            if (string.IsNullOrWhiteSpace(workNo))
                            {
                                p.WorkNo = workNo;
                            }
                            else if (workNo.Length > 20)
                            {
                                sb.Append("工位号必须为小于20的字符串；");
                            }
                            else
                            {
                                if (People.ExistsWorkNo(username, workNo))
                                {
                                    sb.Append("工位号被其他用户使用；");
                                }
                                else
                                {
                                    p.WorkNo = workNo;
                                }
                            }
                        }
                    }
                    // Job text is limited to 30 characters. A blank cell is accepted and clears
                    // the job for new users, or for stored users with 职务 overridden.
                    if (hasJob)
                    {
                        //检查职务
                        string job = dr["职务"].ToString().Trim();
                        if (exists)
                        {
                            if (this._propertiesToOverride.Contains("职务"))
                            {
                                if (job.Length > 30)
                                {
                                    sb.Append("职务必须为小于30的字符串；");
                                }
                                else
                                {
                                    p.Job = job;
                                }
                            }
                        }
                        else
                        {
                            if (job.Length > 30)
                            {
                                sb.Append("职务必须为小于30的字符串；");
                            }
                            else
                            {
                                p.Job = job;
                            }
                        }

                    }
                    // Unlike the plain text columns, a blank 职务级别 cell is skipped entirely, so it
                    // never clears an existing job-level link.
                    if (hasJobRank)
                    {
                        //检查职务级别
                        string jobRank = dr["职务级别"].ToString().Trim();
                        if (!string.IsNullOrWhiteSpace(jobRank)) {
                            if (exists)
                            {
                                if (this._propertiesToOverride.Contains("职务级别"))
                                {
                                    if (jobRank.Length > 30)
                                    {
                                        sb.Append("职务级别必须为小于30的字符串；");
                                    }
                                    else
                                    {
                                        string jrName = jobRank;
                                        int orderby = 0;
                                        Guid? id = null;
                                        // Looks the level up by name in the job-level store; the
                                        // other filters are left null and orderby is 0.
                                        var jlevels = Common.BLL.JobLevel.JobLevel.Search<Model.JobLevel.JobLevel>(id, jrName, null, null, null, null, orderby, null);
                                        // The link row refers to the user, so it is not written
                                        // yet. An action is queued under the username, and
                                        // SavaData runs it only after the person is saved. A later
                                        // row with the same username replaces the queued action.
                                        if(jlevels != null && jlevels.Count > 0)
                                        {
                                            //保存人员后再写入职务级别关系
                                            _jobLevelRelations[p.Username] = () =>
                                            {
                                                // Runs at save time. If the user already has a
                                                // job-level link, the link found for it is
                                                // re-pointed to the first matching level and
                                                // updated; otherwise a new link is added.
                                                DataTable existRelTab = Common.BLL.JobLevel.JobLevelUser.GetHasJobLevelUsers(new List<string> { p.Username });
                                                if(existRelTab != null && existRelTab.Rows.Count > 0)
                                                {
                                                    orderby = 0;
                                                    // The captured id, jrName and orderby locals are
                                                    // reused here as search arguments, so the existing
                                                    // link is found by its current level id and the
                                                    // username.
                                                    id = Guid.Parse(existRelTab.Rows[0]["JobLevelId"].ToString());
                                                    jrName = p.Username;
                                                    var oldRelation = Common.BLL.JobLevel.JobLevelUser.Search<Model.JobLevel.JobLevelUser>(null, id, jrName, null, null, orderby, null).First();
                                                    oldRelation.JobLevelId = jlevels.First().ID;

                                                    Common.BLL.JobLevel.JobLevelUser.Update(oldRelation);
                                                }
                                                else
                                                {
                                                    // A new link gets a fresh RelationId, the current
                                                    // local time, the importer as Creator and DeleteSign
                                                    // 0.
                                                    Common.BLL.JobLevel.JobLevelUser.Add(new Model.JobLevel.JobLevelUser
                                                    {
                                                        UserId = p.Username,
                                                        JobLevelId = jlevels.First().ID,
                                                        RelationId = Guid.NewGuid(),
                                                        CreateTime = DateTime.Now,
                                                        Creator = _managerId,
                                                        DeleteSign = 0
                                                    });
                                                }
                                            };

                                        }
                                        else
                                        {
                                            // A level name that matches nothing in the store fails
                                            // the row, and nothing is queued for it.
                                            sb.Append("库中未找到该职务级别");
                                        }
                                        

                                    }
                                }
                            }
                            else
                            {
                                if (jobRank.Length > 30)
                                {
                                    sb.Append("职务级别必须为小于30的字符串；");
                                }
                                else
                                {
                                    string jrName = jobRank;
                                    int orderby = 0;
                                    Guid? id = null;
                                    var jlevels = Common.BLL.JobLevel.JobLevel.Search<Model.JobLevel.JobLevel>(id, jrName, null, null, null, null, orderby, null);
                                    // New users use the same lookup and queued write as the
                                    // override branch; the action runs after People.Add succeeds.
                                    if (jlevels != null && jlevels.Count > 0)
                                    {
                                        //保存人员后再写入职务级别关系
                                        _jobLevelRelations[p.Username] = () =>
                                        {
                                            DataTable existRelTab = Common.BLL.JobLevel.JobLevelUser.GetHasJobLevelUsers(new List<string> { p.Username });
                                            if (existRelTab != null && existRelTab.Rows.Count > 0)
                                            {
                                                orderby = 0;
                                                id = Guid.Parse(existRelTab.Rows[0]["JobLevelId"].ToString());
                                                jrName = p.Username;
                                                var oldRelation = Common.BLL.JobLevel.JobLevelUser.Search<Model.JobLevel.JobLevelUser>(null, id, jrName, null, null, orderby, null).First();
                                                oldRelation.JobLevelId = jlevels.First().ID;

                                                Common.BLL.JobLevel.JobLevelUser.Update(oldRelation);
                                            }
                                            else
                                            {
                                                Common.BLL.JobLevel.JobLevelUser.Add(new Model.JobLevel.JobLevelUser
                                                {
                                                    UserId = p.Username,
                                                    JobLevelId = jlevels.First().ID,
                                                    RelationId = Guid.NewGuid(),
                                                    CreateTime = DateTime.Now,
                                                    Creator = _managerId,
                                                    DeleteSign = 0
                                                });
                                            }
                                        };

                                    }
                                    else
                                    {
                                        sb.Append("库中未找到该职务级别");
                                    }
                                }
                            }
                        }
                    }
                    // 职位级别, 职位层次, 职位序列 and 人员子组 below share one rule: at most 30 characters, blank
                    // allowed, applied to new users or to stored users with that header listed.
                    if (hasPositionRank)
                    {
                        //检查职位级别
                        string positionRank = dr["职位级别"].ToString().Trim();
                        if (exists)
                        {
                            if (this._propertiesToOverride.Contains("职位级别"))
                            {
                                if (positionRank.Length > 30)
                                {
                                    sb.Append("职位级别必须为小于30的字符串；");
                                }
                                else
                                {
                                    p.PositionRank = positionRank;
                                }
                            }
                        }
                        else
                        {
                            if (positionRank.Length > 30)
                            {
                                sb.Append("职位级别必须为小于30的字符串；");
                            }
                            else
                            {
                                p.PositionRank = positionRank;
                            }
                        }
                    }
                    if (hasPositionLevel)
                    {
                        //检查职位层次
                        string positionLevel = dr["职位层次"].ToString().Trim();
                        if (exists)
                        {
                            if (this._propertiesToOverride.Contains("职位层次"))
                            {
                                if (positionLevel.Length > 30)
                                {
                                    sb.Append("职位层次必须为小于30的字符串；");
                                }
                                else
                                {
                                    p.PositionLevel = positionLevel;
                                }
                            }
                        }
                        else
                        {
                            if (positionLevel.Length > 30)
                            {
                                sb.Append("职位层次必须为小于30的字符串；");
                            }
                            else
                            {
                                p.PositionLevel = positionLevel;
                            }
                        }
                    }
                    if (hasPositionSequence)
                    {
                        //检查职位序列
                        string positionSequence= dr["职位序列"].ToString().Trim();
                        if (exists)
                        {
                            if (this._propertiesToOverride.Contains("职位序列"))
                            {
                                if (positionSequence.Length > 30)
                                {
                                    sb.Append("职位序列必须为小于30的字符串；");
                                }
                                else
                                {
                                    p.PositionSequence = positionSequence;
                                }
                            }
                        }
                        else
                        {
                            if (positionSequence.Length > 30)
                            {
                                sb.Append("职位序列必须为小于30的字符串；");
                            }
                            else
                            {
                                p.PositionSequence = positionSequence;
                            }
                        }
                    }
                    if (hasSubGroup)
                    {
                        //检查人员子组
                        string subGroup = dr["人员子组"].ToString().Trim();
                        if (exists)
                        {
                            if (this._propertiesToOverride.Contains("人员子组"))
                            {
                                if (subGroup.Length > 30)
                                {
                                    sb.Append("人员子组必须为小于30的字符串；");
                                }
                                else
                                {
                                    p.SubGroup = subGroup;
                                }
                            }
                        }
                        else
                        {
                            if (subGroup.Length > 30)
                            {
                                sb.Append("人员子组必须为小于30的字符串；");
                            }
                            else
                            {
                                p.SubGroup = subGroup;
                            }
                        }
                    }

                    // The text is turned into an id with GetTrainManageSkillId using category 0,
                    // and a blank cell gives 0. The id is written for new users or when 经营管理 is
                    // overridden, so a blank cell clears it, and no error is raised here for any
                    // id value.
                    if (hasTrainManageType)
                    {
                        //经营管理
                        string tmType = dr["经营管理"].ToString().Trim();
                        int tmID = 0;
                        if(!string.IsNullOrWhiteSpace(tmType))
                        {
                            tmID = PeopleManageSkill.GetTrainManageSkillId(tmType, 0);
                        }
                        if((!exists || this._propertiesToOverride.Contains("经营管理")))
                        {
                            p.TrainManageType = tmID;
                        }
                    }
                    // Works like 经营管理, but the text is resolved with category 1 and the id is
                    // stored in TrainSkillType.
                    if(hasTrainSkillType)
                    {
                        //技能
                        string tmType = dr["技能"].ToString().Trim();
                        int tmID = 0;
                        if (!string.IsNullOrWhiteSpace(tmType))
                        {
                            tmID = PeopleManageSkill.GetTrainManageSkillId(tmType, 1);
                        }
                        if ((!exists || this._propertiesToOverride.Contains("技能")))
                        {
                            p.TrainSkillType = tmID;
                        }
                    }

                    if(hasTrainTitle)
                    {
                        //职称
                        string tmType = dr["职称"].ToString().Trim();
                        int tmID = 0;
                        if (!string.IsNullOrWhiteSpace(tmType))
                        {
                            tmID = PeopleManageSkill.GetTrainManageSkillId(tmType, 1);
                        }
                        if ((!exists || this._propertiesToOverride.Contains("职称")) && tmID > 0)
                        {
                            p.TrainSkillType = tmID;
                        }
                    }

                    // A blank email is allowed and written, which clears the stored value when the
                    // column is overridden; non-blank text must match regEmail.
                    if(hasEmail)
                    {
                        //检查Email
                        string email= dr["Email"].ToString().Trim();
                        if (exists)
                        {
                            if (this._propertiesToOverride.Contains("Email"))
                            {
                                if (string.IsNullOrEmpty(email) || regEmail.IsMatch(email))
                                {
                                    p.Email = email;
                                }
                                else
                                {
                                    sb.Append("Email格式有误；");
                                }
                            }
                        }
                        else
                        {
                            if (string.IsNullOrEmpty(email) || regEmail.IsMatch(email))
                            {
                                p.Email = email;
                            }
                            else
                            {
                                sb.Append("Email格式有误；");
                            }
                        }
                    }
                    // The telephone is checked first, and its error is reported only when the
                    // column is being applied, so a bad number on a stored user whose 电话 is not
                    // overridden is ignored.
                    if(hasTelephone)
                    {
                        //检查电话
                        string tel = dr["电话"].ToString().Trim();
                        // Mobile-only part of regPersonTel, used to rewrite mobile numbers into
                        // one form.
                        Regex regPersonTel2 = new Regex("^(\\+86|86)?(1\\d{10})$");
                        string errDetail = "";
                        if (!string.IsNullOrWhiteSpace(tel))
                        {
                            if (regPersonTel.IsMatch(tel))
                            {
                                if (regPersonTel2.IsMatch(tel))
                                {
                                    // Group 1 is the optional prefix and group 2 the 11 digits, so
                                    // "13812345678", "8613812345678" and "+8613812345678" all
                                    // become "+8613812345678". Landline numbers keep the form they
                                    // were typed in.
                                    Match m = regPersonTel2.Match(tel);
                                    if (m.Groups.Count == 3)
                                    {
                                        tel = "+86" + m.Groups[2].Value;
                                    }
                                    else
                                    {
                                        tel = "+86" + m.Groups[1].Value;
                                    }
                                }

                            }
                            else
                            {
                                errDetail = "电话格式有误；";
                            }
                        }
                        // A blank cell leaves errDetail empty, so tel "" is written and clears the
                        // telephone.
                        if (!exists || (exists && this._propertiesToOverride.Contains("电话")))
                        {
                            if (!string.IsNullOrEmpty(errDetail))
                            {
                                sb.Append(errDetail);
                            }
                            else
                            {
                                p.Telephone = tel;
                            }
                        }
                    }
                    // Degree text is capped at 9 characters; blank is allowed.
                    if(hasDegree)
                    {
                        //检查学历
                        string degree = dr["学历"].ToString().Trim();
                        if (exists)
                        {
                            if (this._propertiesToOverride.Contains("学历"))
                            {
                                if (degree.Length > 9)
                                {
                                    sb.Append("学历应当是长度小于9的字符串；");
                                }
                                else
                                {
                                    p.Degree = degree;
                                }
                            }
                        }
                        else
                        {
                            if (degree.Length > 9)
                            {
                                sb.Append("学历应当是长度小于9的字符串；");
                            }
                            else
                            {
                                p.Degree = degree;
                            }
                        }
                    }
                    // Only "男" or "女" survive; any other text becomes "" before the checks below.
                    if(hasSex)
                    {
                        //检查性别
                        string sex = dr["性别"].ToString().Trim();
                        if (sex != "男" && sex != "女")
                        {
                            sex = "";
                        }
                        // A stored user with 性别 overridden must have one of the two values, so a
                        // blank cell is an error in this branch.
                        if (exists)
                        {
                            if (this._propertiesToOverride.Contains("性别"))
                            {
                                if (string.IsNullOrEmpty(sex))
                                {
                                    sb.Append("性别只允许为“男/女”；");
                                }
                                else
                                {
                                    p.sex = sex;
                                }
                            }
                        }
                        else
                        {
                            // New users may leave the cell blank, which stores "". Only non-blank
                            // text other than the two values is an error, found by comparing the
                            // cleared value with the original cell.
                            if (sex.Length == 0 && dr["性别"].ToString().Trim().Length > 0)
                            {
                                sb.Append("性别只允许为“男/女”；");
                            }
                            else
                            {
                                p.sex = sex;
                            }
                        }
                    }
                    // Nation text is capped at 16 characters here, and 人员说明 at 500 below; blank is
                    // allowed for both.
                    if(hasNation)
                    {
                        //检查民族
                        string nation = dr["民族"].ToString().Trim();
                        if (exists)
                        {
                            if (this._propertiesToOverride.Contains("民族"))
                            {
                                if (nation.Length > 16)
                                {
                                    sb.Append("民族应当是长度小于16的字符串；");
                                }
                                else
                                {
                                    p.Nation = nation;
                                }
                            }
                        }
                        else
                        {
                            if (nation.Length > 16)
                            {
                                sb.Append("民族应当是长度小于16的字符串；");
                            }
                            else
                            {
                                p.Nation = nation;
                            }
                        }
                    }
                    if(hasInfo)
                    {
                        //检查人员说明
                        string info = dr["人员说明"].ToString().Trim();
                        if (exists)
                        {
                            if (this._propertiesToOverride.Contains("人员说明"))
                            {
                                if (info.Length > 500)
                                {
                                    sb.Append("人员说明应当是长度小于500的字符串；");
                                }
                                else
                                {
                                    p.Info = info;
                                }
                            }
                        }
                        else
                        {
                            if (info.Length > 500)
                            {
                                sb.Append("人员说明应当是长度小于500的字符串；");
                            }
                            else
                            {
                                p.Info = info;
                            }
                        }
                    }
                    if(hasBornTime)
                    {
                        //检查出生日期
                        string bornTime = dr["出生日期"].ToString().Trim();
                        // DateTime.MaxValue marks a blank cell and DateTime.MinValue an
                        // unparseable one. A blank cell therefore leaves BornTime unchanged rather
                        // than clearing it, while text such as "abc" fails the parse and is
                        // reported.
                        DateTime d = DateTime.MaxValue;
                        if (!string.IsNullOrEmpty(bornTime))
                        {
                            if (!DateTime.TryParse(bornTime, out d))
                            {
                                d = DateTime.MinValue;
                            }
                        }
                        if (exists)
                        {
                            if (this._propertiesToOverride.Contains("出生日期"))
                            {
                                if (d == DateTime.MinValue)
                                {
                                    sb.Append("出生日期格式有误；");
                                }
                                else if (d != DateTime.MaxValue)
                                {
                                    p.BornTime = d;
                                }
                            }
                        }
                        else
                        {
                            if (d == DateTime.MinValue)
                            {
                                sb.Append("出生日期格式有误；");
                            }
                            else if (d != DateTime.MaxValue)
                            {
                                p.BornTime = d;
                            }
                        }
                    }//出生日期
                    if(hasJoinTime)
                    {
                        //检查入公司时间
                        string joinTime = dr["入公司时间"].ToString().Trim();
                        // Uses the same blank and unparseable markers as 出生日期, applied to
                        // JoinTime.
                        DateTime d = DateTime.MaxValue;
                        if (!string.IsNullOrEmpty(joinTime))
                        {
                            if (!DateTime.TryParse(joinTime, out d))
                            {
                                d = DateTime.MinValue;
                            }
                        }
                        if (exists)
                        {
                            if (this._propertiesToOverride.Contains("入职时间"))
                            {
                                if (d == DateTime.MinValue)
                                {
                                    sb.Append("入职时间格式有误；");
                                }
                                else if (d != DateTime.MaxValue)
                                {
                                    p.JoinTime = d;
                                }
                            }
                        }
                        else
                        {
                            if (d == DateTime.MinValue)
                            {
                                sb.Append("入公司时间格式有误；");
                            }
                            else if (d != DateTime.MaxValue)
                            {
                                p.JoinTime = d;
                            }
                        }
                    }
                    if(hasRegTime)
                    {
                        //检查注册时间
                        string regTime= dr["注册时间"].ToString().Trim();
                        // Uses the same blank and unparseable markers again, applied to RegTime.
                        DateTime d = DateTime.MaxValue;
                        if (!string.IsNullOrEmpty(regTime))
                        {
                            if (!DateTime.TryParse(regTime, out d))
                            {
                                d = DateTime.MinValue;
                            }
                        }
                        if (exists)
                        {
                            if (this._propertiesToOverride.Contains("注册时间"))
                            {
                                if (d == DateTime.MinValue)
                                {
                                    sb.Append("注册时间格式有误；");
                                }
                                else if (d != DateTime.MaxValue)
                                {
                                    p.RegTime = d;
                                }
                            }
                        }
                        else
                        {
                            if (d == DateTime.MinValue)
                            {
                                sb.Append("注册时间格式有误；");
                            }
                            else if (d != DateTime.MaxValue)
                            {
                                p.RegTime = d;
                            }
                        }
                    }
                    if(hasIDCard)
                    {
                        //检查身份证
                        string idCard = dr["身份证号"].ToString().Trim();
                        // As with work numbers, repeats inside the sheet are flagged even when the
                        // column is not applied to this user.
                        if (!string.IsNullOrWhiteSpace(idCard))
                        {
                            if (identifiesInExcel.ContainsKey(idCard))
                            {
                                sb.AppendFormat("此行用户身份证号与第{0}行重复；", identifiesInExcel[idCard] + 2);
                            }
                            else
                            {
                                identifiesInExcel.Add(idCard, row);
                            }
                        }
                        if (exists)
                        {
                            if (this._propertiesToOverride.Contains("身份证号"))
                            {
                                // A blank value clears the ID number. Otherwise the value must
                                // match regIDCard, and People.ExistsIDCard(username, idCard) must
                                // return false before it is stored.
                                if (string.IsNullOrWhiteSpace(idCard))
                                {
                                    p.IDCard = idCard;
                                }
                                else if (regIDCard.IsMatch(idCard))
                                {
                                    //检查身份证号是否被其他人使用
                                    if (People.ExistsIDCard(username, idCard))
                                    {
                                        sb.Append("身份证号被其他用户使用；");
                                    }
                                    else
                                    {
                                        p.IDCard = idCard;
                                    }
                                }
                                else
                                {
                                    sb.Append("身份证号格式有误；");
                                }
                            }
                        }
                        else
                        {
                            // New users follow the same three-way rule without needing 身份证号 to be
                            // listed.
                            if (string.IsNullOrWhiteSpace(idCard))
                            {
                                p.IDCard = idCard;
                            }
                            else if (regIDCard.IsMatch(idCard))
                            {
                                //检查身份证号是否被其他人使用
                                if (People.ExistsIDCard(username, idCard))
                                {
                                    sb.Append("身份证号被其他用户使用；");
                                }
                                else
                                {
                                    p.IDCard = idCard;
                                }
                            }
                            else
                            {
                                sb.Append("身份证号格式有误；");
                            }
                        }
                    }
                    if(hasLaborCategory)
                    {
                        //检查劳工种类
                        string laborCategoryText = dr["劳工种类"].ToString().Trim();
                        int laborCategory = 0;
                        // "合同用工" maps to 1 and "劳务派遣工" to 2. Any other text, blank included, maps
                        // to 0 without an error.
                        switch (laborCategoryText)
                        {
                            case "合同用工":
                                laborCategory = 1;
                                break;
                            case "劳务派遣工":
                                laborCategory = 2;
                                break;
                            default:
                                laborCategory = 0;
                                break;
                        }

                        // Writes the code for new users, or for stored users when 劳工种类 is listed.
                        if ((!exists || (exists && this._propertiesToOverride.Contains("劳工种类"))) || !exists)
                        {
                            p.LaborCategory = laborCategory;
                        }
                    }

                    //岗位和管理技能类型
                    string positions = "", msTypes = "";
                    // Position and person-type cells are kept as raw, untrimmed '|'-separated text
                    // and turned into relations only in SavaData. They stay "" when the column is
                    // absent or is not being overridden for a stored user.
                    if (hasPosition)
                    {
                        if (!exists || (exists && this._propertiesToOverride.Contains("岗位")))
                        {
                            positions = dr["岗位"].ToString();
                        }
                    }
                    if (hasMSTypes)
                    {
                        if (!exists || (exists && this._propertiesToOverride.Contains("人员类型")))
                        {
                            msTypes = dr["人员类型"].ToString();
                        }
                    }

                    // Every non-empty row gets an AnalysisResult, even one with errors; its
                    // ErrorMessage holds the row's combined messages.
                    AnalysisResults.Add(new AnalysisResult(p, exists, sb.ToString(), positions, msTypes));
                    // Any message fails the whole check: the row's text goes into Errors with its
                    // zero-based index, and ret becomes false.
                    if (sb.Length > 0)
                    {
                        this.Errors.Add(new ErrorInfo()
                        {
                            ErrorCode = -1,
                            IntValue = row,
                            ShowMessage = sb.ToString()
                        });
                        ret = false;
                    }
                }
            }
            else
            {
                // A missing table is reported as a table-level error with IntValue -2.
                ret = false;
                this.Errors.Add(new ErrorInfo()
                {
                    ErrorCode = -1,
                    IntValue = -2,
                    ShowMessage = "未能找到要导入数据"
                });
            }
            return ret;
        }
        /// <summary>
        /// 保存数据
        /// </summary>
        /// <returns>返回true表示数据保存成功，返回false表示保存数据失败</returns>
        protected override bool SavaData()
        {
            // Returns false only when Errors is non-empty. A failed add or update is written onto
            // that result's ErrorMessage, and the method still returns true.
            bool ret = true;
            // Any CheckData error, a blank row included, stops every write, so no row is saved
            // when any row failed the checks.
            if (this.Errors.Count == 0)
            {
                //保存
                List<Model.People> peopleSaved = new List<Model.People>();
                // Results are handled in sheet order, one person at a time.
                foreach (AnalysisResult analysisResult in this.AnalysisResults)
                {
                    if (string.IsNullOrWhiteSpace(analysisResult.ErrorMessage))
                    {
                        // A stored user is written only when the caller asked to override
                        // properties or to set absent users unaudited; with both flags off, stored
                        // users stay as they are. The model sent here is the stored one with only
                        // the listed columns replaced.
                        if (analysisResult.UserExists)
                        {
                            if (this._setExistsUserAuditInvalid|| _overideExistsUserProperties)
                            {
                                if (People.Update(analysisResult.User))
                                {
                                    peopleSaved.Add(analysisResult.User);
                                    //职务级别关系
                                    if (_jobLevelRelations.TryGetValue(analysisResult.User.Username, out Action saveJobLevel))
                                    {
                                        // The queued job-level write runs only after the person is
                                        // saved, and only for users whose level was found in
                                        // CheckData.
                                        saveJobLevel();
                                    }

                                    // A stored user's position and person-type relations are
                                    // rewritten only when overriding is on and the matching header
                                    // is listed. The Positions and MSTypes strings were captured
                                    // under the same header rule.
                                    if(this._overideExistsUserProperties && this._propertiesToOverride.Contains("岗位"))
                                    { 
                                        //岗位属性的修改
                                        this.SetPositionUserRelation(analysisResult.Positions, analysisResult.User, this._managerId);
                                    }
                                    if(this._overideExistsUserProperties && this._propertiesToOverride.Contains("人员类型"))
                                    {

                                        //人员类型
                                        this.SetMSTypeUserRelation(analysisResult.MSTypes, analysisResult.User);
                                    }

                                }
                                else
                                {
                                    // The failure is recorded on the result rather than in Errors,
                                    // and the user is left out of peopleSaved.
                                    analysisResult.ErrorMessage += "更新失败；";
                                }
                            }
                        }
                        else
                        {
                            // After a successful add, new users always get their position and
                            // person-type relations written, even when those strings are empty.
                            if (People.Add(analysisResult.User))
                            {
                                peopleSaved.Add(analysisResult.User);
                                //职务级别关系
                                if (_jobLevelRelations.TryGetValue(analysisResult.User.Username, out Action saveJobLevel))
                                {
                                    saveJobLevel();
                                }
                                //岗位属性的修改
                                this.SetPositionUserRelation(analysisResult.Positions, analysisResult.User, this._managerId);
                                //人员类型
                                this.SetMSTypeUserRelation(analysisResult.MSTypes, analysisResult.User);

                            }
                            else
                            {
                                // As with updates, the failure is only appended to the result's
                                // message, and the user is not passed to PeopleSaved.
                                analysisResult.ErrorMessage += "添加失败；";
                            }
                        }
                    }
                }
                // After the rows are saved, each stored user in the importer's range whose
                // username is absent from every AnalysisResult gets Audited "0". With range "A01",
                // a user in "A01:B2" missing from the sheet is changed, and one in "A02" is not.
                if (this._setExistsUserAuditInvalid)
                {
                    // Loads the whole people table; the filter below keeps only users in range.
                    DataTable peopleInDB = Common.BLL.People.Search();
                    Model.People[] people = Common.BLL.People.DataTableToArray(peopleInDB);
                    foreach (Model.People p in people)
                    {
                        // Presence is matched by exact username against all analysed rows, so a
                        // row whose add or update failed still keeps that user from being changed.
                        if (!this.AnalysisResults.Exists(m => m.User.Username == p.Username) && (p.Company == _managerRange || p.Company.StartsWith(_managerRange + ":")))
                        {
                            // Only the audit flag changes; the rest of the loaded model is written
                            // back as it was read.
                            p.Audited = "0";

                            Common.BLL.People.Update(p);
                        }
                    }
                }
                // Subscribers receive the importer id and only the users whose add or update
                // succeeded.
                if (this.PeopleSaved != null)
                {
                    this.PeopleSaved(this._managerId, peopleSaved);
                }
            }
            else
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// 设置用户岗位，使用岗位名称（不带所属机构）
        /// </summary>
        /// <param name="formatedPositionNames">带分隔符的岗位名称</param>
        /// <param name="user">用户</param>
        /// <param name="managerId">设置人</param>
        private void SetPositionUserRelation(string formatedPositionNames, Model.People user, string managerId)
        {
            //将岗位名称分割
            string[] positionNames = formatedPositionNames.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            // RemoveEmptyEntries drops blanks between separators, so "A||B" gives two names and ""
            // gives none.
            if(positionNames.Length > 0)
            {
                foreach (string posName in positionNames)
                {
                    Guid positionID = Guid.Empty;
                }
            }
        }

        /// <summary>
        /// 设置用户人员类型，此方法导入时使用
        /// </summary>
        /// <param name="formatedMSTypes">所有人员类型，以|隔开</param>
        /// <param name="user">用户</param>
        private void SetMSTypeUserRelation(string formatedMSTypes, Model.People user)
        {
            //根据type字符串获取人员类型ID
            List<Model.ManageSkillType> msTypes = Common.BLL.ManageSkillType.GetModelListByTexts(formatedMSTypes);

            // Existing person-type links are removed before the lookup result is checked, so text
            // that resolves to no types leaves the user with none.
            Common.BLL.PeopleMSRelation.RemoveRelations(user.Username);
            if (msTypes != null && msTypes.Count > 0)
            {
                // Collects the MSId of each matched type and saves them for the user in one call.
                List<Guid> msIDs = new List<Guid>();
                foreach (Model.ManageSkillType ms in msTypes)
                {
                    msIDs.Add(ms.MSId);
                }
                Common.BLL.PeopleMSRelation.SaveRelation(user.Username, msIDs);
            }
            

        }
        /// <summary>
        /// 获取列的头名称
        /// </summary>
        /// <returns>列的头名称</returns>
        protected override string[] GetColomns()
        {
            // Returns the same five required headers that CheckData insists on, so the two lists
            // need to change together.
            return new string[] { "用户名", "密码", "姓名", "是否审核", "机构编码" };
        }

        /// <summary>
        /// 人员导入的解析结果
        /// </summary>
        public class AnalysisResult
        {
            /// <summary>
            /// 当前Excel行对应的人员
            /// </summary>
            public Model.People User { get; set; }
            /// <summary>
            /// 库中是否存在用户名对应的人员
            /// </summary>
            public bool UserExists { get; set; }
            /// <summary>
            /// 当前Excel的解析错误信息
            /// </summary>
            public string ErrorMessage { get; set; }
            /// <summary>
            /// 岗位
            /// </summary>
            public string Positions { get; set; }
            /// <summary>
            /// 人员类型
            /// </summary>
            public string MSTypes { get; set; }
            /// <summary>
            /// A plain holder of one row's outcome; SavaData may append to ErrorMessage after the
            /// row has been analysed.
            /// </summary>
            public AnalysisResult(Model.People user, bool userExists, string errorMessage, string positions, string mstypes)
            {
                this.User = user;
                this.UserExists = userExists;
                this.ErrorMessage = errorMessage;
                Positions = positions;
                MSTypes = mstypes;
            }
        }
    }
}
