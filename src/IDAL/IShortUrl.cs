/*
 * Contract mapping short keys to real URLs: AddUrl takes a real URL and returns a string, and
 * GetRealUrl resolves a key.
 */
namespace TortaVia.NetTrmp.Common.IDAL
{
    /// <summary>
    /// 短链接数据访问接口
    /// </summary>
    public interface IShortUrl
    {
        string GetRealUrl(string ShortKey);
        string AddUrl(string Real);
    }
}
