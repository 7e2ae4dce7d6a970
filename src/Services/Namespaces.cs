// Suite namespaces that first-commit files name in a using directive only (frmCustomView): nothing of them is used,
// so each holds one internal marker that only makes the namespace exist.
namespace Services.Localisation { internal static class NamespaceMarker { } }
namespace Services.Logger { internal static class NamespaceMarker { } }
namespace Services.Constants { internal static class NamespaceMarker { } }
namespace Services.Exceptions { internal static class NamespaceMarker { } }
namespace Unihelper { internal static class NamespaceMarker { } }
namespace Shared.NucleusFunctions { internal static class NamespaceMarker { } }
namespace Shared.NucleusExceptions { internal static class NamespaceMarker { } }
