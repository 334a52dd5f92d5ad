/*
 * Builds the driver notifications screen in code and binds its parts to the view model held in
 * BindingContext. A notification list, a message panel and a dates panel share the same grid row,
 * and each is shown by its own visibility flag. Edited date cells pass through
 * dataGrid_CurrentCellEndEdit, which validates and then saves; the day and night columns get
 * sun and moon header images.
 *
 * The view also keeps the view model's landscape flag in step with its own size,
 * returns the date grid and info scroll view to the top-left before opening a tapped notification,
 * and exports the date grid to PDF. The export runs from Button_Clicked into PdfWindows, which
 * needs storage and then camera permission from a service resolved in the constructor. It builds
 * the PDF in memory and hands the stream to a save service chosen by platform.
 */
using RenvoVo.Xamarin.Interfaces;
using RenvoVo.Xamarin.ViewModel;
using Syncfusion.Pdf;
using Syncfusion.SfDataGrid.XForms.Exporting;
using System;
using System.IO;
using Xamarin;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RenvoVo.Xamarin.Behaviors;
using RenvoVo.Xamarin.Converters;
using RenvoVo.Xamarin.ViewModels;
using Syncfusion.SfDataGrid.XForms;
using Syncfusion.XForms.Buttons;
using Syncfusion.SfNumericTextBox.XForms;

