using System.Linq;
using MinoZa.Model;
using MinoZa.ViewModel;
using Xunit;

namespace MinoZa.Tests
{
    public class LaunchAndRefreshTests
    {
        [Fact]
        public void Launch_ShowsGuangzhouUnsyncedAndListed()
        {
            var phone = Phone.Launched();
            Assert.Contains("TextBlock textBlockCityName \"广州\"", phone.Screen);
            Assert.Contains("TextBlock textBlockDate \"待同步\"", phone.Screen);
            Assert.Equal(new[] { "广州" }, phone.Cities);
        }

        [Fact]
        public void Refresh_MergesForecastAndLiveIntoPageAndCityList()
        {
            // The replies are written before launch, so tapping gifPanel, which refreshes the
            // shown city, finds both. With the default forecast hour, the daytime path fills
            // button10 from temp1 and textBlock6 from temp3. Tapping the city afterwards still
            // shows the refreshed date, so the merged weather is kept in the list entry as well.
            Weather.Put("101280101", Weather.Forecast("101280101", "广州"), Weather.Live());
            var phone = Phone.Launched();
            phone.Host.Tap("gifPanel");
            Assert.Contains("TextBlock textBlockDate \"5月3日\"", phone.Screen);
            Assert.Contains("Button button10 \"21℃~11℃\"", phone.Screen);
            Assert.Contains("TextBlock textBlock6 \"23℃~13℃\"", phone.Screen);
            Assert.Contains("Image imageflesh", phone.Screen);
            phone.Host.Tap("ItemControl1/广州");
            Assert.Contains("TextBlock textBlockDate \"5月3日\"", phone.Screen);
        }

        [Fact]
        public void Refresh_ReportsNoRecordAndBrokenLiveReply()
        {
            // The live reply is not JSON, so the first refresh shows an error. Remove then deletes
            // only the forecast file, which gives the no-record message. The date still reads 待同步
            // after both taps, so neither failed refresh reaches the page.
            Weather.Put("101280101", Weather.Forecast("101280101", "广州"), "{ broken");
            var phone = Phone.Launched();
            phone.Host.Tap("gifPanel");
            Assert.Equal("MessageBox: 获取实时天气出错！请重试！", phone.LastShown);
            Weather.Remove("101280101");
            phone.Host.Tap("gifPanel");
            Assert.Equal("MessageBox: 暂无该城市的天气信息", phone.LastShown);
            Assert.Contains("TextBlock textBlockDate \"待同步\"", phone.Screen);
            Assert.Contains("Image imageflesh", phone.Screen);
        }
    }

    public class AddCityTests
    {
        /// <summary>
        /// All 34 provinces, in the exact order the browse page must list them.
        /// </summary>
        private static readonly string[] Provinces =
        {
            "北京", "天津", "上海", "重庆", "河北", "内蒙古", "辽宁", "吉林", "黑龙江", "江苏", "浙江", "安徽", "福建", "江西",
            "山东", "山西", "河南", "湖北", "湖南", "广东", "广西", "海南", "四川", "云南", "贵州", "西藏", "陕西", "甘肃",
            "青海", "宁夏", "新疆", "台湾", "香港", "澳门",
        };

        [Fact]
        public void Browse_EveryProvinceOpensAndBreadcrumbsGoBack()
        {
            var phone = Phone.Launched();
            phone.Host.Tap("buttonAddCityBySelect");
            Assert.Equal(Provinces, phone.Under("WrapPanel wrapPanel1"));
            foreach (string province in Provinces)
            {
                phone.Host.Tap("wrapPanel1/" + province);
                Assert.Contains("Button buttonPro \"" + province + "\"", phone.Screen);
                Assert.NotEmpty(phone.Under("WrapPanel wrapPanel1"));
                // buttonPro is the province breadcrumb, and it must return to the province list
                // for the next turn of the loop.
                phone.Host.Tap("buttonPro");
            }
            phone.Host.Tap("wrapPanel1/广东");
            phone.Host.Tap("wrapPanel1/广州");
            Assert.Contains("Button buttonCity \"广州\"", phone.Screen);
            // buttonCity steps back from the county level to 广东's city level, whose list the test
            // expects to hold 广州 alone.
            phone.Host.Tap("buttonCity");
            Assert.DoesNotContain("buttonCity", phone.Screen);
            Assert.Equal(new[] { "广州" }, phone.Under("WrapPanel wrapPanel1"));
        }

