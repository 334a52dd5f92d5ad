/*
 * Builds two column-header DataTemplates whose factories each create a new StackLayout holding one
 * image, so every header that uses a template gets its own controls.
 */
using Syncfusion.SfNumericTextBox.XForms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenvoVo.Xamarin.View
{
    public partial class NotificacionesView : ContentView
    {
        /// <summary>
        /// The image here is requested at 30 by 30 units, while the one from
        /// CreateLunaHeaderTemplate is 27 by 27.
        /// </summary>
        private DataTemplate CreateSolHeaderTemplate()
        {
            return new DataTemplate(() =>
            {
                var headerImage = new Image
                {
                    StyleId = "headerImage",
                    Source = "Sol.png",
                    HeightRequest = 30d,
                    WidthRequest = 30d,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };

                var layout = new StackLayout();
                layout.Children.Add(headerImage);
                return layout;
            });
        }

        private DataTemplate CreateLunaHeaderTemplate()
        {
            return new DataTemplate(() =>
            {
                var lunaHeader = new Image
                {
                    StyleId = "LunaHeader",
                    Source = "Luna.png",
                    HeightRequest = 27d,
                    WidthRequest = 27d,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };

                var layout = new StackLayout();
                layout.Children.Add(lunaHeader);
                return layout;
            });
        }
    }
}
