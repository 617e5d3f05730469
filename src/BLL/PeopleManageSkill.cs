/*
 * Reads and writes manage-skill rows through a data-access object shared by the class, mostly
 * passing calls and raw filter strings straight through. GetModel by name and GetModelList turn
 * DataTables into models with DataTableToList. GetTrainManageSkillId builds on the name lookup to
 * return an ID, or 0 when nothing matches.
 */
using System;
using System.Data;
using System.Collections.Generic;
using TortaVia.NetTrmp.Common.Model;
namespace TortaVia.NetTrmp.Common.BLL
{
	/// <summary>
	/// 教练员管理技能 业务逻辑类PeopleManageSkill 的摘要说明。
	/// </summary>
	public class PeopleManageSkill
	{
		private readonly static TortaVia.NetTrmp.Common.IDAL.IPeopleManageSkill dal = TortaVia.NetTrmp.Common.DALFactory.DataAccess.CreatDalInstace<TortaVia.NetTrmp.Common.IDAL.IPeopleManageSkill>();
		public PeopleManageSkill()
		{}
		#region  BasicMethod

		/// <summary>
		/// 是否存在该记录
		/// </summary>
		public static bool Exists(int ID)
		{
			return dal.Exists(ID);
		}


		/// <summary>
		/// 增加一条数据
		/// </summary>
		public static bool Add(TortaVia.NetTrmp.Common.Model.PeopleManageSkill model)
		{
			return dal.Add(model);
		}
		/// <summary>
		/// 更新一条数据
		/// </summary>
		public static bool Update(TortaVia.NetTrmp.Common.Model.PeopleManageSkill model)
		{
			return dal.Update(model);
		}

		/// <summary>
		/// 删除一条数据
		/// </summary>
		public static bool Delete(int ID)
		{			
			return dal.Delete(ID);
		}
		/// <summary>
		/// 批量删除数据
		/// </summary>
		public static bool DeleteList(string IDlist )
		{
			return dal.DeleteList(IDlist);
		}


		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		public static TortaVia.NetTrmp.Common.Model.PeopleManageSkill GetModel(int ID)
		{			
			return dal.GetModel(ID);
		}


        /// <summary>
        /// 获取训练管理技能模型
        /// </summary>
        /// <param name="typeName"></param>
        /// <param name="flag"></param>
        /// <returns></returns>
        public static TortaVia.NetTrmp.Common.Model.PeopleManageSkill GetModel(string typeName, int flag)
        {
            // Builds a raw filter string and doubles single quotes, so a'b becomes 'a''b' inside
            // the literal; a null typeName matches an empty name. flag is compared with the
            // ManageSkillType column, not Flag, and the first matching row wins.
            List<TortaVia.NetTrmp.Common.Model.PeopleManageSkill> skills = DataTableToList(GetList(string.Format(" [TypeName]='{0}' and [ManageSkillType]={1}", (typeName ?? string.Empty).Replace("'", "''"), flag)));
            if (skills.Count > 0)
            {
                return skills[0];
            }
            return null;
        }
		/// <summary>
		/// 获得数据列表
		/// </summary>
		public static DataTable GetList(string strWhere)
		{
			// strWhere is passed on unchanged, so the caller fully controls the filter text.
			return dal.GetList(strWhere);
		}
        /// <summary>
        /// 获得数据列表
        /// </summary>
        public static DataTable GetList(string strFields, string strFilter)
        {
            return dal.GetList(strFields,strFilter);
        }

		/// <summary>
		/// 获得前几行数据
		/// </summary>
		public static DataTable GetList(int Top,string strWhere,string filedOrder)
		{
			return dal.GetList(Top,strWhere,filedOrder);
		}
		/// <summary>
		/// 获得数据列表
		/// </summary>
		public static List<TortaVia.NetTrmp.Common.Model.PeopleManageSkill> GetModelList(string strWhere)
		{
			DataTable dt = dal.GetList(strWhere);
			return DataTableToList(dt);
		}
		public static List<TortaVia.NetTrmp.Common.Model.PeopleManageSkill> DataTableToList(DataTable dt)
		{
			List<TortaVia.NetTrmp.Common.Model.PeopleManageSkill> modelList = new List<TortaVia.NetTrmp.Common.Model.PeopleManageSkill>();
			int rowsCount = dt.Rows.Count;
			if (rowsCount > 0)
			{
				TortaVia.NetTrmp.Common.Model.PeopleManageSkill model;
				for (int n = 0; n < rowsCount; n++)
				{
					model = new TortaVia.NetTrmp.Common.Model.PeopleManageSkill();
					// DBNull converts to "", so empty cells keep the model's default; non-numeric
					// text makes int.Parse throw FormatException.
					if (dt.Rows[n]["ID"].ToString() != "")
					{
						model.ID = int.Parse(dt.Rows[n]["ID"].ToString());
					}
					if (dt.Rows[n]["PID"].ToString() != "")
					{
						model.PID = int.Parse(dt.Rows[n]["PID"].ToString());
					}
					// TypeName is always assigned, so a DBNull cell gives an empty string rather
					// than null.
					model.TypeName = dt.Rows[n]["TypeName"].ToString();
					if (dt.Rows[n]["Flag"].ToString() != "")
					{
						model.Flag = int.Parse(dt.Rows[n]["Flag"].ToString());
					}
					if (dt.Rows[n]["ManageSkillType"].ToString() != "")
					{
						model.ManageSkillType = int.Parse(dt.Rows[n]["ManageSkillType"].ToString());
					}
					modelList.Add(model);
				}
			}
			return modelList;
		}

		/// <summary>
		/// 获得数据列表
		/// </summary>
		public static DataTable GetAllList()
		{
			// Passes an empty condition to GetList.
			return GetList("");
		}

		/// <summary>
		/// 获取教员管理技能id
		/// </summary>
		/// <param name="manageSkillName"></param>
		/// <param name="flag"></param>
		/// <returns></returns>
	    public static int GetTrainManageSkillId(string manageSkillName, int flag)
	    {
	        // Returns 0 when no row matches, so a stored ID of 0 cannot be told apart from a
	        // missing skill by the return value alone.
	        int manageSkillId = 0;
            // 获取模型
	        TortaVia.NetTrmp.Common.Model.PeopleManageSkill model = GetModel(manageSkillName, flag);
            // 判断模型是否存在
	        if (model != null)
	        {
                // 赋值                
                manageSkillId = model.ID;	            
	        }
            // 返回教员管理技能id
	        return manageSkillId;
	    }
		#endregion  BasicMethod
	}
}
