/*
 * A plain data class for one permission definition; MoudleID is an int, as is Moudle.ID, while
 * GlobalFlag and AuthorizeFlag are nullable ints.
 */
namespace TortaVia.NetTrmp.Common.Model.Permission
{
    /// <summary>
    /// 权限定义
    /// </summary>
    public class Permissions
    {
        public int ID { get; set; }
        public int MoudleID { get; set; }
        public string Class { get; set; }
        public int ClassOrder { get; set; }
        public string Description { get; set; }
        public int? GlobalFlag { get; set; }
        public int? AuthorizeFlag { get; set; }
        public string AuthorizeURL { get; set; }
    }
}
