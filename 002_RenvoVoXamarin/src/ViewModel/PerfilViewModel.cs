/*
 * The profile screen: shows the signed-in employee's number, NIP and name as the service knows
 * them, and signs out by forgetting the stored access and reopening the menu at the access view.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using RenvoVo.Models.Models;
using RenvoVo.Xamarin.Services;
using Xamarin.Forms;

namespace RenvoVo.Xamarin.ViewModel
{
    public class PerfilViewModel : ContentViewModel
    {
        UsuarioPerfil _usuario;
        ICommand _signOutCommand;

        public UsuarioPerfil USUARIO
        {
            get => _usuario;
            set { _usuario = value; OnPropertyChanged(); }
        }

        public string Nip => USUARIO?.Nip;

        public bool IsKeyboardVisible { get; set; }

        public ICommand SignOutCommand => _signOutCommand ?? (_signOutCommand = new Command(async () =>
        {
            foreach (var key in new[] { "AccessKey", "NameAccessKey", "NIP", "NumEmpleado", "NombreEmpleado" })
                Application.Current.Properties.Remove(key);
            await Application.Current.SavePropertiesAsync();
            await Singleton.LoadMenu();
        }));

        public async Task Inicializar()
        {
            Singleton.ChangeFooterText("");
            Singleton.ChangeCurrentViewTitle("Perfil");
            var properties = Application.Current.Properties;
            var numEmpleado = properties["NumEmpleado"].ToString();
            var response = await new ConsultasWebService().GetPerfilEmpleado(int.Parse(numEmpleado));
            if (response.Mensaje.Trim() != "Ok")
            {
                await Application.Current.MainPage.DisplayAlert("Ocurrio un error", response.Mensaje.Trim(), "Ok");
                return;
            }
            var perfil = (ResultadoPerfilEmpleado)response.Response;
            USUARIO = new UsuarioPerfil { Matricula = numEmpleado, Nip = properties["NIP"].ToString(), Nombre = perfil.NombreEmpleado };
            OnPropertyChanged(nameof(Nip));
        }
    }

    /// <summary>The employee as the profile screen shows them.</summary>
    public class UsuarioPerfil
    {
        public string Matricula { get; set; }
        public string Nip { get; set; }
        public string Nombre { get; set; }
        public string ApellidoPaterno { get; set; }
        public string ApellidoMaterno { get; set; }
    }
}