        [Fact]
        public void Browse_CountyIsListedOnMainPage()
        {
            var phone = Phone.Launched();
            // Browsed counties are appended after 广州 in the order they were added, and the main
            // page comes back on its 城市 item.
            phone.AddBySelect("北京", "北京", "北京");
            phone.AddBySelect("上海", "上海", "上海");
            Assert.Equal(new[] { "广州", "北京", "上海" }, phone.Cities);
            Assert.Contains("PanoramaItem panoramaItem3 \"城市\" (shown)", phone.Screen);
        }

        [Fact]
        public void Browse_ListedCountyIsRefused()
        {
            var phone = Phone.Launched();
            phone.AddBySelect("广东", "广州", "广州");
            Assert.Equal("MessageBox: 该城市已在列表!", phone.LastShown);
            // The screen text starts with the page name, so this checks that the user is left on
            // AddCity after the refusal.
            Assert.StartsWith("AddCity", phone.Screen);
        }

        [Fact]
        public void Query_TypedMatchIsListed()
        {
            var phone = Phone.Launched();
            phone.Host.Tap("buttonAddCityByQuery");
            phone.Host.Type("textBox1", "BJ");
            phone.Host.Tap("北京 - 北京");
            Assert.Equal(new[] { "广州", "北京" }, phone.Cities);
        }

        [Theory]
        [InlineData("北京")]
        [InlineData("beij")]
        [InlineData("bj")]
        [InlineData(" BJ ")]
        public void Query_MatchesNamePinyinAndInitials(string typed)
        {
            var phone = Phone.Launched();
            phone.Host.Tap("buttonAddCityByQuery");
            phone.Host.Type("textBox1", typed);
            Assert.Equal(new[] { "北京 - 北京" }, phone.Under("ListBox listBox1"));
            Assert.DoesNotContain("ItemControl1", phone.Screen);
            Assert.DoesNotContain("textBlock1", phone.Screen);
        }

        [Fact]
        public void Query_NoMatchIsEmptyAndClearingBringsPopularCitiesBack()
        {
            var phone = Phone.Launched();
            phone.Host.Tap("buttonAddCityByQuery");
            phone.Host.Type("textBox1", "xyz");
            // A query with no match still shows the list box, empty. Clearing the text hides the
            // list box and brings the popular cities back.
            Assert.Contains("ListBox listBox1", phone.Screen);
            Assert.Empty(phone.Under("ListBox listBox1"));
            phone.Host.Type("textBox1", "");
            Assert.DoesNotContain("listBox1", phone.Screen);
            Assert.DoesNotContain("textBlock1", phone.Screen);
            Assert.Contains("上海", phone.Under("ItemsControl ItemControl1"));
        }

        [Fact]
        public void Query_PopularCityIsListedAndListedCitiesAreRefused()
        {
            var phone = Phone.Launched();
            phone.Host.Tap("buttonAddCityByQuery");
            phone.Host.Tap("上海");
            Assert.Equal(new[] { "广州", "上海" }, phone.Cities);
            phone.Host.Tap("buttonAddCityByQuery");
            // The same city is refused both from the popular list and from a typed match. This
            // leaves exactly two messages, with the query page still open.
            phone.Host.Tap("上海");
            Assert.Equal("MessageBox: 该城市已在列表!", phone.LastShown);
            phone.Host.Type("textBox1", "gz");
            phone.Host.Tap("广州 - 广东");
            Assert.Equal(2, phone.Host.Shown.Count(s => s == "MessageBox: 该城市已在列表!"));
            Assert.StartsWith("AddCityByQuery", phone.Screen);
        }
    }

    public class CityListTests
    {
        [Fact]
        public void TappedCityIsShownOnToday()
        {
            var phone = Phone.Launched();
            phone.AddBySelect("北京", "北京", "北京");
            phone.Host.Tap("北京");
            Assert.Contains("TextBlock textBlockCityName \"北京\"", phone.Screen);
            Assert.Contains("PanoramaItem panoramaItem1 \"今天\" (shown)", phone.Screen);
        }

