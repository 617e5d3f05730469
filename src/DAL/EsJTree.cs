/*
 * Builds a jsTree-style JSON array from any table that has ID, Parent, Name and State columns. The
 * method checks the table name and the caller's right first. One recursive query then gathers the
 * subtree under sPid with the state and range filters. The rows are grouped by parent, and a local
 * recursive function turns each node and its children into JSON. That function marks the start
 * node selected and opens every ancestor on its path.
 */
using System;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TortaVia.NetTrmp.Common.IDAL;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// JSON 格式树（jsTree 节点：id、text、children、state）数据访问类：树表需有 ID、Parent、Name、State 列
    /// </summary>
    public class EsJTree : IEsJTree
    {
        /// <summary>
        /// The table name is spliced into the SQL text, so only plain identifiers may reach the
        /// query.
        /// </summary>
        private static readonly Regex regTableName = new Regex(@"^[A-Za-z_][A-Za-z0-9_]*$", RegexOptions.Compiled);

        /// <summary>
        /// sPid 下的整棵子树（bSelf 时以 sPid 节点为根）；nState 为 0 或 1 时只取该状态的节点；
        /// peoplerange 非空时只取该范围内的节点及其上级；start 节点选中、其上级展开；IsHaveRight(nRequestRole) 为 false 时为空树
        /// </summary>
        public string GetJsonTree(string start, string sPid, string sTableName, bool bSelf, int nState, string username, string companyid, string peoplerange, int nResourceCountVisibilityInTreeMenu, Func<int, bool> IsHaveRight, int nRequestRole, int nFlag)
        {
            if (sTableName == null || !regTableName.IsMatch(sTableName))
                throw new ArgumentException("树表名只能是普通标识符", nameof(sTableName));
            // A null delegate skips the rights check; a denied right returns an empty JSON array,
            // not an error.
            if (IsHaveRight != null && !IsHaveRight(nRequestRole))
                return "[]";

            // The anchor takes sPid and its direct children, and the union walks down through
            // Parent links, dropping duplicate rows. An nState such as -1 turns the state filter
            // off. An empty range turns the range filter off; otherwise, with range 'A:B', the IDs
            // 'A', 'A:B' and 'A:B:C' are kept.
            var rows = Db.Query($@"with recursive t as (
                    select ID, Parent, Name, State from {sTableName} where ID = @p0 or Parent = @p0
                    union select c.ID, c.Parent, c.Name, c.State from {sTableName} c join t on c.Parent = t.ID)
                select ID, Parent, Name from t where (@p1 not in (0, 1) or State = @p1)
                    and (@p2 = '' or ID = @p2 or ID like @p2 || ':%' or @p2 like ID || ':%') order by ID",
                sPid, nState, peoplerange ?? string.Empty).Rows.Cast<DataRow>().ToList();
            // Grouping by Parent lets each node find its children in one lookup; a key with no
            // rows gives an empty group.
            var children = rows.ToLookup(r => r["Parent"] as string);

            JObject Node(DataRow row)
            {
                var id = (string)row["ID"];
                // Children are built before the parent's state is set, so the parent can see
                // whether any child already carries a state.
                var node = new JObject { ["id"] = id, ["text"] = (string)row["Name"], ["children"] = new JArray(children[id].Select(Node)) };
                // Only start is selected; a node with any child that has a state is opened, so
                // every node from the root down to start ends up expanded.
                if (id == start)
                    node["state"] = new JObject { ["selected"] = true };
                else if (node["children"].Any(c => c["state"] != null))
                    node["state"] = new JObject { ["opened"] = true };
                return node;
            }

            // With bSelf the sPid row itself is the root; otherwise its children are. A node whose
            // parent was filtered out is never reached, so its whole subtree is dropped.
            var roots = bSelf ? rows.Where(r => (string)r["ID"] == sPid) : children[sPid];
            return new JArray(roots.Select(Node)).ToString(Formatting.None);
        }
    }
}