namespace RenvoVo.Xamarin.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificacionesView : ContentView
    {
        /// <summary>
        /// Fetched once from DependencyService; if no implementation is registered it stays null
        /// and the export returns at once.
        /// </summary>
        private IPermissions permissionsService;
        /// <summary>
        /// The whole layout is built in code by the private InitializeComponent below, so the
        /// permission service is only looked up after every control exists.
        /// </summary>
        public NotificacionesView()
        {
            // This call assigns GridFechas, ScrollViewInfo and the other fields, so nothing that
            // touches them may run before it.
            InitializeComponent();

            permissionsService = DependencyService.Get<IPermissions>();
        }

        /// <summary>
        /// Sets the landscape flag from the current size; OnSizeAllocated sets it again whenever
        /// the view is laid out.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            ContentViewModel vm = this.BindingContext as ContentViewModel;
            if (vm != null)
            {
                // Before the first layout Width and Height are both -1, so this gives false until
                // OnSizeAllocated supplies real values.
                vm.Landscape_Orientation = this.Width > this.Height;
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // Size allocation can happen before a binding context exists, hence the null check.
            // For example, 800 by 480 gives true, while a square gives false.
            ContentViewModel vm = this.BindingContext as ContentViewModel;
            if (vm != null)
            {
                vm.Landscape_Orientation = width > height;
            }
        }

        /// <summary>
        /// The tapped item is cast with as, so an item of another type reaches the command as null
        /// rather than throwing.
        /// </summary>
        private void NotificacionesListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {

            // Returns the grid and scroll view to the start so the next notification is not shown
            // at the previous scroll position.
            GridFechas.ScrollToRowIndex(0 ,true, ScrollToPosition.Start);
            GridFechas.ScrollToColumnIndex(0 ,true, ScrollToPosition.Start);
            // The scroll is not awaited, so the command below runs at once instead of after the
            // scroll finishes.
            ScrollViewInfo.ScrollToAsync(0, 0, false);

            (this.BindingContext as NotificacionesViewModel).OpenNotificationCommand.Execute(e.Item as Models.Models.MensajeNotificacion);
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            // PdfWindows is async void, so this handler returns while the permission prompts are
            // still pending.
            PdfWindows();
        }

        private async void PdfWindows()
        {
            if (permissionsService == null)
                return;

            // Storage is asked for first; a refusal returns before the camera prompt appears.
            var permissionStorage = await permissionsService.RequestPermissionStorage();

            if (!permissionStorage)
                return;

            // Camera permission is only asked for once storage has been granted, and both must be
            // true before any PDF work starts.
            var permissionCamera = await permissionsService.RequestPermissionCamera();
             
            if (!permissionCamera)
                return;

            // The controller turns the grid's current view into a PdfGrid, which is then drawn
            // onto the page added below.
            DataGridPdfExportingController pdfExport = new DataGridPdfExportingController();

            // The stream is created here, kept by this method, and passed on to the save service
            // after the document has written into it.
            var stream = new MemoryStream();

            PdfDocument pdfDocument = new PdfDocument();

            // Adding the page into the PDF.
            var page = pdfDocument.Pages.Add();

            // All columns are scaled to fit one page width, and the grid is drawn 10 points in
            // from the page's top-left corner.
            pdfExport.ExportToPdfGrid(GridFechas, GridFechas.View, new DataGridPdfExportOption() { FitAllColumnsInOnePage = true }, pdfDocument).Draw(page, new Syncfusion.Drawing.PointF(10, 10));

            // The whole document is written into the stream before Close, so the saved file holds
            // every page.
            pdfDocument.Save(stream);

            // Close(true) releases the document once its bytes are already in the stream.
            pdfDocument.Close(true);

            // Windows targets use their own save interface; other platforms use ISave, and nothing
            // is saved if it is not registered.
            if (Device.OS == TargetPlatform.Windows || Device.OS == TargetPlatform.WinPhone)
            {
                // Both branches save under the fixed name DataGrid.pdf with the PDF MIME type, so
                // a second export uses the same file name.
                DependencyService.Get<ISaveWindowsPhone>().Save("DataGrid.pdf", "application/pdf", stream);
            }
            else
            {
                var pdfService = DependencyService.Get<ISave>();
                if (pdfService != null)
                {
                    pdfService.Save("DataGrid.pdf", "application/pdf", stream);
                }
            }
        }

        /// <summary>
        /// These fields are assigned while the layout is built; GridFechas and ScrollViewInfo are
        /// then used by the tap handler and the export.
        /// </summary>
        private NotificacionesView NotifiView;
        private SfDataGrid dgNotificaciones;
        private GridTemplateColumn tituloColumn;
        private ScrollView ScrollViewInfo;
        private SfDataGrid GridFechas;

        /// <summary>
        /// This reads only the application's resources, and the cast throws InvalidCastException if
        /// the stored value is not a T.
        /// </summary>
        private static T GetResource<T>(string key)
        {
            return (T)Application.Current.Resources[key];
        }

        /// <summary>
        /// In the dates panel, GridFechas takes the view's own BindingContext and its height from
        /// ScrollViewInfo, and the single EditarFechas flag switches both editing and enabled
        /// state, so a read-only grid also ignores taps. The message label's style underlines it
        /// and turns it blue only while NotificacionSelected.Hyperlink matches "True"; otherwise
        /// its setters apply no decoration and TextOnFrameColor.
        /// </summary>
        private void InitializeComponent()
        {
            NotifiView = this;
            StyleId = "NotifiView";

            var itemTappedConverter = new ItemTappedEventArgsToItemConverter();
            Resources.Add("itemtappedConv", itemTappedConverter);

            var rootLayout = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var refreshView = new RefreshView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            AbsoluteLayout.SetLayoutFlags(refreshView, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(refreshView, new Rectangle(0, 0, 1, 1));
            refreshView.SetBinding(RefreshView.CommandProperty, new Binding("LoadItemsCommand"));
            refreshView.SetBinding(RefreshView.IsRefreshingProperty, new Binding("IsBusy"));

            var mainScroll = new ScrollView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var mainGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star }
                }
            };

            // Header
            var headerGrid = new Grid
            {
                HeightRequest = 50,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = GetResource<Color>("PrimaryColor")
            };
            Grid.SetRow(headerGrid, 0);

            var headerLabel = new Label
            {
                Text = "NOTIFICACIONES",
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                TextColor = Color.White,
                FontFamily = "OpenSansRegular",
                FontSize = Device.GetNamedSize(NamedSize.Title, typeof(Label)),
                CharacterSpacing = 2
            };
            headerGrid.Children.Add(headerLabel);
            mainGrid.Children.Add(headerGrid);

            // Notification list
            var notificacionesLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(notificacionesLayout, 1);
            notificacionesLayout.SetBinding(IsVisibleProperty, new Binding("IsGridNotificacionesVisible"));

            dgNotificaciones = new SfDataGrid
            {
                StyleId = "dgNotificaciones",
                AllowEditing = false,
                AllowSorting = false,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                AutoGenerateColumns = false,
                ColumnSizer = ColumnSizer.Star,
                HeaderRowHeight = 0,
                ShowRowHeader = false,
                RowHeight = 100,
                Margin = new Thickness(8, 16)
            };
            dgNotificaciones.SetBinding(SfDataGrid.ItemsSourceProperty, new Binding("SourceNotificaciones"));

            var gridTappedBehavior = new EventToCommandBehavior
            {
                EventName = "GridTapped",
                Converter = itemTappedConverter
            };
            gridTappedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("OpenNotificationCommand"));
            dgNotificaciones.Behaviors.Add(gridTappedBehavior);

            dgNotificaciones.GridStyle = new DefaultStyle
            {
                HeaderBackgroundColor = Color.FromHex("#5C8A5E"),
                HeaderForegroundColor = Color.FromHex("#FFFFFF"),
                SelectionBackgroundColor = Color.FromHex("#81C784"),
                SelectionForegroundColor = Color.FromHex("#FFFFFF"),
                CaptionSummaryRowBackgroundColor = Color.FromHex("#E0E0E0"),
                CaptionSummaryRowForegroundColor = Color.FromHex("#333333"),
                GridCellBorderColor = GetResource<Color>("PrimaryColorDark"),
                AlternatingRowColor = Color.FromHex("#E8F8E9"),
                RowForegroundColor = Color.FromHex("#000000"),
                GridLinesVisibility = GridLinesVisibility.None
            };

            tituloColumn = new GridTemplateColumn
            {
                MappingName = "Titulo_Mensaje",
                CellTemplate = new DataTemplate(LoadTituloCellTemplate)
            };
            dgNotificaciones.Columns.Add(tituloColumn);

            notificacionesLayout.Children.Add(dgNotificaciones);
            mainGrid.Children.Add(notificacionesLayout);

            // Selected notification
            var notificacionFrame = new Frame
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HasShadow = true,
                BorderColor = GetResource<Color>("PrimaryColorDark"),
                CornerRadius = 8,
                Margin = new Thickness(15),
                Padding = new Thickness(0),
                BackgroundColor = Color.White
            };
            notificacionFrame.SetBinding(IsVisibleProperty, new Binding("ShowNotification"));
            Grid.SetRow(notificacionFrame, 1);

            var notificacionGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(8),
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };

            var notificacionTitulo = new Label
            {
                Margin = new Thickness(10, 10, 10, 5),
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Style = GetResource<Style>("TitleLabelBoldStyle"),
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                CharacterSpacing = 1.5,
                TextTransform = TextTransform.Uppercase
            };
            notificacionTitulo.SetBinding(Label.TextProperty, new Binding("NotificacionSelected.Titulo_Mensaje"));
            Grid.SetRow(notificacionTitulo, 0);
            notificacionGrid.Children.Add(notificacionTitulo);

            var notificacionSeparador = new BoxView
            {
                HeightRequest = 1,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(30, 0),
                BackgroundColor = GetResource<Color>("PrimaryColorDark")
            };
            Grid.SetRow(notificacionSeparador, 1);
            notificacionGrid.Children.Add(notificacionSeparador);

            var notificacionHora = new Label
            {
                Margin = new Thickness(10, 0),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Style = GetResource<Style>("TextLabelStyle"),
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
            };
            notificacionHora.SetBinding(Label.TextProperty, new Binding("NotificacionSelected.HoraEnvio"));
            Grid.SetRow(notificacionHora, 2);
            notificacionGrid.Children.Add(notificacionHora);

            var mensajeScroll = new ScrollView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Orientation = ScrollOrientation.Vertical,
                Margin = new Thickness(15)
            };
            Grid.SetRow(mensajeScroll, 3);

            var mensajeStyle = new Style(typeof(Label))
            {
                BasedOn = GetResource<Style>("TextLabelStyle")
            };
            var hyperlinkTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("NotificacionSelected.Hyperlink"),
                Value = "True"
            };
            hyperlinkTrigger.Setters.Add(new Setter { Property = Label.TextDecorationsProperty, Value = TextDecorations.Underline });
            hyperlinkTrigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.Blue });
            mensajeStyle.Triggers.Add(hyperlinkTrigger);
            mensajeStyle.Setters.Add(new Setter { Property = Label.TextDecorationsProperty, Value = TextDecorations.None });
            mensajeStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = GetResource<object>("TextOnFrameColor") });

            var mensajeLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalTextAlignment = TextAlignment.Center,
                Style = mensajeStyle
            };
            mensajeLabel.SetBinding(Label.TextProperty, new Binding("NotificacionSelected.Mensaje"));

            var mensajeTap = new TapGestureRecognizer();
            mensajeTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("TapNotificationCommand"));
            mensajeLabel.GestureRecognizers.Add(mensajeTap);

            mensajeScroll.Content = mensajeLabel;
            notificacionGrid.Children.Add(mensajeScroll);

            var aceptarButton = new SfButton
            {
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0, 20),
                Style = GetResource<Style>("PrimarySfButtonStyle"),
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(SfButton))
            };
            aceptarButton.SetBinding(SfButton.CommandProperty, new Binding("CloseNotificationCommand"));
            Grid.SetRow(aceptarButton, 4);

            var aceptarLabel = new Label
            {
                Text = "ACEPTAR",
                CharacterSpacing = 1,
                Margin = new Thickness(15, 10, 15, 10),
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                FontFamily = "OpenSansRegular",
                TextColor = Color.White
            };
            aceptarButton.Content = aceptarLabel;
            notificacionGrid.Children.Add(aceptarButton);

            notificacionFrame.Content = notificacionGrid;
            mainGrid.Children.Add(notificacionFrame);

            // Dates notification
            var fechasFrame = new Frame
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HasShadow = true,
                BorderColor = GetResource<Color>("PrimaryColorDark"),
                CornerRadius = 8,
                Margin = new Thickness(15),
                Padding = new Thickness(0),
                BackgroundColor = Color.White
            };
            fechasFrame.SetBinding(IsVisibleProperty, new Binding("ShowFechasNotify"));
            Grid.SetRow(fechasFrame, 1);

            var fechasGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(8),
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };

            var fechasTitulo = new Label
            {
                Margin = new Thickness(10, 10, 10, 5),
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Style = GetResource<Style>("TitleLabelBoldStyle"),
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                CharacterSpacing = 1.5,
                TextTransform = TextTransform.Uppercase
            };
            fechasTitulo.SetBinding(Label.TextProperty, new Binding("NotificacionSelected.Titulo_Mensaje"));
            Grid.SetRow(fechasTitulo, 0);
            fechasGrid.Children.Add(fechasTitulo);

            var fechasSeparador = new BoxView
            {
                HeightRequest = 1,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(30, 0),
                BackgroundColor = GetResource<Color>("PrimaryColorDark")
            };
            Grid.SetRow(fechasSeparador, 1);
            fechasGrid.Children.Add(fechasSeparador);

            var fechasMensaje = new Label
            {
                Margin = new Thickness(8, 8, 16, 8),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Style = GetResource<Style>("TextLabelStyle"),
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                LineBreakMode = LineBreakMode.WordWrap
            };
            fechasMensaje.SetBinding(Label.TextProperty, new Binding("NotificacionSelected.Mensaje"));
            Grid.SetRow(fechasMensaje, 2);
            fechasGrid.Children.Add(fechasMensaje);

            ScrollViewInfo = new ScrollView
            {
                StyleId = "ScrollViewInfo",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = ScrollOrientation.Vertical
            };
            Grid.SetRow(ScrollViewInfo, 3);

            GridFechas = new SfDataGrid
            {
                StyleId = "GridFechas",
                ColumnSizer = ColumnSizer.Star,
                AutoGenerateColumns = false,
                SelectionMode = Syncfusion.SfDataGrid.XForms.SelectionMode.None,
                NavigationMode = Syncfusion.SfDataGrid.XForms.NavigationMode.Cell,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0),
                AllowSwiping = false,
                AllowColumnSelection = false
            };
            GridFechas.SetBinding(BindingContextProperty, new Binding("BindingContext", source: this));
            GridFechas.SetBinding(SfDataGrid.ItemsSourceProperty, new Binding("ListaFechasChofer"));
            GridFechas.SetBinding(HeightRequestProperty, new Binding("Height", source: ScrollViewInfo));
            GridFechas.SetBinding(SfDataGrid.AllowEditingProperty, new Binding("EditarFechas"));
            GridFechas.SetBinding(IsEnabledProperty, new Binding("EditarFechas"));
            GridFechas.CurrentCellEndEdit += dataGrid_CurrentCellEndEdit;
            GridFechas.Style = GetResource<Style>("SfDataGridGreenStyle");

            var fechaColumn = new GridTextColumn
            {
                HeaderText = "FECHA",
                MappingName = "Fecha",
                HeaderFontAttribute = FontAttributes.Bold,
                Format = "ddd dd/MMM/yyyy"
            };
            GridFechas.Columns.Add(fechaColumn);

            var diaColumn = new GridSwitchColumn
            {
                HeaderFontAttribute = FontAttributes.Bold,
                HeaderText = "DIA",
                MappingName = "Dia",
                TextAlignment = TextAlignment.Center
            };
            diaColumn.SetBinding(BindingContextProperty, new Binding("BindingContext", source: this));
            diaColumn.HeaderTemplate = CreateSolHeaderTemplate();
            GridFechas.Columns.Add(diaColumn);

            var nocheColumn = new GridSwitchColumn
            {
                HeaderFontAttribute = FontAttributes.Bold,
                HeaderText = "NOCHE",
                MappingName = "Noche",
                TextAlignment = TextAlignment.Center
            };
            nocheColumn.SetBinding(BindingContextProperty, new Binding("BindingContext", source: this));
            nocheColumn.HeaderTemplate = CreateLunaHeaderTemplate();
            GridFechas.Columns.Add(nocheColumn);

            ScrollViewInfo.Content = GridFechas;
            fechasGrid.Children.Add(ScrollViewInfo);

            var fechasButton = new SfButton
            {
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0, 20),
                Style = GetResource<Style>("PrimarySfButtonStyle"),
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(SfButton))
            };
            fechasButton.SetBinding(SfButton.CommandProperty, new Binding("CloseNotifyFechasCommand"));
            Grid.SetRow(fechasButton, 4);

            var fechasButtonLabel = new Label
            {
                CharacterSpacing = 1,
                Margin = new Thickness(15, 10, 15, 10),
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                FontFamily = "OpenSansRegular",
                TextColor = Color.White
            };
            fechasButtonLabel.SetBinding(Label.TextProperty, new Binding("FechasText"));
            fechasButton.Content = fechasButtonLabel;
            fechasGrid.Children.Add(fechasButton);

            fechasFrame.Content = fechasGrid;
            mainGrid.Children.Add(fechasFrame);

            mainScroll.Content = mainGrid;
            refreshView.Content = mainScroll;
            rootLayout.Children.Add(refreshView);
            Content = rootLayout;
        }

        /// <summary>
        /// This runs after each committed cell edit in GridFechas, for example toggling a DIA or
        /// NOCHE switch.
        /// </summary>
        private void dataGrid_CurrentCellEndEdit(object sender, GridCurrentCellEndEditEventArgs e)
        {
            // The cast assumes the view's BindingContext is a NotificacionesViewModel; any other
            // type throws InvalidCastException.
            NotificacionesViewModel context = (NotificacionesViewModel)NotifiView.BindingContext;

            // Editing is only possible while EditarFechas is true, so this check stops the save if
            // the flag changed during the edit.
            if (context.EditarFechas)
            {
                context.ValidateFechaSelection();
                // The change is sent only after validation has run, so the validation step can
                // adjust the selection first.
                context.ChangeNotificationDate();
            }
        }

        /// <summary>
        /// The image here is requested at 30 by 30 units, while the one from
        /// CreateLunaHeaderTemplate is 27 by 27.
        /// </summary>
        private DataTemplate CreateSolHeaderTemplate()
        {
            // The factory runs once for each header it builds, so every header gets its own image
            // and layout.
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

        /// <summary>
        /// One notification row: its title above the time it was sent.
        /// </summary>
        private object LoadTituloCellTemplate()
        {
            // Both bindings resolve against the row's item, so each notification supplies
            // Titulo_Mensaje and HoraEnvio.
            var titulo = new Label { Style = GetResource<Style>("TitleLabelBoldStyle"), Margin = new Thickness(10, 5) };
            titulo.SetBinding(Label.TextProperty, "Titulo_Mensaje");
            var hora = new Label { Style = GetResource<Style>("TextLabelStyle"), Margin = new Thickness(10, 0) };
            hora.SetBinding(Label.TextProperty, "HoraEnvio");
            // The title label comes first, so it sits above the time, inside the 100-unit row
            // height set on dgNotificaciones.
            return new StackLayout { Children = { titulo, hora } };
        }

        private DataTemplate CreateLunaHeaderTemplate()
        {
            return new DataTemplate(() =>
            {
                // The 27 by 27 size is smaller than the sun image's 30 by 30, so the two header
                // icons do not match in size.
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
