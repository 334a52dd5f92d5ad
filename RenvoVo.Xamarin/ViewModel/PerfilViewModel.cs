/*
 * The profile screen. Inicializar reads NumEmpleado and NIP from Application.Current.Properties,
 * asks GetPerfilEmpleado for the employee and shows their number, NIP and name in USUARIO; a
 * non-Ok answer is shown as the error. SignOutCommand forgets the stored access and reloads the
 * menu, which then opens the access view.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using RenvoVo.Models.Models;
using RenvoVo.Xamarin.Services;
using Xamarin.Forms;

namespace RenvoVo.Xamarin.ViewModel
{
    public class PerfilViewModel : ContentViewModel
    {
        #region Declaraciones
        UsuarioPerfil _usuario;
        bool _isKeyboardVisible;
        ICommand _signOutCommand;
        #endregion Declaraciones

        #region Propiedades

        public UsuarioPerfil USUARIO
        {
            get
            {
                return _usuario;
            }
            set
            {
                // UsuarioPerfil does not override equality here, so this compares references:
                // every new instance, even one with the same values, raises both changes.
                if (_usuario != value)
                {
                    _usuario = value;
                    OnPropertyChanged("USUARIO");
                    // Nip is read from USUARIO, so its change is raised here too.
                    OnPropertyChanged("Nip");
                }
            }
        }

        public string Nip
        {
            get
            {
                // The null-conditional read gives null until Inicializar sets USUARIO.
                return USUARIO?.Nip;
            }
        }

        public bool IsKeyboardVisible
        {
            get
            {
                return _isKeyboardVisible;
            }
            set
            {
                if (_isKeyboardVisible != value)
                {
                    _isKeyboardVisible = value;
                    OnPropertyChanged("IsKeyboardVisible");
                }
            }
        }

        #endregion Propiedades

        #region Comandos

        public ICommand SignOutCommand
        {
            get
            {
                return _signOutCommand ??
                    (_signOutCommand = new Command(async () =>
                    {
                        try
                        {
                            // Removing a key that is not stored just returns false, so signing out
                            // twice does not fail.
                            foreach (var key in new[] { "AccessKey", "NameAccessKey", "NIP", "NumEmpleado", "NombreEmpleado" })
                            {
                                Application.Current.Properties.Remove(key);
                            }
                            // Persists the removal at once, instead of leaving it in memory until
                            // the properties are next saved.
                            await Application.Current.SavePropertiesAsync();
                            await Singleton.LoadMenu();
                        }
                        catch (Exception e)
                        {
                            await Application.Current.MainPage.DisplayAlert("Ocurrio un error", e.Message, "Ok");
                        }
                    }));
            }
        }

        #endregion Comandos

        #region Métodos

        /// <summary>
        /// Nothing here is caught. A missing NumEmpleado or NIP key throws KeyNotFoundException,
        /// and a non-numeric number makes int.Parse throw FormatException; both reach the caller.
        /// </summary>
        public async Task Inicializar()
        {
            Singleton.ChangeFooterText("");
            Singleton.ChangeCurrentViewTitle("Perfil");

            var properties = Application.Current.Properties;
            string numEmpleado = properties["NumEmpleado"].ToString();

            ConsultasWebService consultasWebService = new ConsultasWebService();
            ResponseClient respuesta = await consultasWebService.GetPerfilEmpleado(int.Parse(numEmpleado));

            if (respuesta.Mensaje.Trim().Equals("Ok"))
            {
                ResultadoPerfilEmpleado perfil = (ResultadoPerfilEmpleado)respuesta.Response;
                // The number and NIP come from the stored properties; only the name comes from the
                // service.
                USUARIO = new UsuarioPerfil { Matricula = numEmpleado, Nip = properties["NIP"].ToString(), Nombre = perfil.NombreEmpleado };
            }
            else
            {
                // A non-Ok answer leaves USUARIO as it was, which is null on the first load.
                await Application.Current.MainPage.DisplayAlert("Ocurrio un error", respuesta.Mensaje.Trim(), "Ok");
            }
        }

        #endregion Métodos
    }

    /// <summary>The employee as the profile screen shows them.</summary>
    public class UsuarioPerfil
    {
        public string Matricula { get; set; }
        public string Nip { get; set; }
        public string Nombre { get; set; }
        /// <summary>
        /// Inicializar never sets the two surname properties, so they stay null.
        /// </summary>
        public string ApellidoPaterno { get; set; }
        public string ApellidoMaterno { get; set; }
    }
}
