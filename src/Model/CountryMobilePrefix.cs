/*
 * Holds one country or region's mobile prefix row; MobilePrefix is kept as a string, not as a
 * number.
 */
namespace TortaVia.NetTrmp.Common.Model
{
    /// <summary>
    /// 国家或地区的手机区号（表 CountryMobilePrefix，主键 ID）
    /// </summary>
    public class CountryMobilePrefix
    {
        public int ID { get; set; }
        public string Country { get; set; }
        public string MobilePrefix { get; set; }
        public string Area { get; set; }
    }
}
