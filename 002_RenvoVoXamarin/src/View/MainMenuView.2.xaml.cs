/*
 * Builds the main menu page from its compiled XAML and supplies a static helper that returns a
 * card template. Each card binds its item's Contenido text into a label and places that label
 * inside a padded, shadowless frame.
 */
using RenvoVo.Xamarin.ViewModel;
using Syncfusion.SfRotator.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenvoVo.Xamarin.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainMenuView : ContentPage
    {
        public MainMenuView()
        {
            // Loads the compiled XAML layout, so it must run before any element named in the XAML
            // is used.
            InitializeComponent();
        }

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