        [Fact]
        public void MenuRefresh_ReplacesEntryAndShowsItOnlyForTheShownCity()
        {
            Weather.Put("101010100", Weather.Forecast("101010100", "北京"), Weather.Live());
            Weather.Put("101280101", Weather.Forecast("101280101", "广州"), Weather.Live());
            var phone = Phone.Launched();
            phone.AddBySelect("北京", "北京", "北京");
            // Refreshing 北京 from its held menu updates only its list entry, because 广州 is the
            // shown city and the page stays unsynced. Refreshing 广州 updates the page, and tapping
            // 北京 then shows the weather stored by its earlier refresh.
            phone.Host.Hold("北京");
            phone.Host.Tap("更新天气");
            Assert.Contains("TextBlock textBlockDate \"待同步\"", phone.Screen);
            phone.Host.Hold("广州");
            phone.Host.Tap("更新天气");
            Assert.Contains("TextBlock textBlockDate \"5月3日\"", phone.Screen);
            phone.Host.Tap("北京");
            Assert.Contains("TextBlock textBlockCityName \"北京\"", phone.Screen);
            Assert.Contains("TextBlock textBlockDate \"5月3日\"", phone.Screen);
        }

        [Fact]
        public void Pin_RefreshUpdatesTileAndDeleteRemovesCityAndTile()
        {
            Weather.Put("101010100", Weather.Forecast("101010100", "北京"), Weather.Live());
            var phone = Phone.Launched();
            phone.AddBySelect("北京", "北京", "北京");
            phone.Host.Hold("北京");
            phone.Host.Tap("固定到开始屏幕");
            // A pinned tile links to the main page with the city id and shows the city, the date,
            // and the temperature with the weather. While the city is unsynced, the last part is
            // empty.
            Assert.Equal("Tile /MainPage.xaml?id=101010100: 北京 | 待同步 | \n", phone.Host.TileList());
            phone.Host.Hold("北京");
            phone.Host.Tap("更新天气");
            Assert.Equal("Tile /MainPage.xaml?id=101010100: 北京 | 5月3日 | 21℃~11℃ 天气1\n", phone.Host.TileList());
            phone.Host.Hold("北京");
            phone.Host.Tap("删除");
            Assert.Equal(new[] { "广州" }, phone.Cities);
            // Deleting the city also removes its tile, which leaves the tile list empty.
            Assert.Equal("", phone.Host.TileList());
        }

        [Fact]
        public void LaunchWithTileUri_ShowsThatCity()
        {
            var phone = Phone.Launched();
            phone.AddBySelect("北京", "北京", "北京");
            phone.Host.Back();
            // A new Phone on the same storage acts as a fresh start, and the id in the launch uri
            // picks the city to show.
            var again = new Phone(phone.Storage);
            again.Host.Launch("/MainPage.xaml?id=101010100");
            Assert.Contains("TextBlock textBlockCityName \"北京\"", again.Screen);
        }
    }

    public class ShareAndIndexTests
    {
        private static Phone Refreshed()
        {
            Weather.Put("101280101", Weather.Forecast("101280101", "广州"), Weather.Live());
            var phone = Phone.Launched();
            phone.Host.Tap("gifPanel");
            return phone;
        }

        [Fact]
        public void Sms_HandsTheComposerThreeDays()
        {
            var phone = Refreshed();
            phone.Host.Tap("buttonSms");
            // The expected text must match character for character, including the ASCII colon
            // after the first date and the full-width colons after the next two.
            Assert.Equal("SMS to 5550123:\n广州天气：\n5月3日:21℃~11℃:天气1;\n5月4日：22℃~12℃:天气2;\n5月5日：23℃~13℃:天气3",
                phone.LastShown);
        }

        [Fact]
        public void LivingIndex_ShowsIndicesAndBothButtonsClose()
        {
            var phone = Refreshed();
            phone.Host.Tap("buttonLivingIndex");
            var shown = phone.Under("PopupDemo");
            // The popup shows a title, then seven label and value pairs in a fixed order, then the
            // two buttons. 舒适度指数 pairs with the co value.
            Assert.Equal(new[] { "生活指数", "洗车指数", "指数xc", "紫外线强度", "指数uv", "过敏指数", "指数ag", "晨练指数", "指数cl",
                "晾晒指数", "指数ls", "舒适度指数", "指数co", "旅游指数", "指数tr", "确定", "取消" }, shown);
            phone.Host.Tap("OKButton");
            Assert.DoesNotContain("[open]", phone.Screen);
            phone.Host.Tap("buttonLivingIndex");
            phone.Host.Tap("CancelButton");
            Assert.DoesNotContain("[open]", phone.Screen);
        }

