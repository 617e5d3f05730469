/*
 * Validates a batch of company rows before import and sets State and Message on each one.
 * AnalysisImportCompanys turns a spreadsheet DataTable into CachedImportCompany rows, then hands
 * them to CheckHandling. The cache helpers also call CheckHandling after each edit. Checking runs
 * in two passes: the first numbers rows and flags duplicate IDs, and the second checks each field
 * against format, length, hierarchy, the caller's range and existing data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using TortaVia.NetTrmp.Common.Enums;
using TortaVia.NetTrmp.Common.Model;

namespace TortaVia.NetTrmp.Common.BLL
{
    public class CompanyImportAnalyzer
    {
        #region public method
        /// <summary>
        /// 分析要导入机构数据是否规范正确
        /// </summary>
        /// <param name="userRange">
        /// 调用方管理范围
        /// </param>
        /// <param name="cachedCompanys">
        /// 调用方预导入机构
        /// </param>
        public static void CheckHandling(string userRange, List<CachedImportCompany> cachedCompanys)
        {
            var newIdIndex = new Dictionary<string, int>();
            List<string> allCompanyId = new List<string>();
            for (int i = 0; i < cachedCompanys.Count; i++)
            {
                cachedCompanys[i].Idx = i;
                cachedCompanys[i].State = true;
                cachedCompanys[i].Message = string.Empty;
                allCompanyId.Add(cachedCompanys[i].ID);
                // The first occurrence of an ID stays valid, and later copies point back to its
                // row number, counted from 1. For example, the same ID at positions 0 and 2 flags
                // position 2 as a duplicate of row 1.
                if (!newIdIndex.ContainsKey(cachedCompanys[i].ID))
                {
                    newIdIndex.Add(cachedCompanys[i].ID, i);
                }
                else
                {
                    cachedCompanys[i].State = false;
                    cachedCompanys[i].Message += string.Format("机构ID与第{0}行重复\n", newIdIndex[cachedCompanys[i].ID] + 1);
                }
            }
            for (int i = 0; i < cachedCompanys.Count; i++)
            {
                var curCompany = cachedCompanys[i];
                var stringBuilder = new StringBuilder();
                // 机构id
                if (string.IsNullOrWhiteSpace(curCompany.ID))
                {
                    stringBuilder.Append("机构ID不应为空\n");
                }
                else if (curCompany.ID.Length > 128)
                {
                    stringBuilder.Append("机构ID长度应小于128\n");
                }
                else if(!Company.IsCompanyID(curCompany.ID))
                {
                    stringBuilder.Append("机构ID格式有误\n");
                }
                else if (Company.Exists(curCompany.ID))
                {
                    stringBuilder.AppendFormat("库中已经存在ID为{0}的机构\n", curCompany.ID);
                }
                // 机构名称
                if (string.IsNullOrWhiteSpace(curCompany.Name))
                {
                    stringBuilder.Append("机构名称不应为空\n");
                }
                else if (curCompany.Name.Length > 32)
                {
                    stringBuilder.Append("机构名称长度应小于32\n");
                }
                // 父机构ID
                if (curCompany.Parent.Length > 128)
                {
                    stringBuilder.Append("父机构ID长度应小于128\n");
                }
                else
                {
                    // Parent must be the ID with its last segment removed, or blank for a
                    // single-segment ID. For example, ID "1:05" needs Parent "1".
                    if (!Company.IsParentId(curCompany.Parent, curCompany.ID))
                    {
                        stringBuilder.Append("父机构ID与机构ID层级关系不相符\n");
                    }
                    if (string.IsNullOrWhiteSpace(curCompany.Parent))
                    {
                        // A blank parent creates a top-level company, and this is allowed only
                        // when the caller's range is "0".
                        if(userRange!="0")
                        {
                            stringBuilder.Append("父机构不在您的管辖范围内\n");
                        }
                    }
                    else if (!Company.IsCompanyID(curCompany.Parent))
                    {
                        stringBuilder.Append("父机构ID格式有误\n");
                    }
                    else if (curCompany.Parent != userRange && !curCompany.Parent.StartsWith(userRange + ":"))
                    {
                        stringBuilder.Append("父机构不在您的管辖范围内\n");
                    }
                    else if (!allCompanyId.Contains(curCompany.Parent) && !Company.Exists(curCompany.Parent))
                    {
                        stringBuilder.Append("机构父ID不存在\n");
                    }
                }
                // 用户id
                if (curCompany.UserID.Length > 16)
                {
                    stringBuilder.Append("用户ID长度应小于16\n");
                }
                curCompany.Message += stringBuilder.ToString();
                // Message also holds any duplicate-ID text from the first pass, so a duplicate row
                // stays invalid even when all its fields pass.
                if (curCompany.Message.Length > 0)
                {
                    curCompany.State = false;
                }
            }
        }

        /// <summary>
        /// 将表格导入内存数据结构
        /// </summary>
        /// <param name="userRange">
        /// 导入机构管理范围
        /// </param>
        /// <param name="companysToImport">
        /// 包含待导入机构数据的表格, 其中列名包括:
        ///     ID - 机构ID
        ///     Name - 机构名称
        ///     Parent - 父机构ID
        ///     UserID - 用户Id
        ///  
        /// </param>
        /// <returns>
        /// 机构对象
        /// </returns>
        public static List<CachedImportCompany> AnalysisImportCompanys(string userRange, DataTable companysToImport)
        {
            // If the ID, Name or Parent column is missing, no rows are read, and the empty list is
            // returned after a CheckHandling call that does nothing. The UserID column is
            // optional, and without it every UserID is an empty string.
            var result = new List<CachedImportCompany>();

            if (companysToImport.Columns.Contains("ID") && companysToImport.Columns.Contains("Name") && companysToImport.Columns.Contains("Parent"))
            {
                var userIdOk = companysToImport.Columns.Contains("UserID");
                foreach (DataRow row in companysToImport.Rows)
                {
                    // A DBNull cell turns into an empty string through ToString, so every field is
                    // set to a non-null string.
                    var id = row["ID"].ToString();
                    var name = row["Name"].ToString();
                    var parent = row["Parent"].ToString();
                    var userId = string.Empty;
                    if (userIdOk)
                    {
                        userId = row["UserID"].ToString();
                    }

                    // Rows where all four values are blank are skipped. Skipped rows get no Idx,
                    // so Idx and the duplicate-row numbers count only the kept rows.
                    if (string.IsNullOrWhiteSpace(id) && string.IsNullOrWhiteSpace(name) && string.IsNullOrWhiteSpace(parent) 
                        && string.IsNullOrWhiteSpace(userId))
                    {
                        continue;
                    }
                    CachedImportCompany cachedCompany = new CachedImportCompany();
                    cachedCompany.ID = id;
                    cachedCompany.Name = name;
                    cachedCompany.Parent = parent;
                    cachedCompany.UserID = userId;

                    result.Add(cachedCompany);
                }
            }
            CheckHandling(userRange, result);
            return result;
        }
        #endregion
    }
}
