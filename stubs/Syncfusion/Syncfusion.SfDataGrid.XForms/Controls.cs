// Stand-in for Syncfusion.SfDataGrid.XForms and its PDF export: a stack holding a header row and
// one row per item, each cell made from its column (template, formatted text or switch), rebuilt
// when the items or their collection change. Tapping a row raises GridTapped; toggling an editable
// switch cell raises CurrentCellEndEdit.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Syncfusion.Pdf;
using Xamarin.Forms;

namespace Syncfusion.SfDataGrid.XForms
{
    public enum ColumnSizer { None, Star, Auto }
    public enum SelectionMode { None, Single, Multiple }
    public enum NavigationMode { Row, Cell }
    public enum GridLinesVisibility { None, Both, Horizontal, Vertical }

    public class GridTappedEventArgs : EventArgs
    {
        public object RowData { get; set; }
    }

    public class GridCurrentCellEndEditEventArgs : EventArgs
    {
        public object RowData { get; set; }
        public GridColumn Column { get; set; }
    }

    public class DefaultStyle
    {
        public Color HeaderBackgroundColor { get; set; }
        public Color HeaderForegroundColor { get; set; }
        public Color SelectionBackgroundColor { get; set; }
        public Color SelectionForegroundColor { get; set; }
        public Color CaptionSummaryRowBackgroundColor { get; set; }
        public Color CaptionSummaryRowForegroundColor { get; set; }
        public Color GridCellBorderColor { get; set; }
        public Color AlternatingRowColor { get; set; }
        public Color RowForegroundColor { get; set; }
        public GridLinesVisibility GridLinesVisibility { get; set; }
    }

    public class GridColumn : BindableObject
    {
        public string MappingName { get; set; }
        public string HeaderText { get; set; }
        public FontAttributes HeaderFontAttribute { get; set; }
        public string Format { get; set; }
        public TextAlignment TextAlignment { get; set; }
        public DataTemplate HeaderTemplate { get; set; }

        internal virtual View CreateCell(SfDataGrid grid, object item)
        {
            var label = new Label { HorizontalTextAlignment = TextAlignment };
            label.SetBinding(Label.TextProperty, MappingName, stringFormat: string.IsNullOrEmpty(Format) ? null : "{0:" + Format + "}");
            return label;
        }

        internal string TextOf(object item)
        {
            var value = item?.GetType().GetProperty(MappingName)?.GetValue(item);
            return value is IFormattable f && !string.IsNullOrEmpty(Format) ? f.ToString(Format, null) : Convert.ToString(value);
        }
    }

    public class GridTextColumn : GridColumn { }

    public class GridTemplateColumn : GridColumn
    {
        public DataTemplate CellTemplate { get; set; }

        internal override View CreateCell(SfDataGrid grid, object item)
        {
            var content = CellTemplate?.CreateContent();
            return content as View ?? (content as ViewCell)?.View ?? base.CreateCell(grid, item);
        }
    }

    public class GridSwitchColumn : GridColumn
    {
        internal override View CreateCell(SfDataGrid grid, object item)
        {
            var toggle = new Switch { IsEnabled = grid.AllowEditing };
            toggle.SetBinding(Switch.IsToggledProperty, MappingName, BindingMode.TwoWay);
            // Only switch cells raise CurrentCellEndEdit here, on every Toggled, which also fires
            // when the bound value moves the switch; text cells stay read-only even with
            // AllowEditing, unlike the real grid.
            toggle.Toggled += (s, e) => grid.EndEdit(item, this);
            return toggle;
        }
    }

