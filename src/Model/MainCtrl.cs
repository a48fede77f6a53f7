/*
 * Does the page's work on the shared statics of MainPage. It downloads forecast and real-time
 * weather, merges them into WeatherInfo objects, replaces the matching CityCollection entry and
 * updates start tiles. It also restores state after navigation and composes an SMS. It has no
 * fields; methods that touch controls reach the page through the root frame's content, so they
 * expect MainPage to be the page shown. A refresh runs UpdateWeather, which shows the loading gif
 * and calls GetCityWeatherInfo, whose two chained downloads end in UpdateCityCollection and bring
 * the refresh image back.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Windows;
using ImageTools.IO;
using ImageTools.IO.Gif;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Info;
using Microsoft.Phone.Net.NetworkInformation;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;
using Newtonsoft.Json.Linq;

namespace MinoZa.Model
{
    public class MainCtrl
    {
        /// <summary>
        /// Maps the current network interface type to a short label; any type not listed yields
        /// Other.
        /// </summary>
        public static string GetNetStates()
        {
            switch (NetworkInterface.NetworkInterfaceType)
            {
                case NetworkInterfaceType.MobileBroadbandCdma:
                    return "CDMA";
                case NetworkInterfaceType.MobileBroadbandGsm:
                    return "GSM";
                case NetworkInterfaceType.Wireless80211:
                    return "WiFi";
                case NetworkInterfaceType.Ethernet: 
                    return "Ethernet";
                case NetworkInterfaceType.None:
                    return "None";
                default :
                    return "Other";
            }
        }
        /// <summary>
        /// 获取某个城市的天气
        /// </summary>
        public void GetCityWeatherInfo(string cityID,bool IsCurrentCity)
        {
            // Used only when IsCurrentCity is false, so updating another city leaves the current
            // city object alone until the ids are compared.
            WeatherInfo tempWeather = new WeatherInfo();
            string requestString = "http://m.weather.com.cn/data/" + cityID + ".html";
            WebClient client = new WebClient();
            client.DownloadStringCompleted += delegate(Object objForecast, DownloadStringCompletedEventArgs argsForecast)
            {
                try
                {
                    // A download error, or a body that is just a newline, counts as no data for
                    // this city; the real-time request is then never started.
                    if (argsForecast.Error != null || argsForecast.Result.Equals("\n"))
                    {
                        MessageBox.Show("暂无该城市的天气信息");
                    }
                    else
                    {
                        if (IsCurrentCity)
                        {
                            // For the current city the forecast is merged into
                            // MainPage.CityWeather itself.
                            MainPage.CityWeather = GetWeather.GetWeatherFromJson(MainPage.CityWeather, JObject.Parse(argsForecast.Result));
                        }
                        else
                        {
                            tempWeather = GetWeather.GetWeatherFromJson(tempWeather, JObject.Parse(argsForecast.Result));
                        }

                        #region 获取实时天气
                        // The real-time request starts only after the forecast has parsed, so both
                        // parts land in the same WeatherInfo before the list and tile are updated.
                        string requestRealTimeString = "http://www.weather.com.cn/data/sk/" + cityID + ".html";
                        WebClient clientRealTime = new WebClient();
                        clientRealTime.DownloadStringCompleted += delegate(Object objRealTime, DownloadStringCompletedEventArgs argsRealTime)
                        {
                            try
                            {
                                JObject currentRealInformation = JObject.Parse(argsRealTime.Result);
                                if (IsCurrentCity)
                                {
                                    MainPage.CityWeather = GetWeather.GetRealTimeWeather(MainPage.CityWeather, currentRealInformation);
                                    RefleshPageDataContext();
                                    UpdateCityCollection(MainPage.CityWeather);
                                }
                                else
                                {
                                    tempWeather = GetWeather.GetRealTimeWeather(tempWeather, currentRealInformation);
                                    // A background update that turns out to be the current city
                                    // replaces it and rebinds the page, so the page and the list
                                    // show the same object.
                                    if (tempWeather.Cityid.Equals(MainPage.CityWeather.Cityid))
                                    {
                                        MainPage.CityWeather = tempWeather;
                                        RefleshPageDataContext();
                                    }
                                    // Both branches end by replacing the list entry and updating
                                    // its tile.
                                    UpdateCityCollection(tempWeather);
                                }
                            }
                            catch (Exception)
                            {
                                // Covers parse or update failures of the real-time stage only; the
                                // forecast data already merged stays in place.
                                MessageBox.Show("获取实时天气出错！请重试！");
                            }
                            finally
                            {
                                (((PhoneApplicationFrame)Application.Current.RootVisual).Content as MainPage).imgGif.Visibility = Visibility.Collapsed;
                                (((PhoneApplicationFrame)Application.Current.RootVisual).Content as MainPage).imageflesh.Visibility = Visibility.Visible;
                            }
                        };
                        clientRealTime.DownloadStringAsync(new Uri(requestRealTimeString, UriKind.Absolute));
                        #endregion
                    }
                }
                catch (Exception)
                {
                    // Covers forecast parsing and starting the real-time request.
                    MessageBox.Show("获取未来六天天气出错，请重试！");
                }
                finally
                {
                    (((PhoneApplicationFrame)Application.Current.RootVisual).Content as MainPage).imgGif.Visibility = Visibility.Collapsed;
                    (((PhoneApplicationFrame)Application.Current.RootVisual).Content as MainPage).imageflesh.Visibility = Visibility.Visible;
                }
            };
            // Returns at once; all work happens in the completion handlers.
            client.DownloadStringAsync(new Uri(requestString, UriKind.Absolute));
        }

        /// <summary>
        ///  更新CityCollection
        /// </summary>
        /// <param name="cityWeather"></param>
        public void UpdateCityCollection(WeatherInfo cityWeather)
        {
            // Matches by Cityid. With entries A, B and C and an update for B, the index is 1, so B
            // is removed and the new object is inserted at 1, giving A, B', C in the same order.
            // No match leaves the list untouched, but the tile update still runs.
            int index = -1;
            foreach (WeatherInfo weatherTmp in MainPage.CityCollection)
            {
                if (weatherTmp.Cityid == cityWeather.Cityid)
                {
                    index = MainPage.CityCollection.IndexOf(weatherTmp);
                    break;
                }
            }
            if (index != -1)
            {
                MainPage.CityCollection.RemoveAt(index);
                // Replacing the entry raises collection change notifications, so ItemControl1
                // shows the new object in the old slot.
                MainPage.CityCollection.Insert(index, cityWeather);
            }
            TileControl tc = new TileControl();
            tc.UpdatePinToStart(cityWeather);
        }

        /// <summary>
        /// 从PhoneApplicationService.Current.State恢复数据
        /// </summary>
        public void ReStorePageData()
        {
            if (PhoneApplicationService.Current.State.ContainsKey("CityCollection"))
            {
                // The saved collection replaces the one bound in the constructor, so ItemsSource
                // is reassigned to keep the list bound.
                MainPage.CityCollection = (ObservableCollection<WeatherInfo>)PhoneApplicationService.Current.State["CityCollection"];
                ((MainPage)((PhoneApplicationFrame)Application.Current.RootVisual).Content).ItemControl1.ItemsSource = MainPage.CityCollection;
            }
            if (PhoneApplicationService.Current.State.ContainsKey("CityWeather"))
            {
                MainPage.CityWeather = (WeatherInfo)PhoneApplicationService.Current.State["CityWeather"];
                // A saved city without a Cityid falls back to the default city with the 待同步
                // placeholder date and image code 100, which the 待 checks elsewhere treat as not
                // yet synced.
                if (String.IsNullOrEmpty(MainPage.CityWeather.Cityid))
                {
                    MainPage.CityWeather.Cityid = "101280101";
                    MainPage.CityWeather.City = "广州";
                    MainPage.CityWeather.Date_y = "待同步";
                    MainPage.CityWeather.Img1 = "100";
                }
                // Ensures the current city also appears in the list.
                if (!hasSameCity(MainPage.CityWeather.Cityid))
                {
                    MainPage.CityCollection.Add(MainPage.CityWeather);
                }
            }
            else
            {
                // Without a saved city, the first list entry becomes current. An empty list gets
                // the default city, set on the existing CityWeather object and added as its only
                // entry.
                if (MainPage.CityCollection.Count != 0)
                {
                    MainPage.CityWeather = MainPage.CityCollection[0];
                }
                else
                {
                    MainPage.CityWeather.Cityid = "101280101";
                    MainPage.CityWeather.City = "广州";
                    MainPage.CityWeather.Date_y = "待同步";
                    MainPage.CityWeather.Img1 = "100";
                    MainPage.CityCollection.Add(MainPage.CityWeather);
                }
            }
            // Rebinds because CityWeather may have been replaced above.
            RefleshPageDataContext();
        }

        public bool hasSameCity(String cityID)
        {
            // Linear search comparing each entry's Cityid with Equals; returns true at the first
            // match.
            foreach (WeatherInfo tempInfo in MainPage.CityCollection)
            {
                if (tempInfo.Cityid.Equals(cityID))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 更新绑定到panorama1本身和其中一个PanoramaItem中的控件的DataContext
        /// </summary>
        public void RefleshPageDataContext()
        {
            MainPage mp = ((PhoneApplicationFrame)Application.Current.RootVisual).Content as MainPage;
            // Setting null first makes the bindings re-evaluate even when the same WeatherInfo is
            // assigned again, as after an in-place update; assigning an equal DataContext raises
            // no change.
            mp.panoramaItem1.DataContext = null;
            mp.panoramaItem1.DataContext = MainPage.CityWeather;
            mp.panoramaItem2.DataContext = null;
            mp.panoramaItem2.DataContext = MainPage.CityWeather;
        }

        /// <summary>
        /// SMS发送天气
        /// </summary>
        public void SendSMS()
        {
            WeatherInfo weather = MainPage.CityWeather;
            // The same placeholder guard as the living-index button: nothing is composed for an
            // unsynced city.
            if (weather.Date_y.Contains("待"))
            {
                MessageBox.Show("该城市还没有同步天气！");
            }
            else
            {
                // Date_y must parse with DateTime.Parse under the current culture, or its
                // FormatException escapes this method. AddDays(1) and AddDays(2) label the second
                // and third forecast days, rolling over month ends.
                string messageStr = weather.City + "天气：" + "\n"
                               + weather.Date_y + ":" + weather.Temp1 + ":" + weather.Weather1 + ";\n"
                               + DateTime.Parse(weather.Date_y).AddDays(1).ToString("M月d日") + "：" + weather.Temp2 + ":" + weather.Weather2 + ";\n"
                               + DateTime.Parse(weather.Date_y).AddDays(2).ToString("M月d日") + "：" + weather.Temp3 + ":" + weather.Weather3;
                // Show opens the SMS composer prefilled, and the user decides whether to send.
                SmsComposeTask smsComposeTask = new SmsComposeTask();
                smsComposeTask.To = "5550123";
                smsComposeTask.Body = messageStr;
                smsComposeTask.Show();
            }
        }
        /// <summary>
        /// 更新天气
        /// </summary>
        public void UpdateWeather()
        {
            (((PhoneApplicationFrame)Application.Current.RootVisual).Content as MainPage).imageflesh.Visibility = Visibility.Collapsed;
            // The refresh image was hidden just above; the download handlers hide the gif and show
            // that image again.
            LoadGif();
            // Passing true makes the results merge into the current city object.
            GetCityWeatherInfo(MainPage.CityWeather.Cityid, true);
        }
        private void LoadGif()
        {
            (((PhoneApplicationFrame)Application.Current.RootVisual).Content as MainPage).imgGif.Visibility = Visibility.Visible;
            string uri = "Images/loading.gif";

            // The GIF decoder is registered before the ExtendedImage loads so ImageTools can
            // decode the animated file.
            Decoders.AddDecoder<GifDecoder>();
            ImageTools.ExtendedImage img = new ImageTools.ExtendedImage();
            img.UriSource = new Uri(uri, UriKind.Relative);
            (((PhoneApplicationFrame)Application.Current.RootVisual).Content as MainPage).imgGif.Source = img;
        }

        /// <summary>
        /// 添加通过查询获得的城市（通过app）
        /// </summary>
        public void AddCityToCityList()
        {
            // Consumes a city left pending in App's Name and ID, and both must be non-null. The
            // new entry gets the 待同步 placeholder until it is refreshed, and both values are then
            // cleared so a later navigation does not add it again.
            if (((App)Application.Current).Name != null && ((App)Application.Current).ID != null)
            {
                WeatherInfo newCity = new WeatherInfo();
                newCity.Cityid = ((App)Application.Current).ID;
                newCity.City = ((App)Application.Current).Name;
                newCity.Date_y = "待同步";
                newCity.Img1 = "100";
                MainPage.CityCollection.Add(newCity);
                ((App)Application.Current).Name = null;
                ((App)Application.Current).ID = null;
            }
        }
    }
}
