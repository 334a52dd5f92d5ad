/*
 * Both size hooks write a width-greater-than-height flag onto the ContentViewModel in
 * BindingContext, so it sees the latest layout; back presses go to it first.
 */
using RenvoVo.Xamarin.ViewModel;
using Syncfusion.SfRotator.XForms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenvoVo.Xamarin.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainMenuView : ContentPage
    {

        public MainMenuView()
        {
            InitializeComponent();
            rotatorAvisos.ItemTemplate = CreateContenidoTemplate();
        }

        #region Override

        /// <summary>
        /// Sets the landscape orientation flag of the view model
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            var viewModel = BindingContext as ContentViewModel;

            // Before the first layout, Width and Height are both -1, so this yields false until
            // OnSizeAllocated runs.
            if (viewModel != null)
                viewModel.Landscape_Orientation = Width > Height;
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Here you're sure that width and height have been set.
            var viewModel = BindingContext as ContentViewModel;
            // The as-cast gives null for a missing or other-typed context, so the update is
            // skipped.
            if (viewModel != null)
            {
                viewModel.Landscape_Orientation = width > height;
            }
        }

        /// <summary>
        /// Lets the view model handle the back button
        /// </summary>
        /// <returns></returns>
        protected override bool OnBackButtonPressed()
        {
            // A true result consumes the press; false or a null context falls through to the
            // default handling.
            if (((ContentViewModel)BindingContext)?.OnBackButtonPressed() ?? false) return true;
            return base.OnBackButtonPressed();
        }

        #endregion

        private static DataTemplate CreateContenidoTemplate()
        {
            // The factory runs each time the template is inflated, so every item gets its own
            // label and frame instead of sharing one.
            return new DataTemplate(() =>
            {
                var label = new Label
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontFamily = "OpenSansRegular",
                    TextColor = Color.Black,
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                    LineBreakMode = LineBreakMode.WordWrap,
                    Margin = new Thickness(8),
                    FontAttributes = FontAttributes.Bold,
                    TextTransform = TextTransform.Uppercase
                };
                // The path resolves against each item's BindingContext at render time, and a
                // missing Contenido property leaves the label blank without throwing.
                label.SetBinding(Label.TextProperty, "Contenido");

                // With zero padding, the label's 8-unit margin is the only inset inside the card,
                // while the frame's 2-unit margin spaces neighbouring cards apart.
                return new Frame
                {
                    BackgroundColor = Color.FromRgb(212, 222, 212),
                    Padding = new Thickness(0),
                    HasShadow = false,
                    Margin = new Thickness(2),
                    Content = label
                };
            });
        }
    }
}
