/*
 * Main-menu item with screen id, title, screen and icon, plus a news flag and text that notify
 * bound views.
 */
namespace RenvoVo.Models.Models
{
    /// <summary>
    /// Entidad con los datos de los elementos del menu principal
    /// </summary>
    public class MenuModel : ViewModelBase
    {
        private bool _hasNews;
        private string _hasNewsText;

        public MenuModel()
        {

        }

        public int ID_PANTALLA { get; set; }

        public string TITULO { get; set; }

        public string PANTALLA { get; set; }

        public string ICONO { get; set; }

        /// <summary>
        /// This setter has no equality check, so it raises HasNews on every assignment, even when
        /// the value is unchanged.
        /// </summary>
        public bool HasNews { get { return _hasNews; } set { _hasNews = value; OnPropertyChanged("HasNews"); } }

        public string HasNewsText { get { return _hasNewsText; } set { _hasNewsText = value; OnPropertyChanged("HasNewsText"); } }
    }
}
