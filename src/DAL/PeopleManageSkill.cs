/*
 * Data access for the PeopleManageSkill table. Add does not write the ID column. The GetList
 * overloads take caller-written SQL for the field list, condition and order, pass each through
 * Db.Unbracket and splice it into the query. Where and the order clause add their keywords only
 * when the text is not blank.
 */
using System.Data;
using System.Linq;
using TortaVia.NetTrmp.Common.IDAL;

namespace TortaVia.NetTrmp.Common.DAL
{
    /// <summary>
    /// 教员经营管理、技能分类数据访问类（条件、字段、排序为调用方给出的 SQL 片段）
    /// </summary>
    public class PeopleManageSkill : IPeopleManageSkill
    {
        public bool Exists(int ID)
        {
            return Db.Exists("select 1 from PeopleManageSkill where ID = @p0", ID);
        }

        public bool Add(Model.PeopleManageSkill model)
        {
            // ID is not in the insert column list, so any ID set on the model is not written.
            return Db.Execute("insert into PeopleManageSkill (PID, TypeName, Flag, ManageSkillType) values (@p0, @p1, @p2, @p3)",
                model.PID, model.TypeName, model.Flag, model.ManageSkillType) > 0;
        }

        public bool Update(Model.PeopleManageSkill model)
        {
            return Db.Update("PeopleManageSkill", model, "ID");
        }

        public bool Delete(int ID)
        {
            return Db.Execute("delete from PeopleManageSkill where ID = @p0", ID) > 0;
        }

        /// <summary>
        /// IDlist：以逗号分隔的ID
        /// </summary>
        public bool DeleteList(string IDlist)
        {
            // "3,7,12" becomes {3, 7, 12}. int.Parse accepts spaces around a number, but an empty
            // piece such as the one in "3,,7" makes it throw.
            return Db.Execute("delete from PeopleManageSkill where ID = any(@p0)", IDlist.Split(',').Select(int.Parse).ToArray()) > 0;
        }

        public Model.PeopleManageSkill GetModel(int ID)
        {
            return Db.ToList<Model.PeopleManageSkill>(Db.Query("select * from PeopleManageSkill where ID = @p0", ID)).FirstOrDefault();
        }

        public DataTable GetList(string strWhere)
        {
            return GetList("*", strWhere);
        }

        public DataTable GetList(string strFields, string strFilter)
        {
            // A blank strFilter adds no where clause, so every row is returned.
            return Db.Query($"select {Db.Unbracket(strFields)} from PeopleManageSkill{Where(strFilter)}");
        }

        public DataTable GetList(int Top, string strWhere, string filedOrder)
        {
            var order = string.IsNullOrWhiteSpace(filedOrder) ? "" : " order by " + Db.Unbracket(filedOrder);
            // Top 0 or less adds no limit; Top 5 appends " limit 5" after the order clause.
            return Db.Query($"select * from PeopleManageSkill{Where(strWhere)}{order}" + (Top > 0 ? " limit " + Top : ""));
        }

        private static string Where(string sql)
        {
            return string.IsNullOrWhiteSpace(sql) ? "" : " where " + Db.Unbracket(sql);
        }
    }
}
