// Stands in for DevExpress namespaces that first-commit files name in a using directive only
// (XtraPrinting, XtraPrinting.BarCode, XtraSplashScreen, XtraEditors.Mask, XtraGrid.Views.BandedGrid,
// XtraGrid.Views.Layout, XtraGrid.Views.Tile): nothing of them is used, so each holds one internal marker
// that only makes the namespace exist.
namespace DevExpress.XtraPrinting { internal static class NamespaceMarker { } }
namespace DevExpress.XtraPrinting.BarCode { internal static class NamespaceMarker { } }
namespace DevExpress.XtraSplashScreen { internal static class NamespaceMarker { } }
namespace DevExpress.XtraEditors.Mask { internal static class NamespaceMarker { } }
namespace DevExpress.XtraGrid.Views.BandedGrid { internal static class NamespaceMarker { } }
namespace DevExpress.XtraGrid.Views.Layout { internal static class NamespaceMarker { } }
namespace DevExpress.XtraGrid.Views.Tile { internal static class NamespaceMarker { } }
