// Namespaces of the library that files name in a using directive while nothing in them is used yet.
namespace DM2WebLib.Commserve { }
namespace DM2WebLib.Webconfig { }
namespace DM2WebLib.Log { }
namespace DM2WebLib.Utils.IO { }
namespace DM2WebLib.WSHandlers { }
