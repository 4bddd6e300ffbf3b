// Stand-in for the GdPicture14.WPF viewer controls, which no package registry serves. A plain viewer with only the
// members that Evsator EasyCapture calls: it shows a GdPicture image, and a PDF page as a blank page of that page's
// size (no PDF renderer); the text of an area comes from the PDF through PdfPig.
using System;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace GdPicture14.WPF
{
    public class GdViewer : ScrollViewer
    {
        public class PageChangedEventArgs : EventArgs { }
        public class PageDisplayedEventArgs : EventArgs { }
        public delegate void PDFPasswordRequestEventHandler(ref string PassWord);
        public event EventHandler<PageChangedEventArgs> PageChanged;
        public event EventHandler<PageDisplayedEventArgs> PageDisplayed;
        public event PDFPasswordRequestEventHandler PDFPasswordRequest;

        private readonly Grid _page = new Grid { Background = Brushes.White };
        private readonly Image _image = new Image { Stretch = Stretch.Fill };
        private readonly Rectangle _rect = new Rectangle { Stroke = Brushes.Red, StrokeThickness = 1, Visibility = Visibility.Collapsed };
        private Point _rectStart;
        private int _imageID;
        private GdPicturePDF _pdf;
        private GdPictureStatus _stat = GdPictureStatus.OK;
        private double _zoom = 1;
        private ViewerZoomMode _zoomMode = ViewerZoomMode.ViewerZoomModeFitToViewer;
        private string _printName = "";
        private bool _printAutoRotation;
        private bool _printCentred = true;

        public GdViewer()
        {
            HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            Canvas overlay = new Canvas();
            overlay.Children.Add(_rect);
            _page.Children.Add(_image);
            _page.Children.Add(overlay);
            _page.MouseLeftButtonDown += (sender, e) =>
            {
                _rectStart = e.GetPosition(_page);
                _page.CaptureMouse();
                SetRect(_rectStart, _rectStart);
            };
            _page.MouseMove += (sender, e) => { if (_page.IsMouseCaptured) SetRect(_rectStart, e.GetPosition(_page)); };
            _page.MouseLeftButtonUp += (sender, e) => _page.ReleaseMouseCapture();
            SizeChanged += (sender, e) => ApplyZoomMode();
            DocumentAlignment = ViewerDocumentAlignment.ViewerDocumentAlignmentCenter;
            ContextMenu = new ContextMenu();
            AddMenuItem(800, "Zoom in", () => ZoomIN());
            AddMenuItem(801, "Zoom out", () => ZoomOUT());
            AddMenuItem(802, "Fit to viewer", () => ZoomMode = ViewerZoomMode.ViewerZoomModeFitToViewer);
            AddMenuItem(803, "Actual size", () => Zoom = 1);
        }

        private void AddMenuItem(int id, string header, Action action)
        {
            MenuItem item = new MenuItem { Header = header, Tag = id };
            item.Click += (sender, e) => action();
            ContextMenu.Items.Add(item);
        }

        public void RemoveItemMenu(int id)
        {
            MenuItem item = ContextMenu == null ? null : ContextMenu.Items.OfType<MenuItem>().FirstOrDefault(i => (int)i.Tag == id);
            if (item != null) ContextMenu.Items.Remove(item);
            if (ContextMenu != null && ContextMenu.Items.Count == 0) ContextMenu = null;
        }

        // The PDF on display, for its properties.
        public GdPicturePDF DisplayedPDF { get { return _pdf; } }
        public int PageCount { get { return _pdf != null ? _pdf.GetPageCount() : (_imageID != 0 ? 1 : 0); } }
        public int CurrentPage { get; private set; }
        public int PagePixelWidth { get; private set; }
        public int PagePixelHeight { get; private set; }
        public double PageHorizontalResolution { get; private set; }
        public double PageVerticalResolution { get; private set; }
        public double PageInchWidth { get { return PagePixelWidth / PageHorizontalResolution; } }
        public double PageInchHeight { get { return PagePixelHeight / PageVerticalResolution; } }
        /// <summary>
        /// MouseMode is only stored here: a left-button drag always draws the selection rectangle
        /// and never pans, whatever the mode. In GdPicture's viewer, the pan mode drags the view
        /// instead.
        /// </summary>
        public ViewerMouseMode MouseMode { get; set; }

        public GdPictureStatus GetStat()
        {
            return _stat;
        }

        public DocumentType GetDocumentType()
        {
            return _pdf != null ? DocumentType.DocumentTypePDF : (_imageID != 0 ? DocumentType.DocumentTypeBitmap : DocumentType.DocumentTypeUnknown);
        }

        public GdPictureStatus DisplayFromGdPictureImage(int imageID)
        {
            CloseDocument();
            _imageID = imageID;
            return ShowPage(1);
        }

        public GdPictureStatus DisplayFromGdPicturePDF(GdPicturePDF pdf)
        {
            CloseDocument();
            if (pdf.IsLocked)
            {
                string password = "";
                if (PDFPasswordRequest != null) PDFPasswordRequest(ref password);
                _stat = pdf.Unlock(password);
                if (_stat != GdPictureStatus.OK) return _stat;
            }
            _pdf = pdf;
            return ShowPage(1);
        }

        public GdPictureStatus CloseDocument()
        {
            _imageID = 0;
            _pdf = null;
            CurrentPage = 0;
            _image.Source = null;
            Content = null;
            ClearRect();
            _stat = GdPictureStatus.OK;
            return _stat;
        }

        // Shows the page again, after the image or the document changed.
        public GdPictureStatus Redraw()
        {
            return ShowPage(CurrentPage);
        }

        internal GdPictureStatus ShowPage(int page)
        {
            try
            {
                CurrentPage = PageCount == 0 ? 0 : Math.Max(1, Math.Min(page, PageCount));
                _image.Source = null;
                if (_pdf != null && CurrentPage > 0)
                {
                    _pdf.CurrentPage = CurrentPage;
                    PdfSharp.Pdf.PdfPage pdfPage = _pdf.Document.Pages[CurrentPage - 1];
                    PageHorizontalResolution = PageVerticalResolution = 96;
                    PagePixelWidth = (int)Math.Round(pdfPage.Width.Inch * 96);
                    PagePixelHeight = (int)Math.Round(pdfPage.Height.Inch * 96);
                }
                else if (_imageID != 0)
                {
                    System.Drawing.Bitmap bitmap = GdPictureImaging.Images[_imageID];
                    _image.Source = BitmapFrame.Create(GdPictureImaging.ToPNG(bitmap), BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                    PageHorizontalResolution = bitmap.HorizontalResolution;
                    PageVerticalResolution = bitmap.VerticalResolution;
                    PagePixelWidth = bitmap.Width;
                    PagePixelHeight = bitmap.Height;
                }
                _page.Width = _image.Width = PagePixelWidth;
                _page.Height = _image.Height = PagePixelHeight;
                Content = CurrentPage > 0 ? _page : null;
                ClearRect();
                ApplyZoomMode();
                _stat = GdPictureStatus.OK;
                if (PageChanged != null) PageChanged(this, new PageChangedEventArgs());
                if (PageDisplayed != null) PageDisplayed(this, new PageDisplayedEventArgs());
            }
            catch (Exception)
            {
                _stat = GdPictureStatus.GenericError;
            }
            return _stat;
        }

        public GdPictureStatus DisplayFirstPage() { return ShowPage(1); }
        public GdPictureStatus DisplayPreviousPage() { return ShowPage(CurrentPage - 1); }
        public GdPictureStatus DisplayNextPage() { return ShowPage(CurrentPage + 1); }
        public GdPictureStatus DisplayLastPage() { return ShowPage(PageCount); }

        public double Zoom
        {
            get { return _zoom; }
            set
            {
                _zoomMode = ViewerZoomMode.ViewerZoomModeCustom;
                SetZoom(value);
            }
        }

        private void SetZoom(double zoom)
        {
            _zoom = zoom;
            _page.LayoutTransform = new ScaleTransform(zoom, zoom);
        }

        public ViewerZoomMode ZoomMode
        {
            get { return _zoomMode; }
            set
            {
                _zoomMode = value;
                ApplyZoomMode();
            }
        }

        private void ApplyZoomMode()
        {
            if (_zoomMode == ViewerZoomMode.ViewerZoomModeCustom || PagePixelWidth == 0 || ActualWidth == 0) return;
            double width = ActualWidth / PagePixelWidth, height = ActualHeight / PagePixelHeight;
            SetZoom(_zoomMode == ViewerZoomMode.ViewerZoomModeWidthViewer ? width
                : _zoomMode == ViewerZoomMode.ViewerZoomModeHeightViewer ? height : Math.Min(width, height));
        }

        public GdPictureStatus ZoomIN()
        {
            Zoom = _zoom * 1.25;
            return GdPictureStatus.OK;
        }

        public GdPictureStatus ZoomOUT()
        {
            Zoom = _zoom / 1.25;
            return GdPictureStatus.OK;
        }

        public ViewerDocumentAlignment DocumentAlignment
        {
            set
            {
                _page.HorizontalAlignment = HorizontalAlignment.Center;
                _page.VerticalAlignment = value == ViewerDocumentAlignment.ViewerDocumentAlignmentTopCenter ? VerticalAlignment.Top : VerticalAlignment.Center;
            }
        }

        // The rectangle drawn with the left mouse button, in document pixels.
        private void SetRect(Point from, Point to)
        {
            Canvas.SetLeft(_rect, Math.Max(0, Math.Min(from.X, to.X)));
            Canvas.SetTop(_rect, Math.Max(0, Math.Min(from.Y, to.Y)));
            _rect.Width = Math.Min(PagePixelWidth, Math.Max(from.X, to.X)) - Canvas.GetLeft(_rect);
            _rect.Height = Math.Min(PagePixelHeight, Math.Max(from.Y, to.Y)) - Canvas.GetTop(_rect);
            _rect.Visibility = Visibility.Visible;
        }

        public bool IsRect()
        {
            return _rect.Visibility == Visibility.Visible && _rect.Width >= 1 && _rect.Height >= 1;
        }

        public void ClearRect()
        {
            _rect.Visibility = Visibility.Collapsed;
        }

        // The drawn rectangle is the only region that this viewer shows.
        public void RemoveAllRegions()
        {
            ClearRect();
        }

        public void GetRectCoordinatesOnDocumentPixel(ref double left, ref double top, ref double width, ref double height)
        {
            left = Math.Round(Canvas.GetLeft(_rect));
            top = Math.Round(Canvas.GetTop(_rect));
            width = Math.Round(_rect.Width);
            height = Math.Round(_rect.Height);
        }

        public void GetRectCoordinatesOnDocumentInch(ref double left, ref double top, ref double width, ref double height)
        {
            left = Canvas.GetLeft(_rect) / PageHorizontalResolution;
            top = Canvas.GetTop(_rect) / PageVerticalResolution;
            width = _rect.Width / PageHorizontalResolution;
            height = _rect.Height / PageVerticalResolution;
        }

        // The words of the PDF page whose centre lies inside the area given in inches from the page's top left corner.
        public string GetPageTextArea(int page, double left, double top, double width, double height)
        {
            try
            {
                UglyToad.PdfPig.ParsingOptions options = new UglyToad.PdfPig.ParsingOptions { Password = _pdf.Password };
                using (UglyToad.PdfPig.PdfDocument document = UglyToad.PdfPig.PdfDocument.Open(_pdf.ToBytes(), options))
                {
                    UglyToad.PdfPig.Content.Page pdfPage = document.GetPage(page);
                    _stat = GdPictureStatus.OK;
                    return string.Join(" ", pdfPage.GetWords().Where(word =>
                    {
                        double x = word.BoundingBox.Centroid.X / 72, y = (pdfPage.Height - word.BoundingBox.Centroid.Y) / 72;
                        return x >= left && x <= left + width && y >= top && y <= top + height;
                    }).Select(word => word.Text));
                }
            }
            catch (Exception)
            {
                _stat = GdPictureStatus.GenericError;
                return "";
            }
        }

        public void PrintSetDocumentName(string name)
        {
            _printName = name;
        }

        public void PrintSetAutoRotation(bool autoRotation)
        {
            _printAutoRotation = autoRotation;
        }

        public void PrintSetAlignment(PrintAlignment alignment)
        {
            _printCentred = alignment == PrintAlignment.PrintAlignCenter;
        }

        // Prints the page on display through WPF's print dialog, reduced to fit the paper.
        public GdPictureStatus PrintDialog(PrintSizeOption sizeOption, Window owner)
        {
            PrintDialog dialog = new PrintDialog();
            if (_printAutoRotation)
            {
                dialog.PrintTicket.PageOrientation = PagePixelWidth > PagePixelHeight ? PageOrientation.Landscape : PageOrientation.Portrait;
            }
            if (dialog.ShowDialog() == true && CurrentPage > 0)
            {
                double scale = Math.Min(1, Math.Min(dialog.PrintableAreaWidth / PagePixelWidth, dialog.PrintableAreaHeight / PagePixelHeight));
                Rectangle page = new Rectangle { Width = PagePixelWidth * scale, Height = PagePixelHeight * scale, Fill = new VisualBrush(_page) };
                page.HorizontalAlignment = _printCentred ? HorizontalAlignment.Center : HorizontalAlignment.Left;
                page.VerticalAlignment = _printCentred ? VerticalAlignment.Center : VerticalAlignment.Top;
                Grid paper = new Grid { Width = dialog.PrintableAreaWidth, Height = dialog.PrintableAreaHeight };
                paper.Children.Add(page);
                paper.Measure(new Size(paper.Width, paper.Height));
                paper.Arrange(new Rect(0, 0, paper.Width, paper.Height));
                dialog.PrintVisual(paper, _printName);
            }
            return GdPictureStatus.OK;
        }
    }

    public class ThumbnailEx : ListBox
    {
        public class ItemMovedEventArgs : EventArgs
        {
            public int srcIdx;
            public int dstIdx;
        }
        public event EventHandler<ItemMovedEventArgs> ItemMoved;

        private GdViewer _viewer;
        private Size _thumbnailSize = new Size(128, 128);

        // Items are moved by dragging them to a new place.
        public bool AllowMoveItems
        {
            get { return AllowDrop; }
            set { AllowDrop = value; }
        }

        public Size ThumbnailSize
        {
            get { return _thumbnailSize; }
            set
            {
                _thumbnailSize = value;
                foreach (ListBoxItem item in Items)
                {
                    item.Width = value.Width;
                    item.Height = value.Height;
                }
            }
        }

        public void LoadFromGdViewer(GdViewer viewer)
        {
            _viewer = viewer;
            ClearAllItems();
            for (int page = 1; page <= viewer.PageCount; page++)
            {
                // Each item shows only its page number as text (set by Renumber), where
                // GdPicture's ThumbnailEx shows a rendered thumbnail image of each page.
                Items.Add(new ListBoxItem { Width = _thumbnailSize.Width, Height = _thumbnailSize.Height, Background = Brushes.White,
                    BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1), HorizontalContentAlignment = HorizontalAlignment.Center });
            }
            Renumber();
        }

        private void Renumber()
        {
            for (int index = 0; index < Items.Count; index++)
            {
                ((ListBoxItem)Items[index]).Content = (index + 1).ToString();
            }
        }

        public void ClearAllItems()
        {
            Items.Clear();
        }

        public void RemoveItem(int index)
        {
            if (index >= 0 && index < Items.Count) Items.RemoveAt(index);
            Renumber();
        }

        public bool GetItemSelectState(int index)
        {
            return index >= 0 && index < Items.Count && ((ListBoxItem)Items[index]).IsSelected;
        }

        public void SetItemSelectState(int index, bool selected)
        {
            if (index >= 0 && index < Items.Count) ((ListBoxItem)Items[index]).IsSelected = selected;
        }

        // A click on an item shows its page.
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if (_viewer != null && SelectedIndex >= 0 && SelectedIndex + 1 != _viewer.CurrentPage) _viewer.ShowPage(SelectedIndex + 1);
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            base.OnPreviewMouseMove(e);
            ListBoxItem item = ContainerFromElement((DependencyObject)e.OriginalSource) as ListBoxItem;
            if (AllowMoveItems && e.LeftButton == MouseButtonState.Pressed && item != null)
            {
                DragDrop.DoDragDrop(item, item, DragDropEffects.Move);
            }
        }

        protected override void OnDrop(DragEventArgs e)
        {
            base.OnDrop(e);
            ListBoxItem item = e.Data.GetData(typeof(ListBoxItem)) as ListBoxItem;
            ListBoxItem target = ContainerFromElement((DependencyObject)e.OriginalSource) as ListBoxItem;
            int source = Items.IndexOf(item), destination = target == null ? Items.Count - 1 : Items.IndexOf(target);
            if (source < 0 || source == destination) return;
            Items.RemoveAt(source);
            Items.Insert(destination, item);
            Renumber();
            if (ItemMoved != null) ItemMoved(this, new ItemMovedEventArgs { srcIdx = source, dstIdx = destination });
        }
    }
}
