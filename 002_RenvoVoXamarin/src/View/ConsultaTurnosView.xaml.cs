/*
 * Keeps the view model's landscape flag matching the view's shape, with width above height meaning
 * landscape, and sets it when a binding context arrives and on each resize.
 */
using RenvoVo.Xamarin.ViewModel;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenvoVo.Xamarin.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConsultaTurnosView : ContentView
    {
        public ConsultaTurnosView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Before the first layout, Width and Height are both -1, so this gives portrait.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            ((ContentViewModel)BindingContext).Landscape_Orientation = Width > Height;
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            if (BindingContext is ConsultaTurnosViewModel viewModel)
            {
                // Skipped while the keyboard shows, since a 400 by 700 view squeezed to 400 by 350
                // would otherwise read as landscape.
                if (viewModel.IsKeyboardVisible == true) { return; }
                viewModel.Landscape_Orientation = width > height;
            }
        }
    }
}
