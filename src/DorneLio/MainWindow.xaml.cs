/*
 * Captures frames from a webcam, lets the user edit the current frame, and appends frames as pages
 * to a PDF that can also be opened, viewed, reordered, saved and printed. The frame in use is a
 * GdPicture image handle in m_NativeImage, shown in GdViewerImage, and edits go through
 * MainViewModel, which records graphic states for undo, redo and replay. AddimagetoPDF creates
 * m_NativePDF when m_DocumentFormat is not PDF, appends the frame as a page, then rebuilds
 * GdViewerPDF and the thumbnail strip and sets the m_PDFhaschanges flag. That flag drives
 * CheckSaveChangesCancel, which runs before new, open, close and window closing. Each command
 * pairs an Executed handler with a CanExecute handler that gates it on these fields or on the
 * viewers' page counts.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GdPicture14;
using WebEye.Controls.Wpf;
using Microsoft.Win32;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Gat.Controls;
using Syncfusion.Windows.Shared;

namespace DorneLio
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        //Scan Variables
        private GdPicturePDF m_NativePDF = new GdPicture14.GdPicturePDF();
        /// <summary>
        /// Shared imaging engine for every image handle operation here. Handles are ints, and the
        /// checks throughout treat 0 as "no image".
        /// </summary>
        private GdPictureImaging m_GdPictureImaging = new GdPictureImaging();
        /// <summary>
        /// Becomes PDF once m_NativePDF holds a document and returns to unknown in CloseDocument.
        /// AddimagetoPDF uses it to decide whether a new PDF must be created, and closing code
        /// disposes m_NativePDF only while it says PDF.
        /// </summary>
        private GdPicture14.DocumentFormat m_DocumentFormat;
        /// <summary>
        /// Handle of the frame shown in GdViewerImage, or 0 when none. Capture, undo, redo and
        /// adjust cancel each release it and put a new handle in its place.
        /// </summary>
        private int m_NativeImage;
        /// <summary>
        /// Copy of m_NativeImage taken when the adjust dialog opens. Every brightness or contrast
        /// change re-clones from it, so the two settings replace earlier ones instead of stacking.
        /// It is 0 when no copy is held.
        /// </summary>
        private int m_ClonedImage;
        /// <summary>
        /// Set after the first successful page add. It enables ViewPDF and RedoScanAdd.
        /// </summary>
        private bool m_addedtoPDF;
        /// <summary>
        /// Brightness offset currently applied on top of m_ClonedImage. It is reset to 0 each time
        /// the adjust dialog opens.
        /// </summary>
        private int newbvalue;
        /// <summary>
        /// Contrast offset currently applied on top of m_ClonedImage. It is reset to 0 each time
        /// the adjust dialog opens.
        /// </summary>
        private int newcvalue;
        /// <summary>
        /// Path that Save writes to. An empty string makes SaveCurrentFile fall back to the Save As
        /// dialog.
        /// </summary>
        private string m_currentPDFfilename = "";
        /// <summary>
        /// Dirty flag for the PDF. Adding, deleting or moving pages sets it, and a successful save
        /// or CloseDocument clears it.
        /// </summary>
        private bool m_PDFhaschanges;
        /// <summary>
        /// Holds the scan action list and the saved graphic states behind undo, redo and replay. It
        /// is also the window's DataContext.
        /// </summary>
        private MainViewModel vModel = new MainViewModel();
        //End of Scan Variables
        //PDF Editor Variables
        public string m_Password = "";
        //End of PDF Editor Variables

        public MainWindow()
        {
            // InitializeComponent must run first so that the named controls below exist.
            InitializeComponent();
            // Lets the user drag thumbnails. Each drop raises ThumbnailEx1_ItemMoved, which
            // reorders the PDF pages to match.
            ThumbnailEx1.AllowMoveItems = true;
            // XAML bindings resolve against the view model that the command handlers also use.
            this.DataContext = vModel;
        }
        //Initialize combo
        private void InitializeComboBox()
        {

            // Lists the available capture devices. Selecting the first one raises
            // OnSelectionChanged, which starts capture. With no devices the list stays empty and
            // no capture starts.
            comboBox.ItemsSource = webCameraControl.GetVideoCaptureDevices();
            if (comboBox.Items.Count > 0)
            {
                // select first item
                comboBox.SelectedItem = comboBox.Items[0];
            }
        }
        /// <summary>
        /// Registers the imaging license, fills the camera list (which starts the first camera),
        /// applies the visual style and trims both viewers' context menus.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            GdPicture14.LicenseManager wLicenseManager = new GdPicture14.LicenseManager();
            // Registration happens here, before any UI action can reach capture, OCR or PDF calls.
            wLicenseManager.RegisterKEY("YOUR-GDPICTURE-LICENSE-KEY");

            InitializeComboBox();
            // Applies the named Syncfusion skin to the whole window tree.
            SkinStorage.SetVisualStyle(this, "Transparent");
            RemoveMenuItems(GdViewerImage);
            RemoveMenuItems(GdViewerPDF);
        }

        /// <summary>
        /// Removes built-in context menu entries from a viewer by numeric item ID. Both viewers get
        /// the same removals. The ranges are inclusive, so the calls cover 5 + 4 + 10 + 6 + 4 = 29
        /// entries.
        /// </summary>
        private void RemoveMenuItems(GdPicture14.WPF.GdViewer gvv)
        {
            // The same counter is reused by each loop below.
            int cpt = 0;
            
            for (cpt = 1; cpt <= 5; cpt++)
            {
                gvv.RemoveItemMenu(cpt);
            }
            //Document Annotation
            gvv.RemoveItemMenu(100);
            gvv.RemoveItemMenu(200);
            gvv.RemoveItemMenu(300);
            gvv.RemoveItemMenu(501);
            //OCR
            for (cpt = 310; cpt <= 319; cpt++)
            {
                gvv.RemoveItemMenu(cpt);
            }
            //mouse mode
            for (cpt = 700; cpt <= 705; cpt++)
            {
                gvv.RemoveItemMenu(cpt);
            }
            //Navigation Zoom
            for (cpt = 800; cpt <= 803; cpt++)
            {
                gvv.RemoveItemMenu(cpt);
            }
        }
        /// <summary>
        /// Prompts about unsaved PDF changes. If the user cancels, or chooses Yes but the save
        /// leaves the document dirty, e.Cancel keeps the window open. Otherwise the image handles,
        /// the viewer document, the thumbnails and the PDF object are released.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (CheckSaveChangesCancel())
            {
                // Setting Cancel stops the close. The early return then skips every release below,
                // so the window stays fully usable.
                e.Cancel = true;
                return;
            }

            ClearImages();
            GdViewerPDF.CloseDocument();
            ThumbnailEx1.ClearAllItems();

            // The PDF object is only closed while the format flag says one is open. After
            // CloseDocument the flag is unknown, so the object is not closed a second time here.
            if (m_DocumentFormat == GdPicture14.DocumentFormat.DocumentFormatPDF)
            {
                m_NativePDF.CloseDocument();
                m_NativePDF.Dispose();
            }
        }
        //Scan Methods

        //Select webcam
        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Runs when a camera is picked. Errors from starting or stopping the device are shown
            // in a message box instead of escaping the event handler.
            try
            {
                // Only a newly added selection matters. A pure deselection leaves capture as it
                // is.
                if (e.AddedItems.Count > 0)
                {
                    if (comboBox.SelectedIndex >= 0)
                    {
                        Startcamera();
                    }
                    else
                    {
                        if (webCameraControl.IsCapturing)
                        {
                            webCameraControl.StopCapture();
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error");
            }
        }

        private void Startcamera()
        {
            // The cast holds because the combo items come from GetVideoCaptureDevices.
            WebCameraId camera = (WebCameraId)comboBox.SelectedItem;
            try
            {
                // A device that is busy or missing makes this throw. The message box reports it
                // and the camera simply stays off.
                webCameraControl.StartCapture(camera);
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, "Error");
            }
        }
        //Import image from Scanner
        private void CaptureImage()
        {
            // Copies the live webcam frame into a System.Drawing.Bitmap, converts it to a
            // GdPicture handle in m_NativeImage, brightens it, optionally converts it to 8-bit
            // grayscale, and shows it fit-to-viewer with pan mode. This method does not release
            // the previous handle, so every caller runs ClearImages first whenever m_NativeImage
            // is non-zero.
            try
            {
                System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(webCameraControl.GetCurrentImage());

                // A result of 0 skips all display work below. Callers then test m_NativeImage for
                // 0 to tell whether the capture worked.
                m_NativeImage = m_GdPictureImaging.CreateGdPictureImageFromBitmap(bitmap);

                if (m_NativeImage != 0)
                {
                    // Every capture gets a fixed brightness offset of 12, applied before any
                    // grayscale conversion.
                    m_GdPictureImaging.SetBrightness(m_NativeImage, 12);
                    // IsChecked is a nullable bool. Comparing it with true treats null the same as
                    // unchecked.
                    if (rbGrey.IsChecked == true)
                    {
                        m_GdPictureImaging.ConvertTo8BppGrayScaleAdv(m_NativeImage);
                    }

                    // The zoom mode is set before the display call so the new frame is laid out
                    // fitted to the viewer.
                    GdViewerImage.ZoomMode = GdPicture14.ViewerZoomMode.ViewerZoomModeFitToViewer;
                    GdViewerImage.DisplayFromGdPictureImage(m_NativeImage);
                    GdViewerImage.MouseMode = GdPicture14.ViewerMouseMode.ViewerMouseModePan;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error");
            }
        }

        /// <summary>
        /// Starts a fresh capture. It releases the old frame and clears recorded effects, switches
        /// to the image tab, captures, then saves the first graphic state as the undo baseline.
        /// </summary>
        private void OnImageButtonClick(object sender, RoutedEventArgs e)
        {
            if (m_NativeImage != 0)
            {
                ClearImages();
                vModel.ResetAllEffects();

            }
            // Index 1 is the PDF tab, the one ViewPDF_Executed selects. Switching back to 0 makes
            // the new frame visible.
            if (tcTabView.SelectedIndex == 1)
            {
                tcTabView.SelectedIndex = 0;
            }
            CaptureImage();
            if (m_NativeImage != 0)
            {
                // The baseline is recorded only when the capture produced an image. A failed
                // capture leaves the undo history empty.
                vModel.SaveGraphicState(m_NativeImage);
            }
           
        }

        /// <summary>
        /// Closes the image viewer before releasing its handle. Resetting both handles to 0 lets
        /// every later check see that no image is held. Exceptions are swallowed so that closing,
        /// undo and recapture can continue.
        /// </summary>
        private void ClearImages()
        {
            try
            {
                GdViewerImage.CloseDocument();
                if (m_NativeImage != 0)
                {
                    m_GdPictureImaging.ReleaseGdPictureImage(m_NativeImage);
                    m_NativeImage = 0;
                }
                if (m_ClonedImage != 0)
                {

                    m_GdPictureImaging.ReleaseGdPictureImage(m_ClonedImage);
                    m_ClonedImage = 0;
                }
            }
            catch
            {

            }

        }
        /// <summary>
        /// Enables "rescan and add" only when capture is available, a page has already gone into
        /// the PDF, and there are recorded actions to replay. Any exception here, such as a null
        /// list, disables the command.
        /// </summary>
        private void RedoScanAdd_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            try{
                if (imageButton.IsEnabled && m_addedtoPDF && vModel.ScanActions.Count > 0)
                {
                    e.CanExecute = true;
                }
                else
                {
                    e.CanExecute = false;
                }
            }
            catch
            {
                e.CanExecute = false;
            }

        }

        /// <summary>
        /// Captures a new frame and replays the recorded edit actions on it through Redoactions,
        /// then appends the result to the PDF. Clearundoredo drops the old frame's undo states
        /// before its handle is replaced.
        /// </summary>
        private void RedoScanAdd_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (m_NativeImage != 0)
            {
                ClearImages();
                vModel.Clearundoredo();
            }
            CaptureImage();
            if (m_NativeImage != 0)
            {
                vModel.Redoactions(m_NativeImage);
                AddimagetoPDF();
                // Redraw refreshes the viewer after Redoactions has worked on the handle that
                // CaptureImage displayed.
                GdViewerImage.Redraw();
            }
                  
        }
        /// <summary>
        /// Like RedoScanAdd_CanExecute, but it does not require that anything was added to the PDF.
        /// </summary>
        private void RedoScan_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            try{

                if (imageButton.IsEnabled && vModel.ScanActions.Count > 0)
                {
                    e.CanExecute = true;
                }
                else
                {
                    e.CanExecute = false;
                }
            }
            catch
            {
                e.CanExecute = false;
            }

        }
        /// <summary>
        /// Captures a new frame and replays the recorded actions without adding it to the PDF. It
        /// switches to the image tab only when the capture succeeded.
        /// </summary>
        private void RedoScan_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (m_NativeImage != 0)
            {
                ClearImages();
                vModel.Clearundoredo();
            }
            CaptureImage();
            if (m_NativeImage != 0)
            {
                if (tcTabView.SelectedIndex == 1)
                {
                    tcTabView.SelectedIndex = 0;
                }
                vModel.Redoactions(m_NativeImage);
                GdViewerImage.Redraw();
            }
                    
        }
       
        /// <summary>
        /// Redo availability comes entirely from the view model's history.
        /// </summary>
        private void RedoCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (vModel.CanRedo)
            {
                e.CanExecute = true;
            }
            else
            {
               e.CanExecute = false;
            }
        }


        /// <summary>
        /// RedoAction returns the handle of the stored state to restore, or 0 when there is none.
        /// The window clones that handle, so the stored state stays owned by the view model and
        /// ClearImages can release the current frame freely.
        /// </summary>
        private void RedoCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
           
            if (m_NativeImage != 0)
            {
                int redoidtoperform = vModel.RedoAction();
                if (redoidtoperform != 0)
                {
                    // Drops any selection rectangle drawn on the previous image, because its
                    // coordinates may not fit the restored one.
                    GdViewerImage.ClearRect();
                    // The release must come before the clone assignment. Otherwise the old handle
                    // would be overwritten without being freed. This also frees any adjust copy in
                    // m_ClonedImage.
                    ClearImages();
                    m_NativeImage = m_GdPictureImaging.CreateClonedGdPictureImage(redoidtoperform);
                    GdPictureStatus result = GdViewerImage.DisplayFromGdPictureImage(m_NativeImage);
                    if (result != GdPicture14.GdPictureStatus.OK)
                    {

                        MessageBox.Show("Error: " + GdViewerImage.GetStat().ToString());
                    }

                }
            }
           
        }

        /// <summary>
        /// Mirrors RedoCommand_CanExecute for the undo side of the history.
        /// </summary>
        private void UndoCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (vModel.CanUndo)
            {
                e.CanExecute = true;
            }
            else
            {
                e.CanExecute = false;
            }
        }

        /// <summary>
        /// Same restore path as redo. The handle comes from UndoAction and is cloned into a new
        /// m_NativeImage.
        /// </summary>
        private void UndoCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (m_NativeImage != 0)
            {
                int undoidtoperform = vModel.UndoAction();
                if (undoidtoperform != 0)
                {
                    GdViewerImage.ClearRect();
                    ClearImages();
                    m_NativeImage = m_GdPictureImaging.CreateClonedGdPictureImage(undoidtoperform);
                    GdPictureStatus result = GdViewerImage.DisplayFromGdPictureImage(m_NativeImage);
                    if (result != GdPicture14.GdPictureStatus.OK)
                    {

                        MessageBox.Show("Error: " + GdViewerImage.GetStat().ToString());
                    }

                }
            }
           
        }
        /// <summary>
        /// Saving needs a captured frame.
        /// </summary>
        private void SaveImage_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (m_NativeImage != 0)
            {
                e.CanExecute = true;
            }
            else
            {
                e.CanExecute = false;
            }
        }

        private void SaveImage_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (m_NativeImage != 0)
            {
                SaveFileDialog saveframedialog = new SaveFileDialog();
                // FilterIndex is 1-based and follows the order of this filter list. Entries 1 to 6
                // map to the switch cases below, so reordering or adding formats must keep both in
                // step.
                saveframedialog.Filter = "PNG - Portable Network Graphics|*.png|BMP - Windows Bitmap|*.bmp|JPG - JPG Format|*.jpg|JP2 - JP2 Format|*.j2k|GIF - Compuserve GIF|*.gif|PDF - Portable Document Format|*.pdf";
                saveframedialog.RestoreDirectory = true;
                if (saveframedialog.ShowDialog(this) == true)
                {
                    switch (saveframedialog.FilterIndex)
                    {
                        case 1:
                            m_GdPictureImaging.SaveAsPNG(m_NativeImage, saveframedialog.FileName);
                            break;
                        case 2:
                            m_GdPictureImaging.SaveAsBMP(m_NativeImage, saveframedialog.FileName);
                            break;
                        case 3:
                            // Saved with JPEG quality 85.
                            m_GdPictureImaging.SaveAsJPEG(m_NativeImage, saveframedialog.FileName, 85);
                            break;
                        case 4:
                            m_GdPictureImaging.SaveAsJP2(m_NativeImage, saveframedialog.FileName);
                            break;
                        case 5:
                            m_GdPictureImaging.SaveAsGIF(m_NativeImage, saveframedialog.FileName);
                            break;
                        case 6:
                            // Writes this single frame as a one-page PDF through the imaging
                            // engine. It is independent of the document held in m_NativePDF.
                            m_GdPictureImaging.SaveAsPDF(m_NativeImage, saveframedialog.FileName, true, "", "", "", "", "");
                            break;

                        // Reached only when the filter list has more entries than the cases
                        // handle.
                        default:
                            MessageBox.Show("Invalid format");
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Cropping needs both an image and a rectangle drawn in the image viewer.
        /// </summary>
        private void CropImage_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (m_NativeImage != 0 && GdViewerImage.IsRect())
            {
                e.CanExecute = true;
            }
            else
            {
                e.CanExecute = false;
            }
        }

        private void CropImage_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (m_NativeImage != 0 && GdViewerImage.IsRect())
            {
                // The view model reads the selection from the viewer itself. It returns an empty
                // string on success, or error text that is shown before the redraw is skipped.
                string newresult = vModel.Cropimage(m_NativeImage, GdViewerImage);
                if (newresult != "")
                {
                    MessageBox.Show("Error: " + newresult);
                    return;
                }
                // Redraw repaints the viewer's current image. A failure reports the viewer's last
                // status.
                if (GdViewerImage.Redraw()!= GdPicture14.GdPictureStatus.OK)
                {
                    MessageBox.Show("Error: " + GdViewerImage.GetStat().ToString());
                }
            }  
           
        }

        /// <summary>
        /// Deskew only needs a captured frame.
        /// </summary>
        private void AutoDeskewImage_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (m_NativeImage != 0)
            {
                e.CanExecute = true;
            }
            else
            {
                e.CanExecute = false;
            }
        }

        private void AutoDeskewImage_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (m_NativeImage != 0)
            {
                // Same contract as Cropimage: an empty string means success, and anything else is
                // shown as an error.
                string newresult = vModel.Autodeskewimage(m_NativeImage);
                if (newresult != "")
                {
                    MessageBox.Show( "Error: "+ newresult);
                    return;
                }
                // Deskewing changes the image geometry, so any selection rectangle is cleared
                // before the repaint.
                GdViewerImage.ClearRect();
                if (GdViewerImage.Redraw() != GdPicture14.GdPictureStatus.OK)
                {
                    MessageBox.Show("Error: " + GdViewerImage.GetStat().ToString());
                }
            }
          
        }
        /// <summary>
        /// This one gate serves the rotate command below.
        /// </summary>
        private void RotateCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (m_NativeImage != 0)
            {
                e.CanExecute = true;
            }
            else
            {
                e.CanExecute = false;
            }
        }

        private void Rotate90Command_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (m_NativeImage != 0)
            {
                // The view model rotates the frame and returns error text, empty on success. The
                // selection is then cleared because the dimensions may have swapped.
                string newresult = vModel.Rotateimage(m_NativeImage);
                if (newresult != "")
                {
                    MessageBox.Show("Error: " + newresult);
                    return;
                }
                GdViewerImage.ClearRect();
                if (GdViewerImage.Redraw() != GdPicture14.GdPictureStatus.OK)
                {
                    MessageBox.Show("Error: " + GdViewerImage.GetStat().ToString());
                }
            }

        }
       
        /// <summary>
        /// Adjusting needs a captured frame to copy.
        /// </summary>
        private void AdjustCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (m_NativeImage != 0)
            {
                e.CanExecute = true;
            }
            else
            {
                e.CanExecute = false;
            }
        }

        /// <summary>
        /// Opens the brightness/contrast dialog next to BtnAdjust. It first stores a copy of the
        /// frame in m_ClonedImage and zeroes both offsets, so AdjustBrightness and AdjustContrast
        /// rebuild from that copy. OK keeps the result. Cancel restores the copy.
        /// </summary>
        private void AdjustCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (m_NativeImage != 0)
            {
                m_ClonedImage = m_GdPictureImaging.CreateClonedGdPictureImage(m_NativeImage);
                newbvalue = 0;
                newcvalue = 0;
                adjustImage wndImage = new adjustImage();
                // PointToScreen gives the button's top-left corner in screen coordinates, and the
                // dialog opens there.
                Point pnt = BtnAdjust.PointToScreen(new Point(0, 0));
                wndImage.Top = pnt.Y;
                wndImage.Left = pnt.X;
                if (wndImage.ShowDialog() == true)
                {
                    // The accepted values are recorded in the view model. The copy stays in
                    // m_ClonedImage until the next ClearImages.
                    vModel.SaveAdjustedImage(m_NativeImage, newbvalue, newcvalue);
                }
                else
                {
                    // On cancel the edited handle is freed and replaced by a clone of the
                    // untouched copy. The copy is then released and reset to 0.
                    m_GdPictureImaging.ReleaseGdPictureImage(m_NativeImage);
                    m_NativeImage = m_GdPictureImaging.CreateClonedGdPictureImage(m_ClonedImage);
                    GdPictureStatus result = GdViewerImage.DisplayFromGdPictureImage(m_NativeImage);
                    if (result != GdPicture14.GdPictureStatus.OK)
                    {
                        MessageBox.Show("Cannot Display Image. Error: " + GdViewerImage.GetStat().ToString());
                    }
                    m_GdPictureImaging.ReleaseGdPictureImage(m_ClonedImage);
                    m_ClonedImage = 0;
                }
               
            }

        }

        /// <summary>
        /// Rebuilds the frame from m_ClonedImage with the new brightness, then reapplies the
        /// current contrast. For example, with contrast at 20 and a new brightness of 30, the
        /// result is the copy plus brightness 30 plus contrast 20. An unchanged value does nothing.
        /// It depends on a copy having been made by AdjustCommand_Executed.
        /// </summary>
        public void AdjustBrightness(int bvalue)
        {
            if (m_NativeImage != 0)
            {
                if (bvalue != newbvalue)
                {
                    m_GdPictureImaging.ReleaseGdPictureImage(m_NativeImage);
                    m_NativeImage = m_GdPictureImaging.CreateClonedGdPictureImage(m_ClonedImage);
                    // A value of 0 means no brightness change, so the call is skipped and the
                    // fresh clone stays as it is.
                    if (bvalue != 0)
                    {
                        m_GdPictureImaging.SetBrightness(m_NativeImage, bvalue);
                    }
                    newbvalue = bvalue;
                    if (newcvalue != 0)
                    {
                        m_GdPictureImaging.SetContrast(m_NativeImage, newcvalue);
                    }
                    GdViewerImage.DisplayFromGdPictureImage(m_NativeImage);
                }
            }
        }

        /// <summary>
        /// The counterpart of AdjustBrightness. It applies contrast to a fresh clone first and
        /// brightness second, so both sliders combine against the same copy.
        /// </summary>
        public void AdjustContrast(int cvalue)
        {
            if (m_NativeImage != 0)
            {
                if (cvalue != newcvalue)
                {
                    m_GdPictureImaging.ReleaseGdPictureImage(m_NativeImage);
                    m_NativeImage = m_GdPictureImaging.CreateClonedGdPictureImage(m_ClonedImage);
                    if (cvalue != 0)
                    {
                        m_GdPictureImaging.SetContrast(m_NativeImage, cvalue);
                    }
                    newcvalue = cvalue;
                    if (newbvalue != 0)
                    {
                        m_GdPictureImaging.SetBrightness(m_NativeImage, newbvalue);
                    }
                    GdViewerImage.DisplayFromGdPictureImage(m_NativeImage);
                }
            }
        }

        /// <summary>
        /// Adding to the PDF needs a captured frame.
        /// </summary>
        private void AddImageFromGdPictureImage_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (m_NativeImage != 0)
            {
                e.CanExecute = true;
            }
            else
            {
                e.CanExecute = false;
            }
        }

        private void AddImageFromGdPictureImage_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            AddimagetoPDF();
        }

        /// <summary>
        /// Appends the current frame as a new PDF page. It creates an empty PDF first when none is
        /// open. It then redisplays the PDF, rebuilds the thumbnails, updates the page label and
        /// log, and sets both the added and dirty flags.
        /// </summary>
        private void AddimagetoPDF()
        {
            try
            {
                // With no PDF open, a new document is started and labelled. From then on, later
                // frames append to this same object.
                if (m_DocumentFormat != GdPicture14.DocumentFormat.DocumentFormatPDF)
                {
                    m_NativePDF = new GdPicture14.GdPicturePDF();
                    m_NativePDF.NewPDF();
                    m_DocumentFormat = GdPicture14.DocumentFormat.DocumentFormatPDF;
                    lblFname.Content = "PDF - New file";
                }
                if (m_NativePDF != null && m_NativeImage != 0)
                {
                    // The frame is stored without extra image compression.
                    GdPictureStatus result = m_NativePDF.AddImageFromGdPictureImage(m_NativeImage, GdPicture14.PdfAdvancedImageCompression.PdfAdvancedImageCompressionNone);
                    if (result != GdPicture14.GdPictureStatus.OK)
                    {
                        MessageBox.Show("Error adding to PDF: " + m_NativePDF.GetStat().ToString());
                        return;
                    }
                    // The whole PDF is redisplayed so the viewer's page count includes the new
                    // page, and the thumbnails are then rebuilt from the viewer.
                    result = GdViewerPDF.DisplayFromGdPicturePDF(m_NativePDF);
                    if (result != GdPicture14.GdPictureStatus.OK)
                    {
                        MessageBox.Show("Image Cannot be displayed");
                        return;
                    }
                    
                    else
                    {
                        ThumbnailEx1.LoadFromGdViewer(GdViewerPDF);
                        ShowCurrentPage();
                        // After the add, PageCount is the new page's number. The third added
                        // frame, for example, logs "Page 3 added to PDF".
                        AddToLog("Page " + GdViewerPDF.PageCount + " added to PDF");
                        m_addedtoPDF = true;
                        m_PDFhaschanges = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Unexpected exceptions go into the log text box instead of a message box.
                AddToLog("An error occurred: " + ex);
            }
        }

        /// <summary>
        /// Skips the separator before the first entry, so the log never starts with a blank line.
        /// Later entries follow a CRLF, and the box scrolls to the newest one.
        /// </summary>
        private void AddToLog(string strmessage)
        {
            if (txtLog.Text == "")
            {
                txtLog.Text = strmessage;
            }
            else
            {
                txtLog.AppendText("\r\n" + strmessage);
            }
            txtLog.ScrollToEnd();
        }
      
        /// <summary>
        /// The PDF tab is reachable only after a page has been added.
        /// </summary>
        private void ViewPDF_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (m_addedtoPDF)
            {
                e.CanExecute = true;
            }
            else
            {
                e.CanExecute = false;
            }
        }

        private void ViewPDF_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Index 1 is the PDF tab.
            tcTabView.SelectedIndex = 1;
        }
        

       
        /// <summary>
        /// OCR runs on the captured frame, so it needs one.
        /// </summary>
        private void PageTextCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if(m_NativeImage != 0)
            {
                e.CanExecute = true;
            } else
            {
                e.CanExecute = false;
            }
        }

        private void PageTextCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Runs OCR over the whole current frame and shows the recognised text. The status is
            // read after RunOCR, and any value other than OK shows an error instead of the text.
            GdPictureOCR oGdPictureOCR = new GdPictureOCR();
            oGdPictureOCR.SetImage(m_NativeImage);
            string pagetext = oGdPictureOCR.RunOCR();
            if (oGdPictureOCR.GetStat() != GdPicture14.GdPictureStatus.OK)
            {
                MessageBox.Show("Error: " + oGdPictureOCR.GetStat().ToString());
                return;
            }
            MessageBox.Show(pagetext);
        }
        
        /// <summary>
        /// Area text needs a loaded PDF page and a drawn rectangle. When the condition fails,
        /// CanExecute keeps its default of false.
        /// </summary>
        private void AreaTextCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (GdViewerPDF.PageCount > 0 && GdViewerPDF.GetDocumentType() == GdPicture14.DocumentType.DocumentTypePDF && GdViewerPDF.IsRect())
            {
                e.CanExecute = true;
            }
        }

        private void AreaTextCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            double mytop = 0;
            double myleft = 0;
            double mywidth = 0;
            double myheight = 0;
            // Reads the selection in inches on the document. The ref order is left, top, width,
            // height, and it feeds the text lookup on the current page.
            GdViewerPDF.GetRectCoordinatesOnDocumentInch(ref myleft, ref mytop, ref mywidth, ref myheight);
            MessageBox.Show(GdViewerPDF.GetPageTextArea(GdViewerPDF.CurrentPage, myleft, mytop, mywidth, myheight));

        }

      
        //PDF Methods
        private bool CheckSaveChangesCancel()
        {
            // Returns true when the caller must stop: on Cancel, or on Yes when saving left the
            // document dirty. No discards the changes and returns false. With no changes or an
            // empty viewer there is no prompt.
            if (m_PDFhaschanges && GdViewerPDF.PageCount > 0)
            {
                MessageBoxResult result = MessageBox.Show("There are unsaved changes. Save changes?", "Evsator EasyCapture", MessageBoxButton.YesNoCancel, MessageBoxImage.Warning);

                if (result == MessageBoxResult.Yes)
                {
                    SaveCurrentFile();
                    // Returning the flag makes a successful save give false, so the caller
                    // proceeds. A Save As dialog that was dismissed, or a save that failed, leaves
                    // it true, so the caller aborts.
                    return m_PDFhaschanges;
                }

                else if (result == MessageBoxResult.Cancel)
                {
                    return true;
                }
            }
            return false;
        }
    
        /// <summary>
        /// Creating a new PDF is always allowed. The save prompt runs inside the handler.
        /// </summary>
        private void Newfilecommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// After the save check, closes the current document and starts an empty PDF with the
        /// format set to PDF. The next AddimagetoPDF then appends to it instead of creating
        /// another.
        /// </summary>
        private void NewFileCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!CheckSaveChangesCancel())
            {
                CloseDocument();
                GdViewerPDF.ZoomMode = GdPicture14.ViewerZoomMode.ViewerZoomModeFitToViewer;
                m_NativePDF = new GdPicture14.GdPicturePDF();
                m_NativePDF.NewPDF();
                m_DocumentFormat = GdPicture14.DocumentFormat.DocumentFormatPDF;

            }

        }


        private void OpenFileCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Asks about unsaved changes, then opens a chosen PDF. The current document is closed only
        /// after a file is picked, so cancelling the dialog keeps it open. The file becomes the
        /// current save path.
        /// </summary>
        private void OpenFileCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!CheckSaveChangesCancel())
            {
                lblFname.Content = "PDF - New file";
                bool bLoaded = false;
                GdViewerPDF.ZoomMode = GdPicture14.ViewerZoomMode.ViewerZoomModeFitToViewer;
                OpenFileDialog openframedialog = new OpenFileDialog();
                openframedialog.Filter = "PDF|*.pdf";
                if (openframedialog.ShowDialog(this) == true)
                {
                    CloseDocument();
                    string myfilename = openframedialog.FileName;
                    // A file that is not detected as PDF leaves bLoaded false, so nothing is
                    // displayed and no error is shown.
                    GdPicture14.DocumentFormat documentFormat = GdPicture14.GdPictureDocumentUtilities.GetDocumentFormat(myfilename);
                    if (documentFormat == GdPicture14.DocumentFormat.DocumentFormatPDF)
                    {
                        m_NativePDF = new GdPicture14.GdPicturePDF();
                        GdPicture14.GdPictureStatus result = m_NativePDF.LoadFromFile(myfilename, true);
                        // On load failure the message shows the PDF object's status, and the
                        // format flag stays unknown from CloseDocument.
                        if (result == GdPictureStatus.OK)
                        {
                            m_DocumentFormat = GdPicture14.DocumentFormat.DocumentFormatPDF;
                            result = GdViewerPDF.DisplayFromGdPicturePDF(m_NativePDF);
                            if (result != GdPicture14.GdPictureStatus.OK)
                            {
                                MessageBox.Show("Image Cannot be displayed");
                            }
                            // A successful load, not a successful display, decides whether the
                            // thumbnails and page label are rebuilt below.
                            bLoaded = true;
                            m_currentPDFfilename = myfilename;
                            lblFname.Content = "PDF - " + openframedialog.SafeFileName;
                            GdViewerPDF.ZoomMode = GdPicture14.ViewerZoomMode.ViewerZoomModeFitToViewer;

                        }
                        else
                        {
                            MessageBox.Show("Cannot load image: " + m_NativePDF.GetStat().ToString());
                        }
                    }
                    if (bLoaded == true)
                    {
                        GdViewerPDF.Focus();
                        ThumbnailEx1.LoadFromGdViewer(GdViewerPDF);
                        ShowCurrentPage();
                    }
                }
            }
        }
        /// <summary>
        /// Shows "current/total", for example "3/10". It selects the matching thumbnail, whose
        /// index is 0-based, so page 3 is item 2. A CurrentPage of 0 means no document and clears
        /// the label.
        /// </summary>
        private void ShowCurrentPage()
        {
            if (GdViewerPDF.CurrentPage != 0)
            {
                labelCurrentPage.Content = GdViewerPDF.CurrentPage.ToString() + "/" + GdViewerPDF.PageCount.ToString();
                // The state is checked first, so an item that is already selected is left
                // untouched.
                if (ThumbnailEx1.GetItemSelectState(GdViewerPDF.CurrentPage - 1) == false)
                {
                    ThumbnailEx1.SetItemSelectState(GdViewerPDF.CurrentPage - 1, true);
                }
            }
            else
            {
                labelCurrentPage.Content = "";
            }
        }

        /// <summary>
        /// Properties require a PDF to be shown. Otherwise CanExecute keeps its default of false.
        /// </summary>
        private void PropertiesCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (GdViewerPDF.PageCount > 0 && GdViewerPDF.GetDocumentType() == GdPicture14.DocumentType.DocumentTypePDF)
            {
                e.CanExecute = true;
            }
        }

        private void PropertiesCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {

            // Opens the properties window modelessly, without passing it the document.
            wndProperties propertiesDialog = new wndProperties();
            propertiesDialog.Show();
        }

        /// <summary>
        /// When the viewer is null, CanExecute keeps its default of false.
        /// </summary>
        private void PrintCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (GdViewerPDF != null)
            {
                if (GdViewerPDF.PageCount > 0)
                {
                    e.CanExecute = true;
                }
                else
                {
                    e.CanExecute = false;
                }
            }
        }

        private void PrintCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {

            // Prints centred, auto-rotated to fit the paper, and scaled down only when a page is
            // too large. The dialog is owned by this window.
            GdViewerPDF.PrintSetDocumentName("Document Printing");
            GdViewerPDF.PrintSetAutoRotation(true);
            GdViewerPDF.PrintSetAlignment(PrintAlignment.PrintAlignCenter);
            GdViewerPDF.PrintDialog(PrintSizeOption.PrintSizeOptionBestFitAndReduce, this);
        }

       
        /// <summary>
        /// Save As needs at least one page in the viewer.
        /// </summary>
        private void SaveAsCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (GdViewerPDF != null)
            {
                if (GdViewerPDF.PageCount > 0)
                {
                    e.CanExecute = true;
                }
                else
                {
                    e.CanExecute = false;
                }
            }
        }

        private void SaveAsCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            _SaveAs();
        }

        /// <summary>
        /// Runs only while a PDF is open. It saves to the chosen path, and on success that path
        /// becomes the current file, the dirty flag clears and the label updates. A failure or a
        /// dismissed dialog leaves the flag set, which CheckSaveChangesCancel relies on.
        /// </summary>
        private void _SaveAs()
        {
            SaveFileDialog saveframedialog = new SaveFileDialog();
            if (m_DocumentFormat == GdPicture14.DocumentFormat.DocumentFormatPDF)
            {
                saveframedialog.DefaultExt = "pdf";
                saveframedialog.Filter = "PDF|*.pdf";
                if (saveframedialog.ShowDialog(this) == true)
                {
                    GdPicture14.GdPictureStatus status = m_NativePDF.SaveToFileInc(saveframedialog.FileName);
                    if (status == GdPictureStatus.OK)
                    {
                        m_currentPDFfilename = saveframedialog.FileName;
                        m_PDFhaschanges = false;
                        lblFname.Content = "PDF - " + saveframedialog.SafeFileName;
                    }
                    else
                    {
                        MessageBox.Show("Can't save document. Status: " + m_NativePDF.GetStat().ToString());
                    }
                }
            }

        }
        /// <summary>
        /// Same gate as Save As.
        /// </summary>
        private void SaveCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (GdViewerPDF != null)
            {
                if (GdViewerPDF.PageCount > 0)
                {
                    e.CanExecute = true;
                }
                else
                {
                    e.CanExecute = false;
                }
            }
        }

        private void SaveCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            SaveCurrentFile();
        }

        /// <summary>
        /// Saves to the current path, or routes to Save As when there is none. With an empty viewer
        /// it does nothing and the dirty flag keeps its value.
        /// </summary>
        private void SaveCurrentFile()
        {
            if (GdViewerPDF.PageCount > 0)
            {
                if (m_currentPDFfilename != "")
                {
                    GdPicture14.GdPictureStatus status = m_NativePDF.SaveToFileInc(m_currentPDFfilename);
                    if (status == GdPictureStatus.OK)
                    {
                        m_PDFhaschanges = false;
                    }
                    else
                    {
                        MessageBox.Show("Can't save document. Status: " + m_NativePDF.GetStat().ToString());
                    }
                }
                else
                {
                    _SaveAs();
                }
            }
        }

        /// <summary>
        /// Closing is offered only while a PDF object is held.
        /// </summary>
        private void CloseCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (m_DocumentFormat == GdPicture14.DocumentFormat.DocumentFormatPDF)
            {
                e.CanExecute = true;
            }
            else
            {
                e.CanExecute = false;
            }
        }

        /// <summary>
        /// The document is closed only if the save prompt was not cancelled.
        /// </summary>
        private void CloseCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!CheckSaveChangesCancel())
            {
                CloseDocument();
            }

        }

        private void ExitCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Close raises Window_Closing, which handles the save prompt and cleanup.
        /// </summary>
        private void ExitCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Close();
        }

        private void DeleteSelectedPageCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {

            if (GdViewerPDF != null)
            {
                if (GdViewerPDF.PageCount > 0)
                {
                    e.CanExecute = true;
                }
                else
                {
                    e.CanExecute = false;
                }
            }
        }

        /// <summary>
        /// Deletes the PDF page that the PDF object reports as current, then removes the matching
        /// thumbnail. Pages are 1-based and thumbnails are 0-based, so page 4 removes item 3. The
        /// viewer is then redrawn and the page label refreshed.
        /// </summary>
        private void DeleteSelectedPageCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (m_DocumentFormat == GdPicture14.DocumentFormat.DocumentFormatPDF)
            {
                int currentPDFPage = m_NativePDF.GetCurrentPage();
                GdPictureStatus result = m_NativePDF.DeletePage(currentPDFPage);
                if (result != GdPicture14.GdPictureStatus.OK)
                {
                    MessageBox.Show("Error: " + m_NativePDF.GetStat().ToString());
                }
                ThumbnailEx1.RemoveItem(currentPDFPage - 1);
                m_PDFhaschanges = true;
                GdViewerPDF.Redraw();
                ShowCurrentPage();

            }
        }

        /// <summary>
        /// Enabled unless the viewer is already on page 1.
        /// </summary>
        private void FirstPageCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (GdViewerPDF.PageCount > 0 && GdViewerPDF.CurrentPage != 1)
            {
                e.CanExecute = true;
            }
            else
            {
                e.CanExecute = false;
            }
        }

        private void FirstPageCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            GdViewerPDF.DisplayFirstPage();
            // GetStat reports the status of the last viewer call, here the page change.
            if (GdViewerPDF.GetStat() != GdPicture14.GdPictureStatus.OK)
            {
                MessageBox.Show("Error: " + GdViewerPDF.GetStat());
            }
        }

        /// <summary>
        /// Enabled from page 2 onward.
        /// </summary>
        private void PreviousPageCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (GdViewerPDF.PageCount > 0 && GdViewerPDF.CurrentPage > 1)
            {
                e.CanExecute = true;
            }
            else
            {
                e.CanExecute = false;
            }
        }

        private void PreviousPageCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            GdViewerPDF.DisplayPreviousPage();
            if (GdViewerPDF.GetStat() != GdPicture14.GdPictureStatus.OK)
            {
                MessageBox.Show("Error: " + GdViewerPDF.GetStat());
            }
        }

        /// <summary>
        /// Enabled until the last page is shown. In a 5-page document it is disabled on page 5.
        /// </summary>
        private void NextPageCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (GdViewerPDF.PageCount > 0 && GdViewerPDF.CurrentPage != GdViewerPDF.PageCount)
            {
                e.CanExecute = true;
            }
            else
            {
                e.CanExecute = false;
            }
        }

        private void NextPageCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            GdViewerPDF.DisplayNextPage();
            if (GdViewerPDF.GetStat() != GdPicture14.GdPictureStatus.OK)
            {
                MessageBox.Show("Error: " + GdViewerPDF.GetStat());
            }
        }

        /// <summary>
        /// Same rule as next page: disabled once the current page equals the page count.
        /// </summary>
        private void LastPageCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (GdViewerPDF.PageCount > 0 && GdViewerPDF.CurrentPage != GdViewerPDF.PageCount)
            {
                e.CanExecute = true;
            }
            else
            {
                e.CanExecute = false;
            }
        }

        private void LastPageCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            GdViewerPDF.DisplayLastPage();
            if (GdViewerPDF.GetStat() != GdPicture14.GdPictureStatus.OK)
            {
                MessageBox.Show("Error: " + GdViewerPDF.GetStat());
            }
        }

        /// <summary>
        /// Resets everything tied to the open PDF: viewer, log, file label, zoom and alignment,
        /// thumbnails, save path, format flag and dirty flag. The PDF object is closed and disposed
        /// only when the flag says one is open.
        /// </summary>
        private void CloseDocument()
        {
            GdViewerPDF.CloseDocument();
            txtLog.Clear();
            lblFname.Content = "";

            GdViewerPDF.ZoomMode = GdPicture14.ViewerZoomMode.ViewerZoomModeWidthViewer;
            GdViewerPDF.DocumentAlignment = GdPicture14.ViewerDocumentAlignment.ViewerDocumentAlignmentTopCenter;
            ThumbnailEx1.ClearAllItems();
            m_currentPDFfilename = "";
            if (m_DocumentFormat == GdPicture14.DocumentFormat.DocumentFormatPDF)
            {
                m_NativePDF.CloseDocument();
                m_NativePDF.Dispose();
            }
            // After this, AddimagetoPDF creates a new PDF and the close command disables.
            m_DocumentFormat = GdPicture14.DocumentFormat.DocumentFormatUNKNOWN;
            m_PDFhaschanges = false;
            // Refreshes the page label to match the now-empty viewer.
            ShowCurrentPage();
            statusLabel.Content = "";
        }

        /// <summary>
        /// Answers the viewer's password request. m_Password is cleared first, and its value after
        /// the input dialog returns true becomes the password. On cancel, PassWord keeps the value
        /// it was passed with.
        /// </summary>
        private void GdViewerPDF_PDFPasswordRequest(ref string PassWord)
        {
            m_Password = "";
            inputBox insertpassword = new inputBox();
            if (insertpassword.ShowDialog() == true)
            {
                PassWord = m_Password;
            }
        }

        /// <summary>
        /// Zoom commands need a shown page. Otherwise CanExecute keeps its default of false.
        /// </summary>
        private void ZoomCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (GdViewerPDF.PageCount > 0)
            {
                e.CanExecute = true;
            }
        }

        private void Zoom50Command_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Zoom is a factor, so 0.5 shows the page at half size.
            GdViewerPDF.Zoom = 0.5;
        }

        private void Zoom100Command_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            GdViewerPDF.Zoom = 1;
        }

        private void Zoom150Command_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            GdViewerPDF.Zoom = 1.5;
        }

        private void Zoom200Command_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            GdViewerPDF.Zoom = 2;
        }

        private void ZoomINCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Zooms one library-defined step. A status other than OK, for example at a zoom limit,
            // shows a message.
            GdPictureStatus status = GdViewerPDF.ZoomIN();
            if (status != GdPicture14.GdPictureStatus.OK)
            {
                MessageBox.Show("Cannot Zoom IN");
            }
        }

        private void ZoomOUTCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            GdPictureStatus status = GdViewerPDF.ZoomOUT();
            if (status != GdPicture14.GdPictureStatus.OK)
            {
                MessageBox.Show("Cannot Zoom OUT");
            }
        }

        private void ZoomBestFitCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Fit modes set ZoomMode, and the viewer recomputes the zoom for each page.
            GdViewerPDF.ZoomMode = GdPicture14.ViewerZoomMode.ViewerZoomModeFitToViewer;
        }

        private void ZoomHeightFitCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            GdViewerPDF.ZoomMode = GdPicture14.ViewerZoomMode.ViewerZoomModeHeightViewer;
        }

        private void ZoomWidthFitCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            GdViewerPDF.ZoomMode = GdPicture14.ViewerZoomMode.ViewerZoomModeWidthViewer;
        }
        /// <summary>
        /// Makes the four size menu items act as a single choice. All are cleared before the chosen
        /// one is checked.
        /// </summary>
        private void UncheckThumbnailSize()
        {
            smallThumbnailsMenuItem.IsChecked = false;
            mediumThumbnailsMenuItem.IsChecked = false;
            largeThumbnailsMenuItem.IsChecked = false;
            extralargeThumbnailsMenuItem.IsChecked = false;
        }

        private void ThumbnailSizeCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void SmallThumbCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Thumbnails are square: 64, 128, 256 or 512 units per side for the four sizes.
            ThumbnailEx1.ThumbnailSize = new System.Windows.Size(64, 64);
            UncheckThumbnailSize();
            smallThumbnailsMenuItem.IsChecked = true;
        }

        private void MediumThumbCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ThumbnailEx1.ThumbnailSize = new System.Windows.Size(128, 128);
            UncheckThumbnailSize();
            mediumThumbnailsMenuItem.IsChecked = true;
        }

        private void LargeThumbCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ThumbnailEx1.ThumbnailSize = new System.Windows.Size(256, 256);
            UncheckThumbnailSize();
            largeThumbnailsMenuItem.IsChecked = true;
        }

        private void ExLargeThumbCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ThumbnailEx1.ThumbnailSize = new System.Windows.Size(512, 512);
            UncheckThumbnailSize();
            extralargeThumbnailsMenuItem.IsChecked = true;
        }

        /// <summary>
        /// Removes regions such as selections left from the previous page, then updates the page
        /// counter and thumbnail selection.
        /// </summary>
        private void GdViewerPDF_PageChanged(object sender, GdPicture14.WPF.GdViewer.PageChangedEventArgs e)
        {
            GdViewerPDF.RemoveAllRegions();
            ShowCurrentPage();
        }

        private void GdViewerPDF_PageDisplayed(object sender, GdPicture14.WPF.GdViewer.PageDisplayedEventArgs e)
        {
            // Sizes are shown as height * width, rounded to 2 decimals. An A4 portrait page, for
            // example, reads 11.69 * 8.27 inches.
            statusLabel.Content = "Page No : " + GdViewerPDF.CurrentPage.ToString() + " / " + GdViewerPDF.PageCount.ToString() +
            "   -   Page Size (inches) : " + Math.Round(GdViewerPDF.PageInchHeight, 2).ToString() + " * " + Math.Round(GdViewerPDF.PageInchWidth, 2).ToString() +
            "   -   Page Size (pixels) : " + GdViewerPDF.PagePixelHeight.ToString() + " * " + GdViewerPDF.PagePixelWidth.ToString() +
            "   -   Horizontal resolution : " + Math.Round(GdViewerPDF.PageHorizontalResolution, 2).ToString() + " dpi" +
            "   -   Vertical resolution : " + Math.Round(GdViewerPDF.PageVerticalResolution, 2).ToString() + " dpi";
        }

        /// <summary>
        /// Mirrors a thumbnail drag in the document. Thumbnail indexes are 0-based and pages are
        /// 1-based, so dragging the first thumbnail to the third slot moves page 1 to page 3. The
        /// dirty flag is set whichever branch runs.
        /// </summary>
        private void ThumbnailEx1_ItemMoved(object sender, GdPicture14.WPF.ThumbnailEx.ItemMovedEventArgs e)
        {
            if (m_DocumentFormat == GdPicture14.DocumentFormat.DocumentFormatPDF)
            {
                GdPictureStatus result = m_NativePDF.MovePage(e.srcIdx + 1, e.dstIdx + 1);
                if (result != GdPicture14.GdPictureStatus.OK)
                {
                    MessageBox.Show("Error: " + m_NativePDF.GetStat().ToString());
                }
            }
            else if (m_DocumentFormat == GdPicture14.DocumentFormat.DocumentFormatTIFF)
            {
                GdPictureStatus result = m_GdPictureImaging.TiffMovePage(m_NativeImage, e.srcIdx + 1, e.dstIdx + 1);
                if (result != GdPicture14.GdPictureStatus.OK)
                {
                    MessageBox.Show("Error: " + m_GdPictureImaging.GetStat().ToString());
                }
            }
            m_PDFhaschanges = true;

        }

      
        private void MnuAbout_Click(object sender, RoutedEventArgs e)
        {
            // Builds the about window from the view model found under the "ViewModel" resource. It
            // sets the logo from a pack resource, the link, the notes and the title, then shows
            // the window modelessly.
            var aboutView = new AboutControlView();
            var aboutViewModel = (AboutControlViewModel)aboutView.FindResource("ViewModel");

            aboutViewModel.ApplicationLogo = new BitmapImage( new Uri("pack://application:,,,/resources/scanner2.ico"));
            aboutViewModel.Hyperlink = new Uri("https://scanner-vendor.example/dalrizo-scanner.html");
            aboutViewModel.HyperlinkText = "https://scanner-vendor.example/dalrizo-scanner.html";
            aboutViewModel.AdditionalNotes = "For more details on the DalriZo scanner, click on the above link." + Environment.NewLine + "(Icons made by Freepik from www.flaticon.com)";
            aboutViewModel.Title = "Evsator EasyCapture";
            aboutViewModel.Window.Content = aboutView;
            aboutViewModel.Window.Show();
        }

        private void MnuHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens the help page with the system's default handler. Failures, such as no
                // handler being available, are ignored.
                System.Diagnostics.Process.Start("https://scanner-vendor.example/easycapture.html");
            }
            catch
            {

            }
        }

        private void TcTabView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
           
        }
    }
}
