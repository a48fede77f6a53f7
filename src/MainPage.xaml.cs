/*
 * Hosts the main panorama page. It owns the static current city (CityWeather) and city list
 * (CityCollection), which MainCtrl reads and replaces. It wires buttons either to MainCtrl or to
 * other pages. OnNavigatingFrom writes both statics and the panorama index into
 * PhoneApplicationService state, and OnNavigatedTo later has MainCtrl read them back. List items
 * carry their WeatherInfo as DataContext, so the context-menu and city buttons act on the entry
 * they belong to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Info;
using Microsoft.Phone.Shell;
using MinoZa.Model;
using Newtonsoft.Json.Linq;
using System.Windows.Controls.Primitives;
using System.Collections.ObjectModel;
using ImageTools;
using ImageTools.Controls;
using ImageTools.IO;
using ImageTools.IO.Gif;
using System.IO.IsolatedStorage;

namespace MinoZa
{
    public partial class MainPage : PhoneApplicationPage
    {
        MainCtrl mainCtrl;
        /// <summary>
        /// Static so MainCtrl can read and swap the current city without a page reference;
        /// replacing it changes nothing on screen until RefleshPageDataContext rebinds the panorama
        /// items.
        /// </summary>
        public static WeatherInfo CityWeather { set; get; }
        public static ObservableCollection<WeatherInfo> CityCollection { set; get; }

        /// <summary>
        /// Constructor
        /// </summary>
        public MainPage()
        {
            InitializeComponent();
            mainCtrl = new MainCtrl();

            CityWeather = new WeatherInfo();
            // The list is bound to this instance; when ReStorePageData swaps in a saved collection
            // it reassigns ItemControl1.ItemsSource itself, since this binding keeps pointing at
            // the old instance.
            CityCollection = new ObservableCollection<WeatherInfo>();
            ItemControl1.ItemsSource = CityCollection;

            buttonSms.Click += new RoutedEventHandler(buttonSms_Click);
            // Tapping the gif panel refreshes the current city through MainCtrl.UpdateWeather.
            gifPanel.MouseLeftButtonUp += this.gifPanel_MouseLeftButtonUp;
            buttonAddCityBySelect.Click += new RoutedEventHandler(buttonAddCityBySelect_Click);
            buttonAddCityByQuery.Click += new RoutedEventHandler(buttonAddCityByQuery_Click);
        }

        private void buttonSms_Click(object sender, RoutedEventArgs e)
        {
            mainCtrl.SendSMS();
        }
        private void gifPanel_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            mainCtrl.UpdateWeather();
        }
        private void buttonAddCityByQuery_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/AddCityByQuery.xaml", UriKind.Relative));
        }
        private void buttonAddCityBySelect_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/AddCity.xaml", UriKind.Relative));
        }
        protected override void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
            try
            {
                // These keys must match the ones ReStorePageData reads back and casts to the same
                // types.
                PhoneApplicationService.Current.State["CityWeather"] = CityWeather;
                PhoneApplicationService.Current.State["CityCollection"] = CityCollection;
                PhoneApplicationService.Current.State["DefaultItemIndex"] = panorama1.SelectedIndex;
            }
            catch (Exception)
            {
                throw;
            }
            base.OnNavigatingFrom(e);
        }
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            try
            {
                // The App flags are nullable bools: comparing with true treats null and false
                // alike, and resetting to null makes each flag act on one navigation only. With
                // IsDormancy set, the page returns with its state untouched.
                if (App.IsDormancy == true)
                {
                    App.IsDormancy = null;
                    return;
                }
                if (App.ShouldReflesh == true)
                {
                    App.ShouldReflesh = null;
                    mainCtrl.ReStorePageData();
                    // An id query value switches to that city only if it differs from the current
                    // one and is found in the restored list; an unknown id leaves the current city
                    // as it is.
                    if (NavigationContext.QueryString.ContainsKey("id"))
                    {
                        String cityID = NavigationContext.QueryString["id"];
                        if (!(CityWeather.Cityid.Equals(cityID)))
                        {
                            foreach (WeatherInfo weatherTmp in CityCollection)
                            {
                                if (weatherTmp.Cityid.Equals(cityID))
                                {
                                    CityWeather = weatherTmp;
                                    mainCtrl.RefleshPageDataContext();
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // State is restored only when the refleshMainPage key exists.
                    // AddCityToCityList then appends any city left pending on App, and the
                    // panorama opens on its third item, so the panorama needs at least three
                    // items.
                    if (PhoneApplicationService.Current.State.ContainsKey("refleshMainPage"))
                    {
                        mainCtrl.ReStorePageData();
                    }
                    mainCtrl.AddCityToCityList();
                    panorama1.DefaultItem = panorama1.Items[2];
                }
            }
            catch (Exception)
            {
                // Any failure while entering the page is reported in a message box instead of
                // propagating.
                MessageBox.Show("进入当前也页面出错");
            }
        }
        private void MenuItem_Click_UpdateWeather(object sender, RoutedEventArgs e)
        {
            // The menu item's DataContext is the list entry's WeatherInfo. Passing false makes
            // GetCityWeatherInfo fill a fresh object and replace the current city only when the
            // ids match.
            WeatherInfo tempWeather = (sender as MenuItem).DataContext as WeatherInfo;
            mainCtrl.GetCityWeatherInfo(tempWeather.Cityid, false);
        }

        private void MenuItem_Click_PinToStart(object sender, RoutedEventArgs e)
        {
            WeatherInfo tempWeather = (sender as MenuItem).DataContext as WeatherInfo;
            TileControl tc = new TileControl();
            tc.CreatePinToStart(tempWeather);
        }

        private void MenuItem_Click_Delete(object sender, RoutedEventArgs e)
        {
            WeatherInfo tempWeather = (sender as MenuItem).DataContext as WeatherInfo;
            // Removes the entry from the bound list and the start tile with the same Cityid.
            CityCollection.Remove(tempWeather);
            TileControl tc = new TileControl();
            tc.RemoveTile(tempWeather.Cityid);
        }

        private void ButtonShowOtherCity_Click(object sender, RoutedEventArgs e)
        {
            // Makes the tapped entry current, rebinds both panorama items, and moves the panorama
            // to its first item.
            CityWeather = (sender as Button).DataContext as WeatherInfo;
            mainCtrl.RefleshPageDataContext();
            panorama1.DefaultItem = panorama1.Items[0];
        }

        private void buttonLivingIndex_Click(object sender, RoutedEventArgs e)
        {
            // Date_y keeps the 待同步 placeholder until a download fills it, so a 待 in it means there
            // is no data yet. Otherwise the child window opens bound to the current city.
            if (CityWeather.Date_y.Contains("待"))
            {
                MessageBox.Show("该城市还没有同步天气！");
                return;
            }
            ChildWinDemo ccw = new ChildWinDemo(this);
            ccw.DataContext = CityWeather;
            ccw.Show(new PopupDemo());        
        }
    }
}
