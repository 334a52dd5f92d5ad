/*
 * The answer of every backend call: Mensaje is "Ok" on success or the error text, and Response
 * holds the typed payload (a model, a list or a text) that the callers cast.
 */
namespace RenvoVo.Xamarin.Services
{
    public class ResponseClient
    {
        public string Mensaje { get; set; }
        public object Response { get; set; }
    }
}
