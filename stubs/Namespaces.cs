// Stand-ins for namespaces of other assemblies that the library names only in a using directive;
// nothing is taken from them. Each holds an internal marker so the namespace exists.
namespace AppMsg { internal static class NamespaceMarker { } }
namespace CommonCode { internal static class NamespaceMarker { } }
namespace CVManagedLogger { internal static class NamespaceMarker { } }
namespace CVXmlManagedMsg { internal static class NamespaceMarker { } }
namespace CVXmlManagedMsgBase { internal static class NamespaceMarker { } }
namespace DM2AppMgrCpp { internal static class NamespaceMarker { } }
namespace DM2Base { internal static class NamespaceMarker { } }
namespace DM2Logger { internal static class NamespaceMarker { } }
namespace DnAConf { internal static class NamespaceMarker { } }
namespace SevenZip { internal static class NamespaceMarker { } }
