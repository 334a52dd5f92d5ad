/*
 * Code-behind for a view that keeps the view model's landscape flag in step with its own size,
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
        public NotificacionesView()
        {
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

            ((ContentViewModel)BindingContext).Landscape_Orientation = this.Width > this.Height;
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

        private void NotificacionesListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {

            // Returns the grid and scroll view to the start so the next notification is not shown
            // at the previous scroll position.
            GridFechas.ScrollToRowIndex(0 ,true, ScrollToPosition.Start);
            GridFechas.ScrollToColumnIndex(0 ,true, ScrollToPosition.Start);
            ScrollViewInfo.ScrollToAsync(0, 0, false);

            (this.BindingContext as NotificacionesViewModel).OpenNotificationCommand.Execute(e.Item as Models.Models.MensajeNotificacion);
        }

        private void dataGrid_CurrentCellEndEdit(object sender, Syncfusion.SfDataGrid.XForms.GridCurrentCellEndEditEventArgs e)
        {
            Console.WriteLine(e);
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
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

            var permissionCamera = await permissionsService.RequestPermissionCamera();
             
            if (!permissionCamera)
                return;

            DataGridPdfExportingController pdfExport = new DataGridPdfExportingController();

            var stream = new MemoryStream();

            PdfDocument pdfDocument = new PdfDocument();

            // Adding the page into the PDF.
            var page = pdfDocument.Pages.Add();

            // All columns are scaled to fit one page width, and the grid is drawn 10 points in
            // from the page's top-left corner.
            pdfExport.ExportToPdfGrid(GridFechas, GridFechas.View, new DataGridPdfExportOption() { FitAllColumnsInOnePage = true }, pdfDocument).Draw(page, new Syncfusion.Drawing.PointF(10, 10));

            pdfDocument.Save(stream);

            pdfDocument.Close(true);

            // Windows targets use their own save interface; other platforms use ISave, and nothing
            // is saved if it is not registered.
            if (Device.OS == TargetPlatform.Windows || Device.OS == TargetPlatform.WinPhone)
            {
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
    }
}
