/*
 * Carries one person row read from an Excel import, with a per-person Integral and Price held as
 * doubles.
 */
namespace TortaVia.NetTrmp.Common.Model.RedPocket
{
    /// <summary>
    /// Excel 导入的红包人员
    /// </summary>
    public class ImportPeopleModel
    {
        public string Username { get; set; }
        public string Name { get; set; }
        public double Integral { get; set; }
        public double Price { get; set; }
    }
}
