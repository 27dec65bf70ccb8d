/*
 * Downloads the station list in the background while the window shows progress. On success it
 * copies the list into the folder from reg.GetMyAppData() as radio.xml, and any failure is
 * reported in a message box. Both paths then delete the temporary file and close the window.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Windows;

namespace Radio2MP3Project
{
    /// <summary>
    /// Interaction logic for DownloadProcess.xaml
    /// </summary>
    public partial class DownloadProcess : Window
    {
        RegistryTools reg = new RegistryTools();
        WebClient _client = new WebClient();
        string _tempFile = Path.GetTempFileName();

        public DownloadProcess()
        {
            InitializeComponent();
            // A ListUrl registry value overrides the built-in local address.
            string url = (reg.Read("ListUrl") != null) ? reg.Read("ListUrl").ToString() : "http://localhost:8080/radio.xml";
            _client.DownloadProgressChanged += (sender, e) => progressBar.Value = e.ProgressPercentage;
            _client.DownloadFileCompleted += client_DownloadFileCompleted;
            _client.DownloadFileAsync(new Uri(url), _tempFile);
        }

        private void client_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                try
                {
                    // The folder string is joined by plain concatenation, so it must end with a
                    // separator; true overwrites an earlier list.
                    File.Copy(_tempFile, reg.GetMyAppData() + "radio.xml", true);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("The station list could not be saved: " + ex.Message, "RadioKlone Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            else
            {
                MessageBox.Show("The station list could not be downloaded: " + e.Error.Message, "RadioKlone Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            File.Delete(_tempFile);
            this.Close();
        }
    }
}
