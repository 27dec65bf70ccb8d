/*
 * Plain dialog window: it hands any hyperlink it contains to the operating system to open, and its
 * close button closes it.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Navigation;

namespace Radio2MP3Project
{
    /// <summary>
    /// Interaction logic for ContactUS.xaml
    /// </summary>
    public partial class ContactUS : Window
    {
        public ContactUS()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The hyperlink raises this event without navigating itself, so the absolute URI is passed
        /// to Process.Start to open.
        /// </summary>
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(e.Uri.AbsoluteUri);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
