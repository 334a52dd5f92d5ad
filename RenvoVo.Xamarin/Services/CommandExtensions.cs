/*
 * Lets a command held as ICommand re-query whether it can run; only Xamarin.Forms commands can.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace RenvoVo.Xamarin.Services
{
    public static class CommandExtensions
    {
        public static void ChangeCanExecute(this ICommand command) => (command as Command)?.ChangeCanExecute();
    }
}
