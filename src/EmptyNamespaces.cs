// Namespaces that BLL files name only in a using directive; nothing in them is used.
namespace TortaVia.NetTrmp.Common.BLL.UserLog { }
namespace TortaVia.NetTrmp.Common.Model.UserLog { }
namespace TortaVia.NetTrmp.Common.Utility.Extend { }
