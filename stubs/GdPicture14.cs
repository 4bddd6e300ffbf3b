// Stand-in for the GdPicture14 imaging and PDF SDK, which no package registry serves. It holds only the members that
// Evsator EasyCapture calls: images on System.Drawing, PDF documents on PDFsharp. The licence check refuses every key.
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace GdPicture14
{
    public enum GdPictureStatus { OK, GenericError, InvalidParameter, InvalidPassword, NotImplemented }
    public enum DocumentFormat { DocumentFormatUNKNOWN, DocumentFormatPDF, DocumentFormatTIFF }
    public enum DocumentType { DocumentTypeUnknown, DocumentTypeBitmap, DocumentTypePDF }
    public enum PdfAdvancedImageCompression { PdfAdvancedImageCompressionNone }
    public enum ViewerZoomMode { ViewerZoomModeCustom, ViewerZoomModeFitToViewer, ViewerZoomModeWidthViewer, ViewerZoomModeHeightViewer }
    public enum ViewerDocumentAlignment { ViewerDocumentAlignmentCenter, ViewerDocumentAlignmentTopCenter }
    public enum ViewerMouseMode { ViewerMouseModeAreaSelection, ViewerMouseModePan }
    public enum PrintAlignment { PrintAlignCenter }
    public enum PrintSizeOption { PrintSizeOptionBestFitAndReduce }

    // The vendor's licence check: no key is valid here.
    public class LicenseManager
    {
        public bool RegisterKEY(string key)
        {
            return false;
        }
    }

    public static class GdPictureDocumentUtilities
    {
        /// <summary>
        /// Only PDF and TIFF are recognised, from the first four bytes; any other file, including
        /// one shorter than four bytes, gives DocumentFormatUNKNOWN. GdPicture also identifies
        /// image formats such as JPEG and PNG.
        /// </summary>
        public static DocumentFormat GetDocumentFormat(string path)
        {
            byte[] head = new byte[4];
            using (FileStream stream = File.OpenRead(path))
            {
                stream.Read(head, 0, 4);
            }
            string magic = System.Text.Encoding.ASCII.GetString(head);
            if (magic == "%PDF") return DocumentFormat.DocumentFormatPDF;
            if (magic == "II*\0" || magic == "MM\0*") return DocumentFormat.DocumentFormatTIFF;
            return DocumentFormat.DocumentFormatUNKNOWN;
        }
    }

    // Reading text from a picture needs an OCR engine, which this stand-in does not have.
    public class GdPictureOCR
    {
        /// <summary>
        /// The image id is ignored and OK is returned, while GetStat reports NotImplemented
        /// whatever was called. A caller that checks GetStat after RunOCR therefore sees the
        /// failure rather than an empty result taken as text.
        /// </summary>
        public GdPictureStatus SetImage(int imageID)
        {
            return GdPictureStatus.OK;
        }

        public string RunOCR()
        {
            return "";
        }

        public GdPictureStatus GetStat()
        {
            return GdPictureStatus.NotImplemented;
        }
    }

    public class GdPictureImaging
    {
        // One store for every instance: ids are ints > 0, 0 means none.
        internal static readonly Dictionary<int, Bitmap> Images = new Dictionary<int, Bitmap>();
        private static int _lastID;
        private GdPictureStatus _stat = GdPictureStatus.OK;

        private static int Store(Bitmap bitmap)
        {
            Images[++_lastID] = bitmap;
            return _lastID;
        }

        public GdPictureStatus GetStat()
        {
            return _stat;
        }

        // The status of an action: InvalidParameter for a wrong argument, GenericError for any other failure.
        internal static GdPictureStatus Try(Action action)
        {
            try
            {
                action();
                return GdPictureStatus.OK;
            }
            catch (ArgumentException)
            {
                return GdPictureStatus.InvalidParameter;
            }
            catch (Exception)
            {
                return GdPictureStatus.GenericError;
            }
        }

        private GdPictureStatus Run(int imageID, Func<Bitmap, Bitmap> change)
        {
            _stat = Try(() =>
            {
                Bitmap bitmap = Images[imageID];
                Bitmap result = change(bitmap);
                if (result != bitmap)
                {
                    Images[imageID] = result;
                    bitmap.Dispose();
                }
            });
            return _stat;
        }

        public int CreateGdPictureImageFromBitmap(Bitmap bitmap)
        {
            return Store(SameResolution(new Bitmap(bitmap), bitmap));
        }

        public int CreateClonedGdPictureImage(int imageID)
        {
            Bitmap bitmap;
            if (!Images.TryGetValue(imageID, out bitmap)) return 0;
            return Store((Bitmap)bitmap.Clone());
        }

        public GdPictureStatus ReleaseGdPictureImage(int imageID)
        {
            Bitmap bitmap;
            _stat = Images.TryGetValue(imageID, out bitmap) ? GdPictureStatus.OK : GdPictureStatus.InvalidParameter;
            if (bitmap != null) bitmap.Dispose();
            Images.Remove(imageID);
            return _stat;
        }

        public GdPictureStatus Crop(int imageID, int left, int top, int width, int height)
        {
            return Run(imageID, bitmap =>
            {
                Rectangle area = new Rectangle(left, top, width, height);
                if (width <= 0 || height <= 0 || !new Rectangle(Point.Empty, bitmap.Size).Contains(area)) throw new ArgumentException();
                return bitmap.Clone(area, bitmap.PixelFormat);
            });
        }

        public GdPictureStatus Rotate(int imageID, RotateFlipType rotation)
        {
            return Run(imageID, bitmap =>
            {
                bitmap.RotateFlip(rotation);
                return bitmap;
            });
        }

        // Brightness and contrast from -100 to 100, on every colour channel.
        public GdPictureStatus SetBrightness(int imageID, int brightness)
        {
            return MapChannels(imageID, value => value + brightness * 255 / 100);
        }

        public GdPictureStatus SetContrast(int imageID, int contrast)
        {
            double factor = (100.0 + contrast) / 100.0;
            return MapChannels(imageID, value => (int)Math.Round((value - 128) * factor * factor + 128));
        }

        private GdPictureStatus MapChannels(int imageID, Func<int, int> map)
        {
            byte[] table = new byte[256];
            for (int value = 0; value < 256; value++)
            {
                table[value] = (byte)Math.Max(0, Math.Min(255, map(value)));
            }
            return Run(imageID, bitmap =>
            {
                byte[] pixels = ReadPixels(ref bitmap);
                for (int i = 0; i < pixels.Length; i++)
                {
                    if (i % 4 != 3) pixels[i] = table[pixels[i]];
                }
                return WritePixels(bitmap, pixels);
            });
        }

        public GdPictureStatus ConvertTo8BppGrayScaleAdv(int imageID)
        {
            return Run(imageID, bitmap =>
            {
                byte[] pixels = ReadPixels(ref bitmap);
                Bitmap grey = SameResolution(new Bitmap(bitmap.Width, bitmap.Height, PixelFormat.Format8bppIndexed), bitmap);
                ColorPalette palette = grey.Palette;
                for (int i = 0; i < 256; i++)
                {
                    palette.Entries[i] = Color.FromArgb(i, i, i);
                }
                grey.Palette = palette;
                BitmapData data = grey.LockBits(new Rectangle(Point.Empty, grey.Size), ImageLockMode.WriteOnly, PixelFormat.Format8bppIndexed);
                byte[] row = new byte[data.Stride];
                for (int y = 0; y < grey.Height; y++)
                {
                    for (int x = 0; x < grey.Width; x++)
                    {
                        row[x] = Luminance(pixels, (y * grey.Width + x) * 4);
                    }
                    Marshal.Copy(row, 0, data.Scan0 + y * data.Stride, data.Stride);
                }
                grey.UnlockBits(data);
                bitmap.Dispose();
                return grey;
            });
        }

        // Finds the angle at which the dark pixels' rows are sharpest (a projection profile) and rotates the page level.
        public GdPictureStatus AutoDeskew(int imageID)
        {
            return Run(imageID, bitmap =>
            {
                byte[] pixels = ReadPixels(ref bitmap);
                int width = bitmap.Width, height = bitmap.Height;
                int step = Math.Max(1, (int)Math.Sqrt(width * (double)height / 1000000));
                List<Point> dark = new List<Point>();
                for (int y = 0; y < height; y += step)
                {
                    for (int x = 0; x < width; x += step)
                    {
                        if (Luminance(pixels, (y * width + x) * 4) < 128) dark.Add(new Point(x, y));
                    }
                }
                double bestAngle = 0, bestScore = -1;
                for (int i = 0; i <= 120; i++) // 0, 0.25, -0.25, 0.5 ... up to 15 degrees each way
                {
                    double angle = (i % 2 == 0 ? -0.25 : 0.25) * ((i + 1) / 2);
                    double sin = Math.Sin(angle * Math.PI / 180), cos = Math.Cos(angle * Math.PI / 180);
                    int[] rows = new int[(2 * width + height) / step + 3];
                    foreach (Point p in dark)
                    {
                        rows[(int)Math.Round((p.Y * cos - p.X * sin) / step) + width / step + 1]++;
                    }
                    double score = 0;
                    foreach (int count in rows)
                    {
                        score += (double)count * count;
                    }
                    if (score > bestScore)
                    {
                        bestScore = score;
                        bestAngle = angle;
                    }
                }
                if (bestAngle == 0) return bitmap;
                Bitmap level = SameResolution(new Bitmap(width, height, PixelFormat.Format32bppArgb), bitmap);
                using (Graphics graphics = Graphics.FromImage(level))
                {
                    graphics.Clear(Color.White);
                    graphics.TranslateTransform(width / 2f, height / 2f);
                    graphics.RotateTransform((float)-bestAngle);
                    graphics.TranslateTransform(-width / 2f, -height / 2f);
                    graphics.DrawImage(bitmap, 0, 0, width, height);
                }
                bitmap.Dispose();
                return level;
            });
        }

        // The picture encoded as PNG, for PDF pages and for the viewer.
        internal static MemoryStream ToPNG(Bitmap bitmap)
        {
            MemoryStream png = new MemoryStream();
            bitmap.Save(png, ImageFormat.Png);
            png.Position = 0;
            return png;
        }

        // The copy gets the original's resolution, or 96 dpi where the original has none.
        private static Bitmap SameResolution(Bitmap copy, Bitmap original)
        {
            copy.SetResolution(original.HorizontalResolution > 0 ? original.HorizontalResolution : 96, original.VerticalResolution > 0 ? original.VerticalResolution : 96);
            return copy;
        }

        private static byte Luminance(byte[] bgra, int offset)
        {
            return (byte)((bgra[offset] * 114 + bgra[offset + 1] * 587 + bgra[offset + 2] * 299) / 1000);
        }

        // The pixels as 32 bpp BGRA bytes; an image of another format is first replaced by a 32 bpp copy.
        private static byte[] ReadPixels(ref Bitmap bitmap)
        {
            if (bitmap.PixelFormat != PixelFormat.Format32bppArgb)
            {
                Bitmap copy = SameResolution(new Bitmap(bitmap), bitmap);
                bitmap.Dispose();
                bitmap = copy;
            }
            BitmapData data = bitmap.LockBits(new Rectangle(Point.Empty, bitmap.Size), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            byte[] pixels = new byte[bitmap.Width * bitmap.Height * 4];
            for (int y = 0; y < bitmap.Height; y++)
            {
                Marshal.Copy(data.Scan0 + y * data.Stride, pixels, y * bitmap.Width * 4, bitmap.Width * 4);
            }
            bitmap.UnlockBits(data);
            return pixels;
        }

        private static Bitmap WritePixels(Bitmap bitmap, byte[] pixels)
        {
            BitmapData data = bitmap.LockBits(new Rectangle(Point.Empty, bitmap.Size), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            for (int y = 0; y < bitmap.Height; y++)
            {
                Marshal.Copy(pixels, y * bitmap.Width * 4, data.Scan0 + y * data.Stride, bitmap.Width * 4);
            }
            bitmap.UnlockBits(data);
            return bitmap;
        }

        private GdPictureStatus Save(int imageID, string path, ImageFormat format, EncoderParameters parameters = null)
        {
            return Run(imageID, bitmap =>
            {
                ImageCodecInfo codec = Array.Find(ImageCodecInfo.GetImageEncoders(), c => c.FormatID == format.Guid);
                bitmap.Save(path, codec, parameters);
                return bitmap;
            });
        }

        public GdPictureStatus SaveAsPNG(int imageID, string path)
        {
            return Save(imageID, path, ImageFormat.Png);
        }

        public GdPictureStatus SaveAsBMP(int imageID, string path)
        {
            return Save(imageID, path, ImageFormat.Bmp);
        }

        public GdPictureStatus SaveAsGIF(int imageID, string path)
        {
            return Save(imageID, path, ImageFormat.Gif);
        }

        public GdPictureStatus SaveAsJPEG(int imageID, string path, int quality)
        {
            EncoderParameters parameters = new EncoderParameters(1);
            parameters.Param[0] = new EncoderParameter(Encoder.Quality, (long)quality);
            return Save(imageID, path, ImageFormat.Jpeg, parameters);
        }

        // No served package encodes JPEG 2000.
        public GdPictureStatus SaveAsJP2(int imageID, string path)
        {
            _stat = GdPictureStatus.NotImplemented;
            return _stat;
        }

        // Only a multi-page TIFF has pages to move, and this program never opens one.
        public GdPictureStatus TiffMovePage(int imageID, int from, int to)
        {
            _stat = GdPictureStatus.NotImplemented;
            return _stat;
        }

        /// <summary>
        /// The pdfa flag is ignored, so the file is an ordinary PDF even when PDF/A is asked for,
        /// whereas GdPicture writes a PDF/A-conformant file in that case.
        /// </summary>
        public GdPictureStatus SaveAsPDF(int imageID, string path, bool pdfa, string title, string author, string subject, string keywords, string creator)
        {
            GdPicturePDF pdf = new GdPicturePDF();
            pdf.NewPDF();
            _stat = pdf.AddImageFromGdPictureImage(imageID, PdfAdvancedImageCompression.PdfAdvancedImageCompressionNone);
            if (_stat != GdPictureStatus.OK) return _stat;
            PdfDocumentInformation info = pdf.Document.Info;
            info.Title = title;
            info.Author = author;
            info.Subject = subject;
            info.Keywords = keywords;
            info.Creator = creator;
            _stat = pdf.SaveToFileInc(path);
            return _stat;
        }
    }

    public class GdPicturePDF : IDisposable
    {
        internal PdfDocument Document;
        internal int CurrentPage;
        private byte[] _locked;
        internal string Password = "";
        private GdPictureStatus _stat = GdPictureStatus.OK;

        // Encrypted and not yet opened: the viewer asks for the password.
        internal bool IsLocked { get { return _locked != null; } }

        public GdPictureStatus GetStat()
        {
            return _stat;
        }

        private GdPictureStatus Run(Action action)
        {
            _stat = GdPictureImaging.Try(action);
            return _stat;
        }

        public GdPictureStatus NewPDF()
        {
            return Run(() => Document = new PdfDocument());
        }

        public GdPictureStatus LoadFromFile(string path, bool loadInMemory)
        {
            return Run(() =>
            {
                byte[] content = File.ReadAllBytes(path);
                bool encrypted = false;
                Document = PdfReader.Open(new MemoryStream(content), PdfDocumentOpenMode.Modify, args =>
                {
                    encrypted = true;
                    args.Abort = true;
                });
                _locked = encrypted ? content : null;
                CurrentPage = 1;
            });
        }

        internal GdPictureStatus Unlock(string password)
        {
            try
            {
                Document = PdfReader.Open(new MemoryStream(_locked), password, PdfDocumentOpenMode.Modify);
                Password = password;
                _locked = null;
                _stat = GdPictureStatus.OK;
            }
            catch (Exception)
            {
                _stat = GdPictureStatus.InvalidPassword;
            }
            return _stat;
        }

        public GdPictureStatus AddImageFromGdPictureImage(int imageID, PdfAdvancedImageCompression compression)
        {
            return Run(() =>
            {
                Bitmap bitmap = GdPictureImaging.Images[imageID];
                MemoryStream png = GdPictureImaging.ToPNG(bitmap);
                PdfPage page = Document.AddPage();
                page.Width = XUnit.FromPoint(bitmap.Width * 72.0 / bitmap.HorizontalResolution);
                page.Height = XUnit.FromPoint(bitmap.Height * 72.0 / bitmap.VerticalResolution);
                using (XGraphics graphics = XGraphics.FromPdfPage(page))
                using (XImage image = XImage.FromStream(png))
                {
                    graphics.DrawImage(image, 0, 0, page.Width.Point, page.Height.Point);
                }
            });
        }

        public GdPictureStatus SaveToFileInc(string path)
        {
            return Run(() => File.WriteAllBytes(path, ToBytes()));
        }

        // PDFsharp writes a document only once: the document is read back from what was written, to go on editing it.
        internal byte[] ToBytes()
        {
            MemoryStream content = new MemoryStream();
            Document.Save(content, false);
            Document = PdfReader.Open(new MemoryStream(content.ToArray()), Password, PdfDocumentOpenMode.Modify);
            return content.ToArray();
        }

        public GdPictureStatus DeletePage(int page)
        {
            return Run(() => Document.Pages.RemoveAt(page - 1));
        }

        public GdPictureStatus MovePage(int from, int to)
        {
            return Run(() => Document.Pages.MovePage(from - 1, to - 1));
        }

        public int GetCurrentPage()
        {
            return CurrentPage;
        }

        public int GetPageCount()
        {
            return Document == null ? 0 : Document.PageCount;
        }

        public string GetTitle() { return Document.Info.Title; }
        public string GetAuthor() { return Document.Info.Author; }
        public string GetSubject() { return Document.Info.Subject; }
        public string GetKeywords() { return Document.Info.Keywords; }
        public string GetCreator() { return Document.Info.Creator; }
        public string GetProducer() { return Document.Info.Producer; }

        public GdPictureStatus CloseDocument()
        {
            return Run(() =>
            {
                if (Document != null) Document.Close();
                Document = null;
                _locked = null;
                CurrentPage = 0;
            });
        }

        public void Dispose()
        {
            if (Document != null) Document.Dispose();
            Document = null;
        }
    }
}
