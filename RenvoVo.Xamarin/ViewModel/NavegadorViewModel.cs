/*
 * Backs an in-app browser: it holds the address to load and a loading indicator, and supplies
 * commands that act on a WebView passed as the command parameter. The navigating and navigated
 * commands switch the indicator around each page load. The back command steps back through the
 * page history and, once none is left, closes the modal through Singleton.PopNavigationModal.
 */
using Xamarin.Forms;
using System.Windows.Input;

namespace RenvoVo.Xamarin.ViewModel
{
    public class NavegadorViewModel : ContentViewModel
    {
        string _url;

        bool _showActivityIndicator;

        ICommand _webViewNavigatingCommand;

        ICommand _webViewNavigatedCommand;

        ICommand _navigationBackCommand;

        ICommand _navigationForwardCommand;

        ICommand _navigationReloadCommand;

        public NavegadorViewModel(string url)
        {
            URL = url;
        }

        /// <summary>
        /// The constructor sets this, and later changes notify only when the address differs.
        /// </summary>
        public string URL
        {
            get
            {
                return _url;
            }
            set
            {
                if (_url != value)
                {
                    _url = value;
                    OnPropertyChanged(nameof(URL));
                }
            }
        }

        public bool ShowActivityIndicator
        {
            get { return _showActivityIndicator; }
            set
            {
                if (_showActivityIndicator != value)
                {
                    _showActivityIndicator = value;
                    OnPropertyChanged(nameof(ShowActivityIndicator));
                }
            }
        }

        /// <summary>
        /// The indicator stays on until the navigated command runs for the same load.
        /// </summary>
        public ICommand WebViewNavigatingCommand => _webViewNavigatingCommand ??
            (_webViewNavigatingCommand = new Command(() => ShowActivityIndicator = true));

        public ICommand WebViewNavigatedCommand => _webViewNavigatedCommand ??
            (_webViewNavigatedCommand = new Command(() => ShowActivityIndicator = false));

        /// <summary>
        /// A null parameter does nothing. With no history left, back closes the browser instead of
        /// being ignored.
        /// </summary>
        public ICommand NavigationBackCommand => _navigationBackCommand ??
            (_navigationBackCommand = new Command<WebView>((e) =>
            {
                if (e is not null)
                {
                    if (e.CanGoBack)
                    {
                        e.GoBack();
                    }
                    else
                        Singleton.PopNavigationModal();
                }
            }));

        /// <summary>
        /// Forward does nothing when there is no forward history.
        /// </summary>
        public ICommand NavigationForwardCommand => _navigationForwardCommand ??
            (_navigationForwardCommand = new Command<WebView>((e) =>
            {
                if (e is not null && e.CanGoForward)
                {
                    e.GoForward();
                }
            }));

        public ICommand NavigationReloadCommand => _navigationReloadCommand ??
            (_navigationReloadCommand = new Command<WebView>((e) =>
            {
                if (e is not null)
                {
                    e.Reload();
                }
            }));
    }
}
