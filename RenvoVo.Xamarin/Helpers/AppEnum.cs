/*
 * Holder of the app's enumerations, imported statically by the loans view; none are used yet.
 */
namespace RenvoVo.Xamarin.Helpers
{
    public static class AppEnum
    {
    }
}
