/*
 * Shows the metadata of the PDF that the main window's viewer is displaying, as a two-column grid
 * of labels. The constructor reads each field from that document, and AddProperty appends one row
 * per field, with the name in the first column and the value in the second.
 */
using GdPicture14;
using System.Windows;
using System.Windows.Controls;

namespace DorneLio
{
    /// <summary>
    /// Interaction logic for wndProperties.xaml: the properties of the PDF on display.
    /// </summary>
    public partial class wndProperties : Window
    {
        public wndProperties()
        {
            InitializeComponent();
            GdPicturePDF pdf = ((MainWindow)Application.Current.MainWindow).GdViewerPDF.DisplayedPDF;
            AddProperty("Title", pdf.GetTitle());
            AddProperty("Author", pdf.GetAuthor());
            AddProperty("Subject", pdf.GetSubject());
            AddProperty("Keywords", pdf.GetKeywords());
            AddProperty("Creator", pdf.GetCreator());
            AddProperty("Producer", pdf.GetProducer());
            AddProperty("Pages", pdf.GetPageCount().ToString());
        }

        private void AddProperty(string name, string value)
        {
            gridProperties.RowDefinitions.Add(new RowDefinition());
            Label nameLabel = new Label { Content = name + ":" };
            Label valueLabel = new Label { Content = value };
            // The row just added is the last one, so Count - 1 is its index: after the third call
            // there are three rows and both labels go in row 2. The name label keeps the default
            // column 0.
            Grid.SetRow(nameLabel, gridProperties.RowDefinitions.Count - 1);
            Grid.SetRow(valueLabel, gridProperties.RowDefinitions.Count - 1);
            Grid.SetColumn(valueLabel, 1);
            gridProperties.Children.Add(nameLabel);
            gridProperties.Children.Add(valueLabel);
        }
    }
}
