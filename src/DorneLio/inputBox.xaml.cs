using System.Windows;

namespace DorneLio
{
    /// <summary>
    /// Interaction logic for inputBox.xaml: asks for the password of a protected PDF.
    /// </summary>
    public partial class inputBox : Window
    {
        public inputBox()
        {
            InitializeComponent();
            txtPassword.Focus();
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            ((MainWindow)Application.Current.MainWindow).m_Password = txtPassword.Password;
            DialogResult = true;
        }
    }
}
