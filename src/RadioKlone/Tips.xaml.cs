/*
 * Window whose title, list of tips and close-button text all come from a language XML file.
 */
using System.Windows;
using System.Xml;

namespace Radio2MP3Project
{
    /// <summary>
    /// Interaction logic for Tips.xaml
    /// </summary>
    public partial class Tips : Window
    {
        /// <summary>
        /// The language argument is the path of the XML file to load.
        /// </summary>
        public Tips(string language)
        {
            InitializeComponent();
            LoadLanguage(language);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void LoadLanguage(string language)
        {
            //load language
            XmlDocument xDoc = new XmlDocument();
            // With no resolver, Load does not fetch external DTDs or entities.
            xDoc.XmlResolver = null;
            xDoc.Load(language);
            XmlNodeList xNode = xDoc.GetElementsByTagName("wndTips");
            // Only the first wndTips element is used; if there is none, indexing [0] gets null and
            // reading InnerText throws.
            this.Title = xNode[0].InnerText;
            xNode = xDoc.GetElementsByTagName("tip");
            // Tips appear in the list in document order, one item for each tip element.
            foreach (XmlNode tip in xNode)
            {
                this.listTips.Items.Add(tip.InnerText);
            }
            xNode = xDoc.GetElementsByTagName("btnClose");
            this.btnClose.Content = xNode[0].InnerText;
        }
    }
}
