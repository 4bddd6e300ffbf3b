using System.Windows;

namespace DorneLio
{
    /// <summary>
    /// Interaction logic for adjustImage.xaml: the sliders change the main window's image as they move.
    /// </summary>
    public partial class adjustImage : Window
    {
        public adjustImage()
        {
            InitializeComponent();
        }

        private void SldBrightness_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ((MainWindow)Application.Current.MainWindow).AdjustBrightness((int)e.NewValue);
        }

        private void SldContrast_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ((MainWindow)Application.Current.MainWindow).AdjustContrast((int)e.NewValue);
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
