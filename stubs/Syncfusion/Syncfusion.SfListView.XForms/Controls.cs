// Stand-in for Syncfusion.SfListView.XForms: a stack of one view per item, made from ItemTemplate
// under an optional header; tapping an item's view raises ItemTapped with that item.
using System;
using System.Collections;
using Xamarin.Forms;

namespace Syncfusion.ListView.XForms
{
    public enum SelectionMode { None, Single, Multiple }
    public enum AutoFitMode { None, Height, DynamicHeight }

    public class ItemTappedEventArgs : EventArgs
    {
        public object ItemData { get; set; }
    }

    public class SfListView : StackLayout
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(SfListView), null,
            propertyChanged: (b, o, n) => ((SfListView)b).Fill());
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(SfListView), null,
            propertyChanged: (b, o, n) => ((SfListView)b).Fill());
        public static readonly BindableProperty HeaderTemplateProperty = BindableProperty.Create(nameof(HeaderTemplate), typeof(DataTemplate), typeof(SfListView), null,
            propertyChanged: (b, o, n) => ((SfListView)b).Fill());

        public event EventHandler<ItemTappedEventArgs> ItemTapped;

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public DataTemplate HeaderTemplate { get => (DataTemplate)GetValue(HeaderTemplateProperty); set => SetValue(HeaderTemplateProperty, value); }
        /// <summary>
        /// SelectionMode, AutoFitMode and IsScrollingEnabled are stored only; nothing is selected,
        /// fitted or scrolled here.
        /// </summary>
        public SelectionMode SelectionMode { get; set; }
        public AutoFitMode AutoFitMode { get; set; }
        public bool IsScrollingEnabled { get; set; }

        private static View Make(DataTemplate template)
        {
            object content;
            try { content = template?.CreateContent(); }
            catch (InvalidOperationException e) when (e.Message == "LoadTemplate should not be null") { content = null; } // an empty <DataTemplate/> in XAML has no loader and shows nothing
            return content as View ?? (content as ViewCell)?.View;
        }

        /// <summary>
        /// Only a new ItemsSource or template rebuilds the list; changes inside the bound
        /// collection are not followed, unlike the real SfListView.
        /// </summary>
        private void Fill()
        {
            Children.Clear();
            var header = Make(HeaderTemplate);
            if (header != null) Children.Add(header);
            if (ItemsSource == null) return;
            foreach (var item in ItemsSource)
            {
                var view = Make(ItemTemplate);
                if (view == null) continue;
                view.BindingContext = item;
                view.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => ItemTapped?.Invoke(this, new ItemTappedEventArgs { ItemData = item })) });
                Children.Add(view);
            }
        }
    }
}
