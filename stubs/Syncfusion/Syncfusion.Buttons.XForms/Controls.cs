// Stand-in for Syncfusion.Buttons.XForms: a button that can hold a view as its content, and a
// switch whose IsOn follows the Xamarin.Forms switch's toggle.
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    [ContentProperty(nameof(Content))]
    public class SfButton : Button
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(SfButton), null,
            propertyChanged: (b, o, n) => { if (n is Element e) e.Parent = (Element)b; });
        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }

        /// <summary>The content binds to the button's context, as a child view does.</summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (Content != null) SetInheritedBindingContext(Content, BindingContext);
        }
    }

    public enum VisualType { Default, Cupertino, Material, Fluent }
    public class OnState { }
    public class OffState { }
    public class SwitchSettings : BindableObject { }

    public class DefaultSwitchSettings<T> : SwitchSettings
    {
        public Color TrackColor { get; set; }
        public Color TrackBorderColor { get; set; }
        public double TrackBorderWidth { get; set; }
        public double TrackCornerRadius { get; set; }
        public double TrackHeightRequest { get; set; }
        public double TrackWidthRequest { get; set; }
        public Color ThumbColor { get; set; }
        public Color ThumbBorderColor { get; set; }
        public double ThumbBorderWidth { get; set; }
        public double ThumbCornerRadius { get; set; }
        public double ThumbHeightRequest { get; set; }
        public double ThumbWidthRequest { get; set; }
        public bool HasThumbShadow { get; set; }
    }

    public class SfSwitch : Switch
    {
        /// <summary>
        /// A null IsOn simply turns this switch off; the real SfSwitch, with
        /// AllowIndeterminateState, shows null as a third state.
        /// </summary>
        public static readonly BindableProperty IsOnProperty = BindableProperty.Create(nameof(IsOn), typeof(bool?), typeof(SfSwitch), false, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((SfSwitch)b).IsToggled = (bool?)n == true);
        public static readonly BindableProperty SwitchSettingsProperty = BindableProperty.Create(nameof(SwitchSettings), typeof(SwitchSettings), typeof(SfSwitch));

        public SfSwitch() => Toggled += (s, e) => IsOn = e.Value;

        public bool? IsOn { get => (bool?)GetValue(IsOnProperty); set => SetValue(IsOnProperty, value); }
        /// <summary>
        /// SwitchSettings and VisualType are stored but change nothing drawn here, unlike the real
        /// control, which styles the track and thumb from them.
        /// </summary>
        public SwitchSettings SwitchSettings { get => (SwitchSettings)GetValue(SwitchSettingsProperty); set => SetValue(SwitchSettingsProperty, value); }
        public bool AllowIndeterminateState { get; set; }
        public VisualType VisualType { get; set; }
    }
}
