/*
 * Xamarin.Forms content view that exposes a bindable command, which a host page can set, and uses
 * itself as binding context so its XAML resolves bindings against that command.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenvoVo.Xamarin.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUpNotificacionesView : ContentView
    {
		/// <summary>
		/// Defaults to null and binds two-way.
		/// </summary>
		public static readonly BindableProperty AbrirNotificacionesCommandProperty = BindableProperty.Create(nameof(AbrirNotificacionesCommand), typeof(Command), typeof(PopUpNotificacionesView), null, BindingMode.TwoWay);
		public Command AbrirNotificacionesCommand
		{
			get { return (Command)GetValue(AbrirNotificacionesCommandProperty); }
			set { SetValue(AbrirNotificacionesCommandProperty, value); }
		}

		public PopUpNotificacionesView()
        {
            InitializeComponent();
			// Overrides any inherited context.
			BindingContext = this;
		}
	}
}
