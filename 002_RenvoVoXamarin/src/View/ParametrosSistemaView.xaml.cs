/*
 * Code-behind for the system-parameters screen; it adds no logic, so all of the numeric fields
 * come from the XAML layout.
 */
using RenvoVo.Xamarin.CustomView;
using RenvoVo.Xamarin.ExtensionMethods;
using RenvoVo.Xamarin.ViewModel;
using Syncfusion.SfNumericUpDown.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenvoVo.Xamarin.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ParametrosSistemaView : ContentView
    {
        public ParametrosSistemaView()
        {
            // Builds the XAML controls; the named fields stay null until this runs.
            InitializeComponent();
        }      

        
    }
}
