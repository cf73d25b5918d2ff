// Stands in for plug-ins that src/ imports with `using` but whose types it never uses:
// LitJson, HighlightingSystem, Util, NGEnum, Frame.File, ext, Assets.A.Module.Pay. One placeholder each makes the namespace exist.
namespace LitJson { internal static class NamespaceAnchor { } }
namespace HighlightingSystem { internal static class NamespaceAnchor { } }
namespace Util { internal static class NamespaceAnchor { } }
namespace NGEnum { internal static class NamespaceAnchor { } }
namespace Frame.File { internal static class NamespaceAnchor { } }
namespace ext { internal static class NamespaceAnchor { } }
namespace Assets.A.Module.Pay { internal static class NamespaceAnchor { } }
