/*
 * The app's start: the main menu inside a navigation page. On start the menu loads from the stored
 * access key, or shows the access screen when there is none.
 */
using RenvoVo.Xamarin.View;
using RenvoVo.Xamarin.ViewModel;
using Xamarin.Forms;

namespace RenvoVo.Xamarin
{
    public class App : Application
    {
        public App()
        {
            Resources = new Themes.RenvoVoTheme();
            Singleton.Menu = new MainMenuVM();
            MainPage = new NavigationPage(new MainMenuView { BindingContext = Singleton.Menu });
        }

        protected override async void OnStart()
        {
            await Singleton.Menu.Inicializar("", 0);
        }
    }
}
