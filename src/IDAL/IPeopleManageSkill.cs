/*
 * Contract for trainer management and skill categories keyed by int ID. Its GetList overloads take
 * a where clause, a field list with a filter, or a top count with a where clause and an order
 * field. DeleteList takes its IDs as one string.
 */
using System.Data;

namespace TortaVia.NetTrmp.Common.IDAL
{
    /// <summary>
    /// 教员经营管理、技能分类数据访问（条件为 SQL 片段）
    /// </summary>
    public interface IPeopleManageSkill
    {
        bool Exists(int ID);
        bool Add(Model.PeopleManageSkill model);
        bool Update(Model.PeopleManageSkill model);
        bool Delete(int ID);
        bool DeleteList(string IDlist);
        Model.PeopleManageSkill GetModel(int ID);
        DataTable GetList(string strWhere);
        DataTable GetList(string strFields, string strFilter);
        DataTable GetList(int Top, string strWhere, string filedOrder);
    }
}
