// Stand-in for the WebEye.Controls.Wpf web camera control, which no package registry serves. A plain stand-in for the
// device: each camera is an image file in the folder that the environment variable DORNELIO_CAMERA names.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;

namespace WebEye.Controls.Wpf
{
    public class WebCameraId
    {
        internal readonly string Path;

        internal WebCameraId(string path)
        {
            Path = path;
        }

        public string Name { get { return System.IO.Path.GetFileNameWithoutExtension(Path); } }

        public override string ToString()
        {
            return Name;
        }
    }

    public class WebCameraControl : System.Windows.Controls.Image
    {
        private static readonly string[] PictureExtensions = { ".bmp", ".gif", ".jpeg", ".jpg", ".png", ".tif", ".tiff" };
        private WebCameraId _camera;

        public bool IsCapturing { get { return _camera != null; } }

        public IEnumerable<WebCameraId> GetVideoCaptureDevices()
        {
            string folder = Environment.GetEnvironmentVariable("DORNELIO_CAMERA");
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder)) return new List<WebCameraId>();
            return Directory.GetFiles(folder).Where(file => PictureExtensions.Contains(System.IO.Path.GetExtension(file).ToLowerInvariant()))
                .OrderBy(file => file).Select(file => new WebCameraId(file)).ToList();
        }

        public void StartCapture(WebCameraId camera)
        {
            // Shows one still frame read once from the file, so the picture never changes while
            // capturing, unlike the real control, which streams live video from the device.
            Source = BitmapFrame.Create(new Uri(camera.Path), BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            _camera = camera;
        }

        public void StopCapture()
        {
            _camera = null;
            Source = null;
        }

        public Bitmap GetCurrentImage()
        {
            if (_camera == null) throw new InvalidOperationException("No camera is capturing.");
            using (Bitmap picture = new Bitmap(_camera.Path))
            {
                return new Bitmap(picture);
            }
        }
    }
}
