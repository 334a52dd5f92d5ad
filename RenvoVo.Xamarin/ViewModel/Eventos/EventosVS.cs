/*
 * The events view model under the name the events view declares it by.
 */
namespace RenvoVo.Xamarin.ViewModel.Eventos
{
    public class EventosVS : EventosViewModel
    {
    }
}
