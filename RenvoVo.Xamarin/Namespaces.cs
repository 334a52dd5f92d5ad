/*
 * The app's files import these namespaces, which hold no types yet; a namespace only exists once
 * it holds a type, so each gets an empty marker.
 */
namespace RenvoVo.Xamarin.Content { internal static class NamespaceMarker { } }
namespace RenvoVo.Xamarin.ViewModels { internal static class NamespaceMarker { } }
namespace RenvoVo.Xamarin.Resources { internal static class NamespaceMarker { } }
namespace RenvoVo.Xamarin.Features.ShipPositions { internal static class NamespaceMarker { } }
namespace RenvoVo.Xamarin.Common { internal static class NamespaceMarker { } }
namespace RenvoVo.Xamarin.CustomView { internal static class NamespaceMarker { } }
namespace RenvoVo.Xamarin.ExtensionMethods { internal static class NamespaceMarker { } }
