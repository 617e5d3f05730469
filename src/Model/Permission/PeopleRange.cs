/*
 * Plain settable properties for one range row; ID is an int key, and Flag is the only nullable
 * field.
 */
namespace TortaVia.NetTrmp.Common.Model.Permission
{
    /// <summary>
    /// 用户管理范围
    /// </summary>
    public class PeopleRange
    {
        public int ID { get; set; }
        public string Username { get; set; }
        public string CompanyID { get; set; }
        public string ApplyRange { get; set; }
        public int? Flag { get; set; }
    }
}
