/*
 * Search dialog that filters a supplied list of streams by category and by a case-insensitive
 * fragment of the station name. It shows the matches in a list view and returns the double-clicked
 * entry through resultElement. The category combo box holds a leading "All" entry followed by the
 * categories, so item i+1 corresponds to category[i]. When opened with a specific category, the
 * box is locked to it and searches stay within that category.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Xml;

namespace Radio2MP3Project
{
	/// <summary>
	/// Interaction logic for SearchLocalStation.xaml
	/// </summary>
    public partial class SearchLocalStation : Window
    {
        /// <summary>
        /// Source list supplied by the caller; searches read it and never change it.
        /// </summary>
        public List<StreamList> _streamList;
        public List<StreamList> _resultList = new List<StreamList>();
        /// <summary>
        /// Remains null unless a selected result row is double-clicked before the window closes.
        /// </summary>
        public StreamList resultElement;

        #region method
        public SearchLocalStation(string language)
        {
            InitializeComponent();
            LoadLanguage(language);
        }

        public SearchLocalStation(string[] category, List<StreamList> list, string language, string _selectedCategory)
            : this(language)
        {
            _streamList = list;
            FillCategoryList(category);
            // If the named category is not found, index 0 ("All") stays selected even though the
            // box is disabled.
            if (_selectedCategory != "All")
            {
                this.comboBoxCategori.IsEnabled = false;
                for (int i = 0; i < category.Length; i++)
                {
                    if (category[i] == _selectedCategory)
                    {
                        this.comboBoxCategori.SelectedIndex = i + 1;
                        break;
                    }
                }
            }
        }

        private void FillCategoryList(string[] category)
        {
            this.comboBoxCategori.Items.Add("All");
            for (int i = 0; i < category.Length; i++)
            {
                this.comboBoxCategori.Items.Add(category[i]);
            }
            this.comboBoxCategori.SelectedIndex = 0;
        }

        private bool ContainsName(string valBig, string valsmall)
        {
            // Both sides are lowercased with the current culture, so "Jazz FM" matches a search
            // for "jazz".
            valBig = valBig.ToLower();
            valsmall = valsmall.ToLower();
            return valBig.Contains(valsmall);
        }
        #endregion

        private void LoadLanguage(string language)
        {
            //load language
            XmlDocument xDoc = new XmlDocument();
            // Without a resolver, external resources referenced by the language file are not
            // loaded.
            xDoc.XmlResolver = null;
            xDoc.Load(language);
            // Each lookup takes the first element with that tag; a missing tag leaves xNode[0]
            // null and the constructor throws.
            XmlNodeList xNode = xDoc.GetElementsByTagName("lbCategory");
            this.lbCategory.Content = xNode[0].InnerText;
            xNode = xDoc.GetElementsByTagName("lbStationName");
            this.lbStationName.Content = xNode[0].InnerText;
            xNode = xDoc.GetElementsByTagName("wndSearch");
            this.Title = xNode[0].InnerText;
            xNode = xDoc.GetElementsByTagName("btnSearch");
            this.btnFind.Content = xNode[0].InnerText;
        }

        #region Event
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            // Cleared first because the filtering branches append to this same list instance.
            this._resultList.Clear();
            if (textStationName.Text.Length < 1)
            {
                if (comboBoxCategori.SelectedItem.ToString().CompareTo("All") == 0)
                {
                    // A copy, so later Clear calls do not empty the caller's list.
                    this._resultList = new List<StreamList>(_streamList);
                }
                else
                {
                    foreach (StreamList stream in _streamList)
                    {
                        if (stream.Category.CompareTo(comboBoxCategori.SelectedItem.ToString()) == 0)
                        {
                            this._resultList.Add(stream);
                        }
                    }
                }
            }
            else
            {
                // With a name fragment, "All" checks only the name, while a specific category
                // needs both the category and the name to match.
                foreach (StreamList stream in _streamList)
                {
                    if (comboBoxCategori.SelectedItem.ToString().CompareTo("All") == 0)
                    {
                        if (this.ContainsName(stream.Name, textStationName.Text))
                        {
                            this._resultList.Add(stream);
                        }
                    }
                    else if (stream.Category.CompareTo(comboBoxCategori.SelectedItem.ToString()) == 0)
                    {
                        if (this.ContainsName(stream.Name, textStationName.Text))
                        {
                            this._resultList.Add(stream);
                        }
                    }
                }
            }
            // Resetting to null forces the list view to rebind, since a List gives no notice when
            // the same instance is cleared and refilled.
            this.listViewResult.ItemsSource = null;
            this.listViewResult.ItemsSource = this._resultList;

            // The results, even when empty, are already displayed before this warning appears.
            if (_resultList.Count < 1)
            {
                MessageBox.Show("No radio station does not match for your search.", "Search Radio Station", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
        }
        #endregion

        private void textStationName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Raises the button's Click routed event, so pressing Enter in the name box starts
                // a search just as a click on the button does.
                this.btnFind.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }

        private void listViewResult_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-clicks while nothing is selected are ignored; otherwise the selected stream
            // is returned and the window closes.
            if (this.listViewResult.SelectedIndex >= 0)
            {
                resultElement = (StreamList)this.listViewResult.SelectedItem;
                this.Close();
            }
        }
    }
}
