// Stand-in for the Syncfusion.Windows.Shared skin engine, which no package registry serves: a plain attached property
// that records the visual style named for an element, with no skins to draw.
using System.Windows;

namespace Syncfusion.Windows.Shared
{
    public static class SkinStorage
    {
        public static readonly DependencyProperty VisualStyleProperty =
            DependencyProperty.RegisterAttached("VisualStyle", typeof(string), typeof(SkinStorage));

        public static void SetVisualStyle(DependencyObject element, string style)
        {
            element.SetValue(VisualStyleProperty, style);
        }
    }
}
