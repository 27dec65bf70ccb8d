/*
 * Runs the main window of a desktop internet-radio player and recorder. Station entries are read
 * from radio.xml and userRadio.xml in the application-data folder into parallel lists. Those lists
 * are filtered by category into two combo boxes and a list view. An external player process either
 * plays the selected stream or dumps it to a file, and its output lines are parsed into two status
 * lines on the UI thread. Settings are read from RegistryTools at startup and written back on
 * change and on close, and a language XML file supplies the control captions. Adding, editing,
 * favoriting and deleting a station rewrite the XML files and all in-memory lists together, keyed
 * by each station's Index value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml.XPath;
using System.Diagnostics;
using System.Threading;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Input;

namespace Radio2MP3Project
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Runner for the recording process. It is swapped for a fresh instance when the player
        /// reports end of file, and its handlers are attached on each start and detached on
        /// completion.
        /// </summary>
        RecorderRunner _recorderRunner = new RecorderRunner();
        /// <summary>
        /// Runner for the playback process, handled the same way as the recorder: replaced on end
        /// of file, and subscribed and unsubscribed per run.
        /// </summary>
        PlayerRunner _playRunner = new PlayerRunner();
        RegistryTools reg = new RegistryTools();
        /// <summary>
        /// Category names in display order. An index into comboCategory is an index into this
        /// array, because LoadComboItems fills comboCategory from it one to one. The last entry is
        /// the favorites category that btnToFavorite_Click moves stations into.
        /// </summary>
        string[] _categorylist = new string[] { "Adult Contemporary", "Bluegrass", "Blues", "Bollywood Music", "Celtic", "Childrens Radio", "Christian Music", "Christmas Music", "Classical Music", "College Station", "Country Music", "Easy Listening", "Electronic", "Folk", "Heavy Metal", "Hip Hop", "Jazz", "New Age Music", "Oldies" , "Pop Music","R & B","Reggae", "Retro Music", "Rock Music", "Soul Music", "Soundtracks", "Sports News", "Talk Radio", "Top 40", "Variety Radio", "World Music", "Favorite" };
        /// <summary>
        /// Relative path of the bundled player executable, used for both playing and recording.
        /// </summary>
        static string default_path = "util\\MPlayer.exe";
        /// <summary>
        /// Recording arguments: the {url} and {out} placeholders are handed to RecordInfo together
        /// with the stream URL and output path, and the options ask the player to dump the raw
        /// stream to the output file instead of playing it.
        /// </summary>
        static string default_args = "{url} -cache 2048 -dumpstream -dumpfile {out}";
        static string default_args_play = "{url}";
        /// <summary>
        /// The six lists mydataName, mydataUrl, mydataCategory, mydataIndex, mydataFile and mydata
        /// are parallel: position i in each describes the same station. Every add, edit or delete
        /// must change all of them at the same position, or the lookups by index go out of step.
        /// </summary>
        List<string> mydataName = new List<string>();
        List<string> mydataUrl = new List<string>();
        List<string> mydataCategory = new List<string>();
        /// <summary>
        /// URLs of only the stations currently listed in comboStreamList, in the same order, so
        /// comboStreamList.SelectedIndex indexes straight into this list in GetRecordInfo and
        /// GetPlayInfo.
        /// </summary>
        List<string> mydataTempUrl = new List<string>();
        List<string> mydataIndex = new List<string>();
        List<string> mydataFile = new List<string>();
        /// <summary>
        /// Status text handed from the output handler to AddLogoInfo. It is a field rather than a
        /// parameter so that the parameterless delegate can carry it across the dispatcher.
        /// </summary>
        string outputLogo = string.Empty;
        string outputLogoRecord = string.Empty;
        /// <summary>
        /// Fires once per second while recording, counting elapsed seconds and stopping a
        /// fixed-length recording when the limit is reached.
        /// </summary>
        System.Windows.Threading.DispatcherTimer timercountdown = new System.Windows.Threading.DispatcherTimer();
        List<StreamList> mydata = new List<StreamList>();
        /// <summary>
        /// Seconds recorded so far in the current recording; reset to zero when recording
        /// completes.
        /// </summary>
        int _recordingtime;
        /// <summary>
        /// Notification-area icon. It restores the hidden window on double-click and opens a
        /// context menu on right-click, and it is disposed in Window_Closed.
        /// </summary>
        System.Windows.Forms.NotifyIcon ni = new System.Windows.Forms.NotifyIcon();
        /// <summary>
        /// Lowest station Index found in userRadio.xml, never above zero. Each station added by the
        /// user takes the next lower value, so user-created entries get negative indexes that do
        /// not collide with the non-negative indexes of list stations.
        /// </summary>
        private int _index;
        /// <summary>
        /// Localized button captions filled by LoadLanguage: slot 0 is the play caption, slot 1 the
        /// stop caption and slot 2 the record caption.
        /// </summary>
        string[] _btnStatus = new string[3];

        public MainWindow()
        {
            InitializeComponent();
            // The language combo must be filled before LoadSettings, which selects the saved
            // language by matching these items; that selection fires cbLanguage_SelectionChanged,
            // which loads captions and _btnStatus.
            LoadLanguageComboBox();
            LoadSettings();
            Title = "RadioKlone";
            // A missing "Tips" value counts as 1, so the tips dialog is shown until the user turns
            // it off.
            int showTips = (reg.Read("Tips") == null) ? 1 : Convert.ToInt16(reg.Read("Tips").ToString());
            if (showTips==1)
            {
                // The tips dialog reads its text from the language file of the language just
                // selected in cbLanguage.
                Tips tip = new Tips(reg.GetMyAppData() + "lang/" + cbLanguage.SelectedValue.ToString().ToLower() + ".xml");
                tip.ShowDialog();
            }
            // Station data must be loaded before LoadComboItems, because selecting a category
            // there fills comboStreamList from the station lists.
            LoadIndex();
            LoadStreamList();
            LoadComboItems();
            timercountdown.Tick += new EventHandler(timercountdown_Tick);
            timercountdown.Interval = new TimeSpan(0, 0, 1);
            // The icon is read from the application's embedded resources and converted to a
            // System.Drawing icon, as the Windows Forms notify icon requires.
            var iconStream = Application.GetResourceStream(new Uri("pack://application:,,,/RadioKlone;component/Images/main.ico")).Stream;
            ni.Icon = new System.Drawing.Icon(iconStream);
            ni.Visible = true;
            ni.DoubleClick +=
                delegate(object sender, EventArgs args)
                {
                    this.Show();
                    this.WindowState = WindowState.Normal;
                };
            ni.MouseDown += new System.Windows.Forms.MouseEventHandler(ni_MouseDown);
            if (checkForUpdate.IsChecked == true)
            {
                // When no update date is stored, the date is set to today minus (interval + 1)
                // days. After the interval is added back below, it falls one day before today, so
                // the first run always triggers an update.
                DateTime LastUpd= (reg.Read("LastUpdate") != null) ? Convert.ToDateTime(reg.Read("LastUpdate").ToString()) : System.DateTime.Now.AddDays(-Convert.ToDouble(textDayUpdate.Text) - 1);
                // Due date = last update + interval days. For example, with a last update on day D
                // and an interval of 3, an update is triggered once GlobalClass.today is later
                // than D + 3.
                LastUpd = LastUpd.AddDays(Convert.ToDouble(textDayUpdate.Text));
                if (LastUpd.CompareTo(GlobalClass.today)<0)
                {
                    NeedUpdate();
                }
            }
            textBlockRecord.Text = "Record Status=> Stopped";
            textBlockPlay.Text = "Play Status=> Stopped";
        }
        private void LoadLanguageComboBox()
        {
            try
            {
                // Each XML file in the application-data "lang" folder is one selectable language.
                // A missing folder or any read error is swallowed, which leaves the combo empty.
                string[] files = Directory.GetFiles(reg.GetMyAppData() + "lang", "*.xml");
                foreach (var file in files)
                {
                    // Only the bare file name is kept. For example, a path ending in
                    // lang\english.xml becomes "english", which LoadLanguage later lowercases and
                    // turns back into a path.
                    cbLanguage.Items.Add(file.Replace(reg.GetMyAppData() + "lang\\", "").Replace(".xml", ""));
                }
            }
            catch (Exception ex)
            {
            }
        }
        void ni_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                // The context menu is defined as a window resource and opened by hand, because the
                // Windows Forms notify icon has no WPF menu of its own.
                ContextMenu cm = (ContextMenu)this.FindResource("NotifierContextMenu");
                cm.IsOpen = true;
            }
        }
        private void Menu_Open(object sender, RoutedEventArgs e)
        {
            Show();
            this.WindowState = WindowState.Normal;
        }
        private void Menu_Close(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// Handles each output line of the recording process. It may run off the UI thread, so it
        /// only sets outputLogoRecord and lets AddLogoRecorder marshal the update.
        /// </summary>
        void _recorderRunner_OutputReceived(string obj)
        {
                if (obj != null && obj.Length > 0)
                {
                    Console.WriteLine("REcord: " + obj);
                    if (obj.Contains("Exiting... (End of file)"))
                    {
                        outputLogoRecord = obj;
                        AddLogoRecorder();
                        // After the process reports end of file, the runner is replaced with a new
                        // instance so that the next recording starts from a clean object.
                        _recorderRunner = null;
                        _recorderRunner = new RecorderRunner();
                    }
                    if (obj.Contains("Connecting to server"))
                    {
                        outputLogoRecord = "Connecting to server...";
                        AddLogoRecorder();
                    }
                    if (obj.Contains("Starting playback"))
                    {
                        outputLogoRecord = obj;
                        AddLogoRecorder();
                    }
                    if (obj.Contains("ICY Info: StreamTitle="))
                    {
                        //ICY Info: StreamTitle='UTOPIA - All By Myself';StreamUrl=''
                        string find = "ICY Info: StreamTitle='";
                        // Worked example: for the line "ICY Info:
                        // StreamTitle='Song';StreamUrl=''", the marker is 23 characters long, so
                        // startIndex is 23. The text "';" begins at 27, so the substring length is
                        // 27 - 23 = 4, giving "Song".
                        int startIndex = obj.IndexOf(find) + find.Length;
                        outputLogoRecord = "Recording now: " + obj.Substring(startIndex, obj.IndexOf("\';") - startIndex);
                        AddLogoRecorder();
                    }
                }
        }
        /// <summary>
        /// Playback counterpart of the recorder output handler: it writes outputLogo and calls
        /// AddLogoInfo for the same set of player messages.
        /// </summary>
        void _playRunner_OutputReceived(string obj)
        {
            if (obj != null && obj.Length > 0)
                {
                    Console.WriteLine("Play: " + obj);
                    if (obj.Contains("Exiting... (End of file)"))
                    {
                        outputLogo = obj;
                        AddLogoInfo();
                        _playRunner = null;
                        _playRunner = new PlayerRunner();
                    }
                    if (obj.Contains("Connecting to server"))
                    {
                        outputLogo = "Connecting to server...";
                        AddLogoInfo();
                    }
                    if (obj.Contains("Starting playback..."))
                    {
                        outputLogo = obj;
                        AddLogoInfo();
                    }
                    if (obj.Contains("ICY Info: StreamTitle="))
                    {
                        //ICY Info: StreamTitle='UTOPIA - All By Myself';StreamUrl=''
                        string find = "ICY Info: StreamTitle='";
                        int startIndex = obj.IndexOf(find) + find.Length;
                        // The title is extracted the same way as in the recorder handler, between
                        // the marker and the first "';".
                        outputLogo = "Playing now: " + obj.Substring(startIndex, obj.IndexOf("\';") - startIndex);
                        AddLogoInfo();
                    }
                }
        }
        /// <summary>
        /// Runs when the recording process ends. It detaches both handlers so that the += in
        /// btnRec_Click does not stack duplicate subscriptions on later runs, then resets the
        /// button, timer, counter and locked controls.
        /// </summary>
        void _recorderRunner_ProcessCompleted(List<string> obj)
        {
            _recorderRunner.ProcessCompleted -= _recorderRunner_ProcessCompleted;
            _recorderRunner.OutputReceived -= _recorderRunner_OutputReceived;
            imgRec.Source = new PngBitmapDecoder(new Uri("pack://application:,,,/RadioKlone;component/Images/record.png"), BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default).Frames[0];
            // _btnStatus[2] holds the localized record caption set by LoadLanguage.
            tbRec.Text = _btnStatus[2];
            timercountdown.Stop();
            _recordingtime = 0;
            textBoxRecordTime.Text = _recordingtime.ToString();
            EnableControls(true);
            textBlockRecord.Text = "Record Status=> Stopped";
        }
        /// <summary>
        /// Runs when playback ends. It detaches its handlers for the same reason as the recorder
        /// handler and restores the play icon and caption.
        /// </summary>
        void _playRunner_ProcessCompleted()
        {
            _playRunner.OutputReceived -= _playRunner_OutputReceived;
            _playRunner.ProcessCompleted -= _playRunner_ProcessCompleted;
                imgPlay.Source = new PngBitmapDecoder(new Uri("pack://application:,,,/RadioKlone;component/Images/play.png"), BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default).Frames[0];
                tbPlay.Text = _btnStatus[0];
                textBlockPlay.Text = "Play Status=> Stopped";
        }
        /// <summary>
        /// If called from a non-UI thread, it re-invokes itself synchronously through the text
        /// block's dispatcher; on the UI thread it writes outputLogoRecord into the status line.
        /// </summary>
        private void AddLogoRecorder()
        {
            if (!textBlockRecord.Dispatcher.Thread.Equals(Thread.CurrentThread))
            {
                myDelegate md = new myDelegate(AddLogoRecorder);
                this.textBlockRecord.Dispatcher.Invoke(md);
            }
            else
            {
                textBlockRecord.Text = "Record Status=> " + outputLogoRecord;
            }
        }
        /// <summary>
        /// Same dispatcher pattern as AddLogoRecorder, for the playback status line.
        /// </summary>
        private void AddLogoInfo()
        {
            if (!textBlockPlay.Dispatcher.Thread.Equals(Thread.CurrentThread))
            {
                myDelegate md = new myDelegate(AddLogoInfo);
                this.textBlockPlay.Dispatcher.Invoke(md);
            }
            else
            {
                textBlockPlay.Text = "Play Status=> " + outputLogo;
            }
        }
        /// <summary>
        /// Parameterless delegate used to re-enter AddLogoRecorder or AddLogoInfo on the dispatcher
        /// thread.
        /// </summary>
        delegate void myDelegate();
        private void NeedUpdate()
        {
            // Launches the separate updater executable with fixed arguments and stores today's
            // date as the last update, which restarts the interval checked in the constructor.
            Process.Start("UpdateApp.exe", "\"RadioKlone\" \"286\" \"1.1.0\" false");
            reg.Write("LastUpdate", GlobalClass.today);
        }
        /// <summary>
        /// Rebuilds comboStreamList and mydataTempUrl from the stations whose category matches the
        /// one selected in comboCategory. Both lists are built in the same loop so that their
        /// positions stay aligned.
        /// </summary>
        void RefreshListStream()
        {
            comboStreamList.Items.Clear();
            mydataTempUrl.Clear();
            for (int i = 0; i < mydataName.Count; i++)
            {
                if (mydataCategory.ElementAt(i) == _categorylist[comboCategory.SelectedIndex])
                {
                    comboStreamList.Items.Add(mydataName.ElementAt(i));
                    mydataTempUrl.Add(mydataUrl.ElementAt(i));
                }
            }
            comboStreamList.SelectedIndex = 0;
        }
        /// <summary>
        /// Locks or unlocks the output and stream controls, so that recording settings cannot
        /// change while a recording runs.
        /// </summary>
        void EnableControls(Boolean val)
        {
            textBoxDir.IsEnabled = val;
            btnBrowseDir.IsEnabled = val;
            textBoxName.IsEnabled = val;
            checkBoxAllStream.IsEnabled = val;
            btnCheckUpdate.IsEnabled = val;
            // When "record all" is checked, the time box and close-when-done box stay disabled by
            // checkBoxAllStream_Checked, so they are only re-enabled in fixed-length mode.
            if (checkBoxAllStream.IsChecked == false)
            {
                checkBoxClose.IsEnabled = val;
                textBoxTime.IsEnabled = val;
            }
            comboStreamList.IsEnabled = val;
            btnAddStream.IsEnabled = val;
            btnDeleteStream.IsEnabled = val;
        }
        /// <summary>
        /// Starts the seconds counter and the recording process. The two branches differ only in
        /// the KeepProcessAlive flag passed to the runner.
        /// </summary>
        private void StartRecording()
        {
            timercountdown.Start();
            if (checkBoxAllStream.IsChecked == true)
            {
                _recorderRunner.KeepProcessAlive = false;
                _recorderRunner.RunProcess(GetRecordInfo());
            }
            else
            {
                _recorderRunner.KeepProcessAlive = true;
                _recorderRunner.RunProcess(GetRecordInfo());
            }
        }
        RecordInfo GetRecordInfo()
        {
            string binary = default_path;
            string args = default_args;
            // The output path is the chosen directory plus the file name, falling back to "media"
            // when the name box is empty.
            string output = System.IO.Path.Combine(textBoxDir.Text, ((textBoxName.Text.Length>0) ? textBoxName.Text:"media"));
            // The URL comes from mydataTempUrl at the combo's selected index, so a station must be
            // selected; btnRec_Click checks that before calling.
            return new RecordInfo(binary, args,mydataTempUrl.ElementAt(comboStreamList.SelectedIndex),output);
        }
        PlayInfo GetPlayInfo()
        {
            string binary = default_path;
            string args = default_args_play;
            return new PlayInfo(binary, args, mydataTempUrl.ElementAt(comboStreamList.SelectedIndex));
        }
        private void LoadSettings()
        {
            string val = string.Empty;
            // The output folder defaults to the documents path from RegistryTools and is created
            // if missing. A failure is only written to the console.
            val = (reg.Read("Path") != null) ? reg.Read("Path").ToString() : reg.GetMyDocs();
            textBoxDir.Text = val;
            try
            {
                if (!Directory.Exists(val))
                {
                    Directory.CreateDirectory(val);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("The process failed: {0}", e.ToString());
            }
            val = (reg.Read("FileName") != null) ? reg.Read("FileName").ToString() : "media";
            textBoxName.Text = val;
            val= (reg.Read("Time") != null) ? reg.Read("Time").ToString() : "60";
            textBoxTime.Text = val;
            val = (reg.Read("DayUpdate") != null) ? reg.Read("DayUpdate").ToString() : "1";
            textDayUpdate.Text = val;
            // "Record all" and "check for update" default to true when no value is stored.
            // Assigning IsChecked can raise the matching Checked/Unchecked handler, which writes
            // the value back to the store.
            checkBoxAllStream.IsChecked = (reg.Read("RecordAll") != null) ? Convert.ToBoolean(reg.Read("RecordAll").ToString()) : true ;
            checkForUpdate.IsChecked = (reg.Read("CheckUpdate") != null) ? Convert.ToBoolean(reg.Read("CheckUpdate").ToString()) : true;
            // The tips checkbox is only ever set to checked here; a stored 0 leaves it as declared
            // in the window markup.
            int Tips = (reg.Read("Tips") == null) ? 1 : Convert.ToInt16(reg.Read("Tips").ToString());
            if (Tips == 1)
            {
                checkTips.IsChecked = true;
            }
            // The saved language defaults to "english" and is matched exactly against the file
            // names in cbLanguage. If nothing matches, no language is selected.
            string language = (reg.Read("Language") != null) ? reg.Read("Language").ToString() : "english";
            for (int i = 0; i < cbLanguage.Items.Count; i++)
            {
                if (cbLanguage.Items.GetItemAt(i).ToString() == language)
                {
                    cbLanguage.SelectedIndex = i;
                }
            }
        }
        /// <summary>
        /// Persists the text settings and selections when the window closes. The checkbox settings
        /// are written by their own handlers as they change.
        /// </summary>
        private void SaveSettings()
        {
            reg.Write("Path", textBoxDir.Text);
            reg.Write("FileName", textBoxName.Text);
            reg.Write("Time", textBoxTime.Text);
            reg.Write("DayUpdate", textDayUpdate.Text);
            // "SecletedCategory" and "SecletedRadio" are the exact keys that LoadComboItems reads,
            // so they must keep this spelling on both sides.
            reg.Write("SecletedCategory", comboCategory.SelectedIndex);
            reg.Write("SecletedRadio", comboStreamList.SelectedIndex);
            reg.Write("Language", cbLanguage.SelectedValue.ToString());
        }
        private void LoadComboItems()
        {
            // cbCategory gets an extra "All" entry first, so its indices are one higher than the
            // matching comboCategory and _categorylist indices.
            cbCategory.Items.Add("All");
            foreach (var item in _categorylist)
            {
                comboCategory.Items.Add(item);
                cbCategory.Items.Add(item);
            }
            // Setting index 0 first makes the selection-changed handler fill comboStreamList
            // before the saved indices are restored.
            comboCategory.SelectedIndex = 0;
            cbCategory.SelectedIndex = 0;
            comboStreamList.SelectedIndex = 0;
            int categoryIndex = (reg.Read("SecletedCategory") == null) ? 0 : Convert.ToInt16(reg.Read("SecletedCategory").ToString());
            comboCategory.SelectedIndex = categoryIndex;
            int itemIndex = (reg.Read("SecletedRadio") == null) ? 0 : Convert.ToInt16(reg.Read("SecletedRadio").ToString());
            comboStreamList.SelectedIndex = itemIndex;
        }
        /// <summary>
        /// The list stations are read before the user file, so user-created stations follow them in
        /// the parallel lists. The list view is then bound to the full mydata list.
        /// </summary>
        private void LoadStreamList()
        {
            ReadXmlStream("radio.xml");
            ReadXmlStream("userRadio.xml");
            listViewStream.ItemsSource = mydata;
        }
        private void ReadXmlStream(string _filename)
        {
            XPathDocument doc;
            // DTD processing is ignored and no resolver is set, so the reader does not fetch
            // external content while loading a station file.
            using (XmlReader reader = XmlReader.Create(reg.GetMyAppData() + _filename, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
            {
                doc = new XPathDocument(reader);
            }
            XPathNavigator nav = doc.CreateNavigator();
            nav.MoveToRoot();
            nav.MoveToFirstChild();
            do
            {
                // The "//" path selects from the document root whatever node the navigator is on.
                // It returns every child element of every Channel in document order.
                XPathNodeIterator iter = nav.Select("//Channel/*");
                while (iter.MoveNext())
                {
                    switch (iter.Current.Name)
                    {
                        case ("Name"):
                            mydataName.Add(iter.Current.Value);
                            break;
                        case ("Category"):
                            mydataCategory.Add(iter.Current.Value);
                            break;
                        case ("URL"):
                            mydataUrl.Add(iter.Current.Value);
                            break;
                        // Index completes a record: the station is built from the most recently
                        // added name, category and URL. Index must therefore be the last child of
                        // each Channel, which matches the order AddRadioStation writes.
                        case ("Index"):
                            mydataIndex.Add(iter.Current.Value);
                            mydataFile.Add(_filename);
                            mydata.Add(new StreamList(mydataCategory.ElementAt(mydataCategory.Count - 1), mydataName.ElementAt(mydataName.Count - 1), mydataUrl.ElementAt(mydataUrl.Count - 1)));
                            break;
                        default:
                            break;
                    }
                }// while inner iterator
            }while (nav.MoveToNext()); // outer iterator  
        }
        /// <summary>
        /// Appends a Channel element to the given file with children in the order Name, Category,
        /// URL, Index, which is the order ReadXmlStream relies on, then saves the file in place.
        /// </summary>
        private void AddRadioStation(string _file,string _name, string _category, string _url, string _indexStation)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(reg.GetMyAppData() + _file);

            XmlNode stream = doc.CreateElement("Channel");
            XmlNode name = doc.CreateElement("Name");
            name.InnerText = _name;
            XmlNode url = doc.CreateElement("URL");
            url.InnerText = _url;
            XmlNode category = doc.CreateElement("Category");
            category.InnerText = _category;
            XmlNode index = doc.CreateElement("Index");
            index.InnerText = _indexStation;

            stream.AppendChild(name);
            stream.AppendChild(category);
            stream.AppendChild(url);
            stream.AppendChild(index);
            doc.DocumentElement.AppendChild(stream);
            doc.Save(reg.GetMyAppData() + _file);
        }
        /// <summary>
        /// In fixed-length mode it counts up to the limit in textBoxTime. For example, with 60 the
        /// first 60 ticks raise the count to 60, and the 61st tick finds it equal and stops. In
        /// "record all" mode it only counts.
        /// </summary>
        private void timercountdown_Tick(object sender, EventArgs e)
        {
            if (checkBoxAllStream.IsChecked == false)
            {
                if (_recordingtime != Convert.ToInt32(textBoxTime.Text))
                {
                    _recordingtime++;
                    textBoxRecordTime.Text = _recordingtime.ToString();
                }
                else
                {
                    // Raising a click on the record button while recording runs stops the process,
                    // which leads to _recorderRunner_ProcessCompleted.
                    btnRec.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    if (checkBoxClose.IsChecked == true)
                    {
                        // Closing the window triggers Window_Closed, which saves settings and
                        // shuts the application down.
                        Close();
                    }
                }
            }
            else
            {
                _recordingtime++;
                textBoxRecordTime.Text = _recordingtime.ToString();
            }
        }
        private void btnSearchRadio_Click(object sender, RoutedEventArgs e)
        {
            // The search dialog receives the full station list and the "All"-or-category filter.
            // The chosen result is located by name and category in the list currently shown.
            SearchLocalStation search = new SearchLocalStation(_categorylist, mydata, reg.GetMyAppData() + "lang/" + cbLanguage.SelectedValue.ToString().ToLower() + ".xml", cbCategory.SelectedValue.ToString());
            search.ShowDialog();
            if (search.resultElement != null)
            {
                // The list view may be bound to a filtered copy made by ShowOnly, so the match is
                // searched in that bound list and its position is used as the selection.
                List<StreamList> val = (List<StreamList>)listViewStream.ItemsSource;
                for (int i = 0; i < val.Count; i++)
                {
                    if (val.ElementAt(i).Name == search.resultElement.Name && val.ElementAt(i).Category == search.resultElement.Category)
                    {
                        listViewStream.SelectedIndex = i;
                        listViewStream.ScrollIntoView(val.ElementAt(i));
                        break;
                    }
                }
            }
        }
        private void btnCheckUpdate_Click(object sender, RoutedEventArgs e)
        {
            NeedUpdate();
        }
        /// <summary>
        /// Moves the selected station into the favorites category. It finds the first entry
        /// matching the selected name and current category, deletes its node from its source file,
        /// and rewrites the same position in every parallel list. It then appends the station to
        /// userRadio.xml under its original Index.
        /// </summary>
        private void btnToFavorite_Click(object sender, RoutedEventArgs e)
        {
            if (comboStreamList.SelectedIndex >= 0)
            {
                for (int i = 0; i < mydata.Count; i++)
                {
                    if (mydata.ElementAt(i).Name == comboStreamList.SelectedItem.ToString() && mydata.ElementAt(i).Category == comboCategory.SelectedItem.ToString())
                    {
                        // The favorites category is the last entry of _categorylist.
                        StreamList tmp = new StreamList( _categorylist[_categorylist.Length - 1], mydata.ElementAt(i).Name, mydata.ElementAt(i).Url);
                        // The node is removed using the entry's old file and Index before
                        // mydataFile is overwritten below.
                        RemoveElement(reg.GetMyAppData() + mydataFile.ElementAt(i), mydataIndex.ElementAt(i));
                        
                        mydata.RemoveAt(i);
                        mydata.Insert(i, tmp);

                        mydataName.RemoveAt(i);
                        mydataName.Insert(i, tmp.Name);

                        mydataUrl.RemoveAt(i);
                        mydataUrl.Insert(i, tmp.Url);

                        mydataCategory.RemoveAt(i);
                        mydataCategory.Insert(i, tmp.Category);

                        mydataFile.RemoveAt(i);
                        mydataFile.Insert(i, "userRadio.xml");

                        AddRadioStation(mydataFile.ElementAt(i), mydataName.ElementAt(i), mydataCategory.ElementAt(i), mydataUrl.ElementAt(i), mydataIndex.ElementAt(i));
                        ShowOnly(cbCategory.SelectedValue.ToString());
                        RefreshListStream();
                        break;
                    }
                }
                // Switches the category combo to favorites, which refills comboStreamList through
                // its selection-changed handler.
                comboCategory.SelectedIndex = _categorylist.Length - 1;
            }
        }
        private void btnClearLogo_Click(object sender, RoutedEventArgs e)
        {
        }
        private void btnEditStream_Click(object sender, RoutedEventArgs e)
        {
            // The list view shows a filtered copy, so its selected item is mapped back to its
            // position in mydata by matching name, category and URL together. If nothing matches,
            // position 0 is used.
            if (listViewStream.SelectedIndex >= 0)
            {
                int index = 0;
                List<StreamList> shownStreams = (List<StreamList>)listViewStream.ItemsSource;
                for (int i = 0; i < mydata.Count; i++)
                {
                    if (shownStreams.ElementAt(listViewStream.SelectedIndex).Name == mydata.ElementAt(i).Name && shownStreams.ElementAt(listViewStream.SelectedIndex).Category == mydata.ElementAt(i).Category && shownStreams.ElementAt(listViewStream.SelectedIndex).Url == mydata.ElementAt(i).Url)
                    {
                        index = i;
                        break;
                    }
                }
                // The edit dialog is prefilled from the parallel lists at the mapped position;
                // needToAdd reports whether the user confirmed.
                AddStream add = new AddStream(_categorylist, new StreamList(mydataCategory.ElementAt(index), mydataName.ElementAt(index), mydataUrl.ElementAt(index)), reg.GetMyAppData() + "lang/" + cbLanguage.SelectedValue.ToString().ToLower() + ".xml");
                add.ShowDialog();
                if (add.needToAdd == true)
                {
                    // The old node is removed and the edited station is rewritten to userRadio.xml
                    // under the same Index, so every edit ends up in the user file.
                    RemoveElement(reg.GetMyAppData() + mydataFile.ElementAt(index), mydataIndex.ElementAt(index));
                    mydata.RemoveAt(index);
                    mydata.Insert(index, add._streamList);

                    mydataName.RemoveAt(index);
                    mydataName.Insert(index, add._streamList.Name);

                    mydataUrl.RemoveAt(index);
                    mydataUrl.Insert(index, add._streamList.Url);

                    mydataCategory.RemoveAt(index);
                    mydataCategory.Insert(index, add._streamList.Category);

                    mydataFile.RemoveAt(index);
                    mydataFile.Insert(index, "userRadio.xml");

                    AddRadioStation(mydataFile.ElementAt(index), mydataName.ElementAt(index), mydataCategory.ElementAt(index), mydataUrl.ElementAt(index), mydataIndex.ElementAt(index));
                    add = null;
                    RefreshListStream();
                    ShowOnly(cbCategory.SelectedValue.ToString());

                }
                else
                {
                    add = null;
                }
            }
        }
        /// <summary>
        /// Loads the file, removes the first Channel under the Radio root whose Index child equals
        /// the given value, and saves only if such a node was found.
        /// </summary>
        void RemoveElement(string xmlName, string elementIndex)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(xmlName);
            XmlNode node = doc.SelectSingleNode("Radio/Channel[Index = '" + elementIndex + "']");
            if(node!=null)
            {
                doc.DocumentElement.RemoveChild(node);
                doc.Save(xmlName);
            }
        }
        /// <summary>
        /// With no station selected, it switches to the third tab. Otherwise it toggles playback:
        /// it stops a running process, or it subscribes the handlers and starts a new one.
        /// </summary>
        private void btn_PlayRadio_Click(object sender, RoutedEventArgs e)
        {
            if (comboStreamList.SelectedIndex==-1)
            {
                tabControl1.SelectedIndex = 2;
            }
            else
            {
                if (_playRunner.Running)
                {
                    _playRunner.StopProcess();
                }
                else
                {
                    _playRunner.KeepProcessAlive = false;
                    _playRunner.OutputReceived += _playRunner_OutputReceived;
                    _playRunner.ProcessCompleted += _playRunner_ProcessCompleted;
                    _playRunner.RunProcess(GetPlayInfo());
                    imgPlay.Source = new PngBitmapDecoder(new Uri("pack://application:,,,/RadioKlone;component/Images/stop.png"), BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default).Frames[0];
                    tbPlay.Text = _btnStatus[1];
                }
            }
        }
        /// <summary>
        /// After a folder is picked, the path is put into the text box and the folder is created if
        /// missing; failures only go to the console.
        /// </summary>
        private void btnBrowseDir_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                textBoxDir.Text = dialog.SelectedPath;
                try
                {
                    if (!Directory.Exists(dialog.SelectedPath))
                    {
                        Directory.CreateDirectory(dialog.SelectedPath);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("The process failed: {0}", ex.ToString());
                }
            }
        }
        /// <summary>
        /// Toggles recording the same way as playback. Stopping is left to the process-completed
        /// handler, which resets the UI and unlocks the controls.
        /// </summary>
        private void btnRec_Click(object sender, RoutedEventArgs e)
        {
            if (comboStreamList.SelectedIndex == -1)
            {
                tabControl1.SelectedIndex = 2;
            }
            else
            {
                if (_recorderRunner.Running)
                {
                    _recorderRunner.StopProcess();
                }
                else
                {
                    _recorderRunner.OutputReceived += _recorderRunner_OutputReceived;
                    _recorderRunner.ProcessCompleted += _recorderRunner_ProcessCompleted;
                    StartRecording();
                    imgRec.Source = new PngBitmapDecoder(new Uri("pack://application:,,,/RadioKlone;component/Images/stop.png"), BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default).Frames[0];
                    tbRec.Text = _btnStatus[1];
                    EnableControls(false);
                }
            }
        }
        /// <summary>
        /// Adds a new station. The dialog's result is appended to every parallel list with file
        /// userRadio.xml and the next lower Index. For example, when _index is -3 the station gets
        /// -4 and _index becomes -4.
        /// </summary>
        private void btnAddStream_Click(object sender, RoutedEventArgs e)
        {
            AddStream add = new AddStream(_categorylist, reg.GetMyAppData() + "lang/" + cbLanguage.SelectedValue.ToString().ToLower() + ".xml");
            add.ShowDialog();
            if (add.needToAdd == true)
            {
                mydata.Add(add._streamList);
                mydataName.Add(add._streamList.Name);
                mydataUrl.Add(add._streamList.Url);
                mydataCategory.Add(add._streamList.Category);
                mydataFile.Add("userRadio.xml");
                mydataIndex.Add((--_index).ToString());
                comboStreamList.Items.Add(add._streamList.Name);
                AddRadioStation("userRadio.xml", add._streamList.Name, add._streamList.Category, add._streamList.Url, _index.ToString());
                add = null;
                // The ItemsSource is cleared and reassigned because a List<T> raises no change
                // notifications, so the view would not show the new entry otherwise.
                listViewStream.ItemsSource = null;
                listViewStream.ItemsSource = mydata;
                RefreshListStream();
            }
            else
            {
                add = null;
            }

        }
        /// <summary>
        /// Scans userRadio.xml once at startup and keeps the smallest Index value, starting from 0.
        /// For example, indexes 5, -1 and -3 leave _index at -3.
        /// </summary>
        void LoadIndex()
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(reg.GetMyAppData() + "userRadio.xml");

            XmlNodeList xnList = doc.GetElementsByTagName("Index");
            for (int i = 0; i < xnList.Count; i++)
            {
                if (_index > Convert.ToInt32(xnList[i].InnerText))
                {
                    _index = Convert.ToInt32(xnList[i].InnerText);
                }
            }
        }
        /// <summary>
        /// Maps the list-view selection back to mydata the same way as editing, deletes the node
        /// from its file, and removes position index from all six parallel lists so that they stay
        /// aligned.
        /// </summary>
        private void btnDeleteStream_Click(object sender, RoutedEventArgs e)
        {
            if (listViewStream.SelectedIndex >= 0)
            {
                int index = 0;
                List<StreamList> shownStreams = (List<StreamList>)listViewStream.ItemsSource;
                for (int i = 0; i < mydata.Count; i++)
                {
                    if (shownStreams.ElementAt(listViewStream.SelectedIndex).Name == mydata.ElementAt(i).Name && shownStreams.ElementAt(listViewStream.SelectedIndex).Category == mydata.ElementAt(i).Category && shownStreams.ElementAt(listViewStream.SelectedIndex).Url == mydata.ElementAt(i).Url)
                    {
                        index = i;
                        break;
                    }
                }
                RemoveElement(reg.GetMyAppData() + mydataFile.ElementAt(index), mydataIndex.ElementAt(index));
                mydataUrl.RemoveAt(index);
                mydataName.RemoveAt(index);
                mydata.RemoveAt(index);
                mydataCategory.RemoveAt(index);
                mydataFile.RemoveAt(index);
                mydataIndex.RemoveAt(index);
                ShowOnly(cbCategory.SelectedValue.ToString());
                comboStreamList.SelectedIndex = 0;
                RefreshListStream();
            }
        }
        /// <summary>
        /// Saves settings, stops any running play or record process, removes the notification icon
        /// and ends the application.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            this.SaveSettings();
            if (_playRunner.Running)
            {
                _playRunner.StopProcess();
            }
            if (_recorderRunner.Running)
            {
                _recorderRunner.StopProcess();
                timercountdown.Stop();
            }
            ni.Dispose();
            Application.Current.Shutdown();
        }
        /// <summary>
        /// Minimizing hides the window, leaving the notification icon as the way back through
        /// double-click or the Open menu item.
        /// </summary>
        private void Window_StateChanged(object sender, EventArgs e)
        {
            if (WindowState == WindowState.Minimized)
            {
                this.Hide();
            }
        }
        private void checkForUpdate_Checked(object sender, RoutedEventArgs e)
        {
            textDayUpdate.IsEnabled = true;
            reg.Write("CheckUpdate", checkForUpdate.IsChecked);
        }
        private void checkForUpdate_Unchecked(object sender, RoutedEventArgs e)
        {
            textDayUpdate.IsEnabled = false;
            reg.Write("CheckUpdate", checkForUpdate.IsChecked);
        }
        /// <summary>
        /// Tips are stored as 1 or 0, the integer form read at startup.
        /// </summary>
        private void checkTips_Checked(object sender, RoutedEventArgs e)
        {
            reg.Write("Tips", 1);
        }
        private void checkTips_Unchecked(object sender, RoutedEventArgs e)
        {
            reg.Write("Tips", 0);
        }
        /// <summary>
        /// Recording everything has no time limit, so the time box and close-when-done option are
        /// disabled while this is checked.
        /// </summary>
        private void checkBoxAllStream_Checked(object sender, RoutedEventArgs e)
        {
            textBoxTime.IsEnabled = false;
            checkBoxClose.IsEnabled = false;
            reg.Write("RecordAll", checkBoxAllStream.IsChecked);
        }
        private void checkBoxAllStream_Unchecked(object sender, RoutedEventArgs e)
        {
            textBoxTime.IsEnabled = true;
            checkBoxClose.IsEnabled = true;
            reg.Write("RecordAll", checkBoxAllStream.IsChecked);
        }
        /// <summary>
        /// Rejects typed input that is not digits. The lost-focus handler below then normalizes the
        /// whole value.
        /// </summary>
        private void textDayUpdate_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !IsTextAllowed(e.Text);
        }
        /// <summary>
        /// Keeps the update interval at 1 or more days. For example, "0" becomes "1", and a value
        /// too large for Int32 makes Convert throw, which also resets it to "1".
        /// </summary>
        private void textDayUpdate_LostFocus(object sender, RoutedEventArgs e)
        {
            if (textDayUpdate.Text.Length > 0)
            {
                try
                {
                    if (Convert.ToInt32(textDayUpdate.Text) < 1)
                    {
                        textDayUpdate.Text = "1";
                    }
                }
                catch (Exception ex)
                {
                    textDayUpdate.Text = "1";
                }
            }
            else
            {
                textDayUpdate.Text = "1";
            }
        }
        private void textBoxTime_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !IsTextAllowed(e.Text);
        }
        /// <summary>
        /// The pattern matches any run of non-digit characters, so "42" is allowed and "4a" is
        /// rejected.
        /// </summary>
        private static bool IsTextAllowed(string text)
        {
            Regex regex = new Regex("[^0-9]+"); //regex that matches disallowed text
            return !regex.IsMatch(text);
        }
        /// <summary>
        /// Keeps the recording length at 1 second or more, falling back to "60" when the value is
        /// empty, below 1 or not convertible.
        /// </summary>
        private void textBoxTime_LostFocus(object sender, RoutedEventArgs e)
        {
            if (textBoxTime.Text.Length > 0)
            {
                try
                {
                    if (Convert.ToInt32(textBoxTime.Text) < 1)
                    {
                        textBoxTime.Text = "60";
                    }
                }
                catch (Exception ex)
                {
                    textBoxTime.Text = "60";
                }
            }
            else
            {
                textBoxTime.Text = "60";
            }
        }
        /// <summary>
        /// Does the same filtering as RefreshListStream: it rebuilds the station combo and
        /// mydataTempUrl for the chosen category and selects the first entry.
        /// </summary>
        private void comboCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboStreamList.Items.Clear();
            mydataTempUrl.Clear();
            for (int i = 0; i < mydataName.Count; i++)
            {
                if (mydataCategory.ElementAt(i) == _categorylist[comboCategory.SelectedIndex])
                {
                    comboStreamList.Items.Add(mydataName.ElementAt(i));
                    mydataTempUrl.Add(mydataUrl.ElementAt(i));
                }
            }
            comboStreamList.SelectedIndex = 0;
        }
        private void imgHelp_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Opens the help file from the application-data folder through the shell; any
                // failure is reported as a missing file.
                System.Diagnostics.Process.Start(reg.GetMyAppData() + "help.chm");
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("File not found!", "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
            }

        }
        private void imgContact_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ContactUS contact = new ContactUS();
            contact.ShowDialog();
        }
        /// <summary>
        /// The language file name is lowercased, matching how the other dialogs build the same
        /// path.
        /// </summary>
        private void cbLanguage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LoadLanguage(cbLanguage.SelectedValue.ToString().ToLower());
        }
        /// <summary>
        /// Loads a language file and copies each tagged text into its control. Each tag is read
        /// from its first occurrence, so the file must contain every tag used here. Play, stop and
        /// record captions are also kept in _btnStatus for the button toggles.
        /// </summary>
        void LoadLanguage(string language)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(reg.GetMyAppData() + "lang/" + language + ".xml");

            XmlNodeList xnList = doc.GetElementsByTagName("tabMain");
            tabMainText.Text = xnList[0].InnerText;
            xnList = doc.GetElementsByTagName("tabOptions");
            tabOptionsText.Text = xnList[0].InnerText;
            xnList = doc.GetElementsByTagName("tabStream");
            tabStreamText.Text = xnList[0].InnerText;
            xnList = doc.GetElementsByTagName("tabBuy");
            // The "tabBuy" entry supplies the caption of the tabFollowText header.
            tabFollowText.Text = xnList[0].InnerText;
            xnList = doc.GetElementsByTagName("btnHelp");
            imgHelp.ToolTip = xnList[0].InnerText;
            xnList = doc.GetElementsByTagName("gbActivity");
            gbActivity.Header = xnList[0].InnerText;
            xnList = doc.GetElementsByTagName("gbActions");
            gbActions.Header = xnList[0].InnerText;
            xnList = doc.GetElementsByTagName("btnPlay");
            btn_PlayRadio.ToolTip = xnList[0].InnerText;
            tbPlay.Text = xnList[0].InnerText;
            _btnStatus[0] = xnList[0].InnerText;
            xnList = doc.GetElementsByTagName("btnStop");
            _btnStatus[1] = xnList[0].InnerText;
            xnList = doc.GetElementsByTagName("btnRecord");
            btnRec.ToolTip = xnList[0].InnerText;
            tbRec.Text = xnList[0].InnerText;
            _btnStatus[2] = xnList[0].InnerText;
            xnList = doc.GetElementsByTagName("lbRec");
            lbRecord.Content = xnList[0].InnerText;
            xnList = doc.GetElementsByTagName("lbSec");
            lbSec.Content = xnList[0].InnerText;
            xnList = doc.GetElementsByTagName("gbRadio");
            gbRadio.Header = xnList[0].InnerText;
            xnList = doc.GetElementsByTagName("lbCategory");
            lbCategory.Content = xnList[0].InnerText;
            xnList = doc.GetElementsByTagName("lbStation");
            lbStation.Content = xnList[0].InnerText;
            xnList = doc.GetElementsByTagName("btnFav");
            tbFav.Text = xnList[0].InnerText;
            btnToFavorite.ToolTip = xnList[0].InnerText;
            xnList = doc.GetElementsByTagName("gbOutput");
            gbOutput.Header = xnList[0].InnerText;
            xnList = doc.GetElementsByTagName("lbName");
            lbName.Content = xnList[0].InnerText;
            xnList = doc.GetElementsByTagName("lbDir");
            lbDir.Content = xnList[0].InnerText;
            xnList = doc.GetElementsByTagName("btnBrowse");
            btnBrowseDir.ToolTip = xnList[0].InnerText;
            xnList = doc.GetElementsByTagName("cbDone");
            checkBoxClose.Content = xnList[0].InnerText;
            xnList = doc.GetElementsByTagName("cbRec");
            checkBoxAllStream.Content = xnList[0].InnerText;
            xnList = doc.GetElementsByTagName("gbSettings");
            gbSettings.Header = xnList[0].InnerText;
            xnList = doc.GetElementsByTagName("lbLanguage");
            lbLanguage.Content = xnList[0].InnerText;
            xnList = doc.GetElementsByTagName("cbTips");
            checkTips.Content = xnList[0].InnerText;
            xnList = doc.GetElementsByTagName("cbUpdate");
            checkForUpdate.Content = xnList[0].InnerText;
            xnList = doc.GetElementsByTagName("lbDay");
            lbDay.Content = xnList[0].InnerText;
            xnList = doc.GetElementsByTagName("btnCheck");
            btnCheckUpdate.Content = xnList[0].InnerText;
            xnList = doc.GetElementsByTagName("btnUpdateList");
            btnUpdateList.Content = xnList[0].InnerText;
            xnList = doc.GetElementsByTagName("btnSearch");
            btnSearchRadio.Content = xnList[0].InnerText;
            xnList = doc.GetElementsByTagName("btnAdd");
            btnAddStream.Content = xnList[0].InnerText;
            xnList = doc.GetElementsByTagName("btnEdit");
            btnEditStream.Content = xnList[0].InnerText;
            xnList = doc.GetElementsByTagName("btnDelete");
            btnDeleteStream.Content = xnList[0].InnerText;
            // lbCategory is read a second time to caption the category label on the edit tab.
            xnList = doc.GetElementsByTagName("lbCategory");
            lbCategoryEdit.Content = xnList[0].InnerText;
            xnList = doc.GetElementsByTagName("btnContact");
            imgContact.ToolTip = xnList[0].InnerText;
        }
        /// <summary>
        /// After the download dialog closes, every non-negative Index found in userRadio.xml is
        /// deleted from radio.xml. Those are list stations already moved to the user file by an
        /// edit or favorite, and deleting them leaves one copy of each. The parallel lists are then
        /// cleared and both files reloaded.
        /// </summary>
        private void btnUpdateList_Click(object sender, RoutedEventArgs e)
        {
            DownloadProcess download = new DownloadProcess();
            download.ShowDialog();

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(reg.GetMyAppData() + "userRadio.xml");
            XmlNodeList xnList = doc.GetElementsByTagName("Index");
            for (int i = 0; i < xnList.Count; i++)
            {
                // Negative indexes belong to stations created by the user and have no counterpart
                // in radio.xml, so they are skipped.
                if (Convert.ToInt32(xnList[i].InnerText) >= 0)
                {
                    RemoveElement(reg.GetMyAppData() + "radio.xml", xnList[i].InnerText);
                }
            }

            listViewStream.ItemsSource = null;
            mydataName.Clear();
            mydataCategory.Clear();
            mydataUrl.Clear();
            mydataIndex.Clear();
            mydataFile.Clear();
            mydata.Clear();
            LoadStreamList();
            RefreshListStream();
        }
        private void cbCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ShowOnly(cbCategory.SelectedValue.ToString());
        }
        /// <summary>
        /// Binds the list view to a new list of StreamList copies: all stations for "All",
        /// otherwise those whose category matches exactly. Positions in this list are not positions
        /// in mydata, which is why edit and delete match by value.
        /// </summary>
        private void ShowOnly(string _category)
        {
            List<StreamList> tmp = new List<StreamList>();
            listViewStream.ItemsSource = null;
            if (_category == "All")
            {
                for (int i = 0; i < mydataName.Count; i++)
                {
                    tmp.Add(new StreamList(mydataCategory.ElementAt(i), mydataName.ElementAt(i), mydataUrl.ElementAt(i)));
                }
            }
            else
            {
                for (int i = 0; i < mydataName.Count; i++)
                {
                    if (mydataCategory[i] == _category)
                    {
                        tmp.Add(new StreamList(mydataCategory.ElementAt(i), mydataName.ElementAt(i), mydataUrl.ElementAt(i)));
                    }
                }
            }
            listViewStream.ItemsSource = tmp;
            if (tmp.Count > 0)
            {
                listViewStream.ScrollIntoView(tmp.ElementAt(0));
            }
            tmp = null;
        }
        /// <summary>
        /// An empty output name is replaced with "media", the same default GetRecordInfo and
        /// LoadSettings use.
        /// </summary>
        private void textBoxName_LostFocus(object sender, RoutedEventArgs e)
        {
            if (textBoxName.Text.Length < 1)
            {
                textBoxName.Text = "media";
            }
        }
        /// <summary>
        /// Opens the address through the shell. If that throws, it launches the platform's browser
        /// executable by name with the same address; the three handlers below follow the same
        /// pattern.
        /// </summary>
        private void btnFacebook_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start("http://www.facebook.com/pages/Example-Studio/100000000000000");
            }
            catch (Exception er)
            {
                System.Diagnostics.Process.Start(new ProcessStartInfo("iexplore", "http://www.facebook.com/pages/Example-Studio/100000000000000 "));
            }
        }
        private void btnTwitter_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start("http://www.twitter.com/ExampleStudio");
            }
            catch (Exception er)
            {
                System.Diagnostics.Process.Start(new ProcessStartInfo("iexplore", "http://www.twitter.com/ExampleStudio"));
            }
        }
        private void btnYoutube_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start("http://www.youtube.com/user/ExampleStudio");
            }
            catch (Exception err)
            {
                System.Diagnostics.Process.Start(new ProcessStartInfo("iexplore", "http://www.youtube.com/user/ExampleStudio"));
            }
        }
        private void btnGoogle_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start("https://plus.google.com/100000000000000000000/posts");
            }
            catch (Exception er)
            {
                System.Diagnostics.Process.Start(new ProcessStartInfo("iexplore", "https://plus.google.com/100000000000000000000/posts"));
            }
        }

        /// <summary>
        /// Fonts are applied once the window has loaded, after all named controls exist.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            LoadFont();
        }
        /// <summary>
        /// Applies a font embedded in the application's fonts resource folder to the tab headers,
        /// buttons, combos and status lines, resolved against the application pack URI.
        /// </summary>
        private void LoadFont()
        {
            tabMainText.FontFamily = new System.Windows.Media.FontFamily(new System.Uri("pack://application:,,,/"), "./fonts/#Buxton Sketch");
            tabOptionsText.FontFamily = new System.Windows.Media.FontFamily(new System.Uri("pack://application:,,,/"), "./fonts/#Buxton Sketch");
            tabStreamText.FontFamily = new System.Windows.Media.FontFamily(new System.Uri("pack://application:,,,/"), "./fonts/#Buxton Sketch");
            tabFollowText.FontFamily = new System.Windows.Media.FontFamily(new System.Uri("pack://application:,,,/"), "./fonts/#Buxton Sketch");
            tbPlay.FontFamily = new System.Windows.Media.FontFamily(new System.Uri("pack://application:,,,/"), "./fonts/#Buxton Sketch");
            tbRec.FontFamily = new System.Windows.Media.FontFamily(new System.Uri("pack://application:,,,/"), "./fonts/#Buxton Sketch");
            comboCategory.FontFamily = new System.Windows.Media.FontFamily(new System.Uri("pack://application:,,,/"), "./fonts/#Buxton Sketch");
            comboStreamList.FontFamily = new System.Windows.Media.FontFamily(new System.Uri("pack://application:,,,/"), "./fonts/#Buxton Sketch");
            tbFav.FontFamily = new System.Windows.Media.FontFamily(new System.Uri("pack://application:,,,/"), "./fonts/#Buxton Sketch");
            textBlockPlay.FontFamily = new System.Windows.Media.FontFamily(new System.Uri("pack://application:,,,/"), "./fonts/#Buxton Sketch");
            textBlockRecord.FontFamily = new System.Windows.Media.FontFamily(new System.Uri("pack://application:,,,/"), "./fonts/#Buxton Sketch");
        }
    }
}
