/*
 * Holds one company row and turns a DataTable into a list of company objects through the data
 * layer's Db.ToList.
 */
using System.Collections.Generic;
using System.Data;

namespace TortaVia.NetTrmp.Common.Model
{
    /// <summary>
    /// 机构（表 Company，主键 ID，形如 0:01:03 的层级编码）
    /// </summary>
    public class Company
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public string Parent { get; set; }
        public string UserID { get; set; }
        public string Leader { get; set; }
        public string LinkId { get; set; }
        public string Description { get; set; }
        public int State { get; set; }
        public int? CompanyType { get; set; }

        /// <summary>
        /// T can be any Company subtype with a parameterless constructor, so the shared conversion
        /// can also fill derived types.
        /// </summary>
        public static List<T> DataTableToList<T>(DataTable dt) where T : Company, new()
        {
            return DAL.Db.ToList<T>(dt);
        }
    }
}