        [Fact]
        public void UnsyncedCity_RefusesSmsAndLivingIndex()
        {
            var phone = Phone.Launched();
            phone.Host.Tap("buttonSms");
            Assert.Equal("MessageBox: 该城市还没有同步天气！", phone.LastShown);
            phone.Host.Tap("buttonLivingIndex");
            // Exactly two messages and no open popup show that both buttons refuse before doing
            // anything else.
            Assert.Equal(new[] { "MessageBox: 该城市还没有同步天气！", "MessageBox: 该城市还没有同步天气！" }, phone.Host.Shown);
            Assert.DoesNotContain("[open]", phone.Screen);
        }
    }

    public class KeepPlaceTests
    {
        [Fact]
        public void CloseAndLaunchAgain_BringsBackCitiesAndShownCity()
        {
            var phone = Phone.Launched();
            phone.AddBySelect("北京", "北京", "北京");
            phone.Host.Tap("北京");
            // Back closes the app, and the relaunched phone on the same storage must restore both
            // the city list and the last shown city.
            phone.Host.Back();
            var again = new Phone(phone.Storage);
            again.Host.Launch();
            Assert.Equal(new[] { "广州", "北京" }, again.Cities);
            Assert.Contains("TextBlock textBlockCityName \"北京\"", again.Screen);
        }

        [Fact]
        public void Tombstoned_AddCityAndQueryComeBackWhereTheUserLeft()
        {
            var phone = Phone.Launched();
            phone.Host.Tap("buttonAddCityBySelect");
            phone.Host.Tap("wrapPanel1/上海");
            phone.Host.Tap("wrapPanel1/上海");
            string counties = phone.Screen;
            phone.Host.Home();
            // Resume(true) rebuilds the app from saved state. The county list must reappear
            // unchanged, and later the typed query with its results must as well.
            phone.Host.Resume(true);
            Assert.Equal(counties, phone.Screen);
            phone.Host.Tap("wrapPanel1/上海");
            Assert.Equal(new[] { "广州", "上海" }, phone.Cities);

            phone.Host.Tap("buttonAddCityByQuery");
            phone.Host.Type("textBox1", "tj");
            phone.Host.Home();
            phone.Host.Resume(true);
            Assert.Contains("TextBox textBox1 \"tj\"", phone.Screen);
            phone.Host.Tap("天津 - 天津");
            Assert.Equal(new[] { "广州", "上海", "天津" }, phone.Cities);
        }

        [Fact]
        public void Dormant_ReturnsToTheSamePage()
        {
            var phone = Phone.Launched();
            phone.Host.Tap("buttonAddCityBySelect");
            phone.Host.Tap("wrapPanel1/北京");
            string cities = phone.Screen;
            phone.Host.Home();
            // Resume(false) keeps the app in memory, and it must come back on the same city list.
            phone.Host.Resume(false);
            Assert.Equal(cities, phone.Screen);
            phone.Host.Tap("wrapPanel1/北京");
            phone.Host.Tap("wrapPanel1/北京");
            Assert.Equal(new[] { "广州", "北京" }, phone.Cities);
        }
    }

    public class PublicCallTests
    {
        [Fact]
        public void GetNetStates_NamesThisMachinesConnection()
        {
            var working = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces()
                .FirstOrDefault(n => n.OperationalStatus == System.Net.NetworkInformation.OperationalStatus.Up
                    && n.NetworkInterfaceType != System.Net.NetworkInformation.NetworkInterfaceType.Loopback);
            // The expected name comes from the first working non-loopback interface. For any type
            // other than wireless or Ethernet, it falls back to the call's own result, so the test
            // then only checks that two calls agree.
            string expected = working == null ? "None"
                : working.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Wireless80211 ? "WiFi"
                : working.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Ethernet ? "Ethernet"
                : null;
            Assert.Equal(expected ?? MainCtrl.GetNetStates(), MainCtrl.GetNetStates());
        }

        [Fact]
        public void MainViewModel_NotifiesOnlyForADifferentWeather()
        {
            var model = new MainViewModel();
            // A new model starts with a non-null weather, and assigning the same instance twice
            // raises exactly one CurrentWeather notification.
            Assert.NotNull(model.CurrentWeather);
            var raised = new System.Collections.Generic.List<string>();
            model.PropertyChanged += (sender, e) => raised.Add(e.PropertyName);
            var weather = new WeatherInfo();
            model.CurrentWeather = weather;
            model.CurrentWeather = weather;
            Assert.Equal(new[] { "CurrentWeather" }, raised);
        }
    }
}
