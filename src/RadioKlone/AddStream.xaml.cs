/*
 * Dialog that collects a stream's category, name and URL, either blank or prefilled from an
 * existing StreamList, and hands the result back through public fields. Each constructor chains to
 * the one before it. So the labels are always loaded from the language file first, then the
 * category combo box is filled, and then any existing values are copied in. The caller reads
 * needToAdd and _streamList after the window closes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Xml;

namespace Radio2MP3Project
{
	/// <summary>
	/// Interaction logic for AddStream.xaml
	/// </summary>
    public partial class AddStream : Window
    {
        #region Variables
        /// <summary>
        /// Set only by btnOK_Click after both text fields pass the length check; it stays null when
        /// the dialog is closed any other way.
        /// </summary>
        public StreamList _streamList;
        public bool needToAdd = false;
        public string[] _category;
        #endregion

        #region Methods
        public AddStream(string language)
        {
            InitializeComponent();
            LoadLanguage(language);
        }

        public AddStream(string[] category, string language)
            : this(language)
        {
            _category = category;
            for (int i = 0; i < category.Length; i++)
                this.cbCategory.Items.Add(category[i]);
            // Defaults to the first category; the edit constructor may override this afterwards.
            this.cbCategory.SelectedIndex = 0;
        }

        public AddStream(string[] category, StreamList list, string language)
            :this(category, language)
        {
            this.textBoxName.Text = list.Name;
            this.textBoxURL.Text = list.Url;
            // Every entry is scanned without breaking, so with duplicate category names the last
            // match is selected; if none matches, index 0 set by the chained constructor remains.
            for (int i = 0; i < _category.Length; i++)
            {
                if (_category[i] == list.Category)
                {
                    this.cbCategory.SelectedIndex = i;
                }
            }
        }
        #endregion

        #region Event
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (this.textBoxName.Text.Length < 1 || this.textBoxURL.Text.Length < 1)
            {
                MessageBox.Show("Please fill all fields", "RadioKlone Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            this.needToAdd = true;
            // Combo box items were added in the same order as _category, so the selected index
            // maps straight back to the category string.
            this._streamList = new StreamList(_category[this.cbCategory.SelectedIndex], this.textBoxName.Text, this.textBoxURL.Text);
            this.Close();
        }
        #endregion

        private void LoadLanguage(string language)
        {
            //load language
            XmlDocument xDoc = new XmlDocument();
            // With no resolver, external entities or DTDs referenced by the language file are not
            // fetched.
            xDoc.XmlResolver = null;
            xDoc.Load(language);
            XmlNodeList xNode = xDoc.GetElementsByTagName("lbCategory");
            // Each lookup takes the first element with that tag; a missing tag leaves xNode[0]
            // null, so this throws and construction fails.
            this.lbCategory.Content = xNode[0].InnerText;
            xNode = xDoc.GetElementsByTagName("lbName");
            this.lbName.Content = xNode[0].InnerText;
            xNode = xDoc.GetElementsByTagName("lbURL");
            this.lbURL.Content = xNode[0].InnerText;
            xNode = xDoc.GetElementsByTagName("wndAdd");
            this.Title = xNode[0].InnerText;
            xNode = xDoc.GetElementsByTagName("btnOK");
            this.btnOK.Content = xNode[0].InnerText;
            xNode = xDoc.GetElementsByTagName("btnClose");
            this.btnClose.Content = xNode[0].InnerText;
        }
    }
}
