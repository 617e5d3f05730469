namespace TortaVia.NetTrmp.Environment
{
    /// <summary>
    /// Fixed values of the product.
    /// </summary>
    public static class NetTrmpConst
    {
        /// <summary>
        /// The built-in system manager account, which has every permission.
        /// </summary>
        public const string SystemManager = "admin";
    }
}
