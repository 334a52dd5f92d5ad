/*
 * The app's files import these model namespaces, which hold no types yet; a namespace only exists
 * once it holds a type, so each gets an empty marker.
 */
namespace RenvoVo.Models.Enums { public static class NamespaceMarker { } }
namespace RenvoVo.Models.ReciboLuzPrecargada { public static class NamespaceMarker { } }
namespace RenvoVo.Models.Request { public static class NamespaceMarker { } }
namespace RenvoVo.Models.Response { public static class NamespaceMarker { } }
namespace RenvoVo.Models.Resources { public static class NamespaceMarker { } }
namespace RenvoVo.Models.Helpers { public static class NamespaceMarker { } }
namespace RenvoVo.Models.Interfaces { public static class NamespaceMarker { } }
namespace RenvoVo.Models.LogicaModel { public static class NamespaceMarker { } }
namespace RenvoVo.Models.Processes { public static class NamespaceMarker { } }
namespace RenvoVo.Common { public static class NamespaceMarker { } }
