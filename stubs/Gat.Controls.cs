// Stand-in for the Gat.Controls about box, which no package registry serves: a plain view of the values that the
// program sets on its "ViewModel" resource, shown in that view model's Window.
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Gat.Controls
{
    public class AboutControlViewModel
    {
        public string Title { get; set; }
        public ImageSource ApplicationLogo { get; set; }
        public Uri Hyperlink { get; set; }
        public string HyperlinkText { get; set; }
        public string AdditionalNotes { get; set; }
        public Window Window { get; } = new Window { SizeToContent = SizeToContent.WidthAndHeight, ResizeMode = ResizeMode.NoResize };
    }

    public class AboutControlView : UserControl
    {
        public AboutControlView()
        {
            AboutControlViewModel model = new AboutControlViewModel();
            Resources["ViewModel"] = model;
            Loaded += (sender, e) => Show(model);
        }

        private void Show(AboutControlViewModel model)
        {
            model.Window.Title = model.Title;
            Hyperlink link = new Hyperlink(new Run(model.HyperlinkText)) { NavigateUri = model.Hyperlink };
            link.RequestNavigate += (sender, e) => Process.Start(e.Uri.AbsoluteUri);
            StackPanel panel = new StackPanel { Margin = new Thickness(16), MaxWidth = 480 };
            panel.Children.Add(new Image { Source = model.ApplicationLogo, Width = 64, Height = 64 });
            panel.Children.Add(new TextBlock { Text = model.Title, FontSize = 18, Margin = new Thickness(0, 8, 0, 8) });
            panel.Children.Add(new TextBlock(link));
            panel.Children.Add(new TextBlock { Text = model.AdditionalNotes, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 8, 0, 0) });
            Content = panel;
        }
    }
}