    public class SfDataGrid : StackLayout
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(SfDataGrid), null,
            propertyChanged: (b, o, n) => ((SfDataGrid)b).Follow(o, n));
        public static readonly BindableProperty AllowEditingProperty = BindableProperty.Create(nameof(AllowEditing), typeof(bool), typeof(SfDataGrid), false,
            propertyChanged: (b, o, n) => ((SfDataGrid)b).Fill());

        public SfDataGrid() => Columns.CollectionChanged += (s, e) => Fill();

        public event EventHandler<GridTappedEventArgs> GridTapped;
        public event EventHandler<GridCurrentCellEndEditEventArgs> CurrentCellEndEdit;

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public bool AllowEditing { get => (bool)GetValue(AllowEditingProperty); set => SetValue(AllowEditingProperty, value); }
        public ObservableCollection<GridColumn> Columns { get; } = new ObservableCollection<GridColumn>();
        public IEnumerable View => ItemsSource;
        public ColumnSizer ColumnSizer { get; set; }
        /// <summary>
        /// Ignored here: no column is ever built from the items' properties, as the real grid does
        /// when this is true.
        /// </summary>
        public bool AutoGenerateColumns { get; set; }
        /// <summary>
        /// This and the sizing, row height and style settings around it are only stored: no row is
        /// highlighted as selected and no column is sized or styled from them.
        /// </summary>
        public SelectionMode SelectionMode { get; set; }
        public NavigationMode NavigationMode { get; set; }
        public bool AllowSwiping { get; set; }
        public bool AllowColumnSelection { get; set; }
        public bool AllowSorting { get; set; }
        public double HeaderRowHeight { get; set; } = -1;
        public bool ShowRowHeader { get; set; }
        public double RowHeight { get; set; }
        public DefaultStyle GridStyle { get; set; }

        /// <summary>Nothing scrolls without a renderer.</summary>
        public void ScrollToRowIndex(int rowIndex, bool canAnimate, ScrollToPosition position) { }
        public void ScrollToColumnIndex(int columnIndex, bool canAnimate, ScrollToPosition position) { }

        internal void EndEdit(object item, GridColumn column) => CurrentCellEndEdit?.Invoke(this, new GridCurrentCellEndEditEventArgs { RowData = item, Column = column });

        /// <summary>Rows follow the bound collection's changes, as the real grid's do.</summary>
        private void Follow(object oldSource, object newSource)
        {
            if (oldSource is INotifyCollectionChanged oldItems) oldItems.CollectionChanged -= OnItemsChanged;
            if (newSource is INotifyCollectionChanged newItems) newItems.CollectionChanged += OnItemsChanged;
            Fill();
        }

        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e) => Fill();

        private static Grid Row(int cells)
        {
            var row = new Grid();
            for (int i = 0; i < cells; i++) row.ColumnDefinitions.Add(new ColumnDefinition());
            return row;
        }

        /// <summary>
        /// Every row is built at once and the whole grid is rebuilt on each change, unlike the real
        /// grid, which creates only the rows in view.
        /// </summary>
        private void Fill()
        {
            Children.Clear();
            if (HeaderRowHeight != 0)
            {
                var header = Row(Columns.Count);
                foreach (var column in Columns)
                {
                    var cell = column.HeaderTemplate?.CreateContent() as View ?? new Label { Text = column.HeaderText, FontAttributes = column.HeaderFontAttribute };
                    header.Children.Add(cell, header.Children.Count, 0);
                }
                Children.Add(header);
            }
            if (ItemsSource == null) return;
            foreach (var item in ItemsSource)
            {
                var row = Row(Columns.Count);
                row.BindingContext = item;
                foreach (var column in Columns) row.Children.Add(column.CreateCell(this, item), row.Children.Count, 0);
                row.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => GridTapped?.Invoke(this, new GridTappedEventArgs { RowData = item })) });
                Children.Add(row);
            }
        }

        internal string[] Lines() =>
            new[] { string.Join(" | ", Columns.Select(c => c.HeaderText ?? c.MappingName)) }
            .Concat((ItemsSource ?? new object[0]).Cast<object>().Select(item => string.Join(" | ", Columns.Select(c => c.TextOf(item))))).ToArray();
    }
}

namespace Syncfusion.SfDataGrid.XForms.Exporting
{
    public class DataGridPdfExportOption
    {
        public bool FitAllColumnsInOnePage { get; set; }
    }

    /// <summary>The grid's rows as text lines, drawn onto a page.</summary>
    public class PdfGrid
    {
        internal string[] Lines;
        public void Draw(PdfPage page, Syncfusion.Drawing.PointF location) => page.Lines.AddRange(Lines);
    }

    public class DataGridPdfExportingController
    {
        /// <summary>
        /// The view and option arguments are ignored: the export comes from the grid's columns and
        /// ItemsSource as plain text lines joined with bars, unlike the real exporter's drawn
        /// table.
        /// </summary>
        public PdfGrid ExportToPdfGrid(SfDataGrid grid, IEnumerable view, DataGridPdfExportOption option, PdfDocument document) => new PdfGrid { Lines = grid.Lines() };
    }
}
