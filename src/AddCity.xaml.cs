/*
 * Lets the user pick a place in three levels (province, city, county) and hands the chosen
 * county's text value and name to App before going back, unless the main controller reports it as
 * already listed. Provinces come from the fixed ProvinceList. Picking one loads
 * DataSource/CityCode.xml and shows that province's child elements as city buttons, each carrying
 * its element in Tag. Picking a city shows its county children. buttonPro and buttonCity act as
 * breadcrumbs that reset the fields and rebuild a higher level. The fields proName, cityName,
 * allCityOfPro and allCountyOfCity record the current level; they are saved into the page State on
 * some navigations away and replayed on back navigation.
 */
#pragma warning disable 1591

namespace MinoZa
{
    using System;
    using System.IO.IsolatedStorage;
    using System.Linq;
    using System.Net;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Navigation;
    using System.Xml.Linq;
    using Microsoft.Phone.Controls;
    using Microsoft.Phone.Shell;

    /// <summary>
    /// 添加城市的界面
    /// </summary>
    public partial class AddCity : PhoneApplicationPage
    {
        /// <summary>
        /// 用来Give UI添加新城市
        /// </summary>
        private LinearGradientBrush myBrush;

        /// <summary>
        /// 当前省份名
        /// </summary>
        private string proName;

        /// <summary>
        /// 当前城市名
        /// </summary>
        private string cityName;

        /// <summary>
        /// 某省所有的城市的 目录
        /// </summary>
        private XElement allCityOfPro;

        /// <summary>
        /// 当前城市所有县的目录
        /// </summary>
        private XElement allCountyOfCity;

        public AddCity()
        {
            // A vertical gradient brush running from the top centre to the bottom centre.
            this.myBrush = new LinearGradientBrush()
            {
                EndPoint = new Point(.5, 1),
                StartPoint = new Point(.5, 0)
            };

            this.myBrush.GradientStops = new GradientStopCollection()
            {
                new GradientStop
                {
                    Color = Colors.Black,
                    Offset = 0.0,
                },
                new GradientStop()
                {
                    Color = Color.FromArgb(65, 255, 255, 255),
                    Offset = 0.0,
                }
            };


            // Each name must match a ProvinceName attribute in DataSource/CityCode.xml exactly, or
            // ProvinceButton_Click finds no match and First throws.
            this.ProvinceList = new System.Collections.Generic.List<string>
      {
          "北京","天津","上海","重庆","河北","内蒙古","辽宁","吉林","黑龙江",
          "江苏","浙江","安徽","福建", "江西","山东", "山西","河南","湖北",
          "湖南",  "广东", "广西", "海南",  "四川","云南",  "贵州","西藏", "陕西",  "甘肃",
          "青海","宁夏",  "新疆",  "台湾",  "香港",  "澳门",
      };

            this.proName = string.Empty;

            this.cityName = string.Empty;

            // InitializeComponent creates the named XAML elements, so scrollViewer1, wrapPanel1,
            // buttonPro and buttonCity can only be used after this call.
            this.InitializeComponent();

            this.scrollViewer1.Height = 730;

            this.buttonPro.Visibility = Visibility.Collapsed;

            this.buttonCity.Visibility = Visibility.Collapsed;

            // Handlers are attached once here; the level-loading methods later change only the
            // content, tag and visibility of these two buttons.
            this.buttonPro.Click += new RoutedEventHandler(this.buttonPro_Click);

            this.buttonCity.Click += new RoutedEventHandler(this.buttonCity_Click);
        }

        /// <summary>
        /// 省份名列表
        /// </summary>
        private System.Collections.Generic.List<string> ProvinceList;

        /// <summary>
        /// 返回城市列表
        /// </summary>
        /// <param name="sender">-</param>
        /// <param name="e">-</param>
        private void buttonCity_Click(object sender, RoutedEventArgs e)
        {
            buttonCity.Visibility = Visibility.Collapsed;
            this.cityName = string.Empty;
            this.allCountyOfCity = null;
            // buttonPro.Content still holds the province name and buttonCity.Tag the city list
            // element, both set by LoadCityOfPro, so the city level is rebuilt from memory without
            // reading the XML again; proName and allCityOfPro keep their values.
            this.LoadCityOfPro(this.buttonPro.Content.ToString(), (XElement)this.buttonCity.Tag);
        }

        /// <summary>
        /// 按下省按钮时的触发事件
        /// </summary>
        /// <param name="sender">-</param>
        /// <param name="e">-</param>
        private void buttonPro_Click(object sender, RoutedEventArgs e)
        {
            this.buttonPro.Visibility = Visibility.Collapsed;
            this.buttonCity.Visibility = Visibility.Collapsed;
            this.proName = string.Empty;
            this.cityName = string.Empty;
            this.allCityOfPro = null;
            this.allCountyOfCity = null;

            // All four level fields are cleared before the provinces are shown, so a later save in
            // OnNavigatedFrom stores nothing and a back navigation restarts at the province list.
            this.ShowList(this.ProvinceList);
        }

        /// <summary>
        /// 离开时的执行程序
        /// </summary>
        /// <param name="e">-</param>
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            // When the target URI has no "xaml" in it, the current level is saved into the page
            // State. Otherwise only the refresh flag is handled.
            if (!e.Uri.ToString().Contains("xaml"))
            {
                // Levels saved on an earlier leave are dropped, and empty names and null elements
                // are not stored, so OnNavigatedTo only restores the levels the user is at now.
                this.State.Clear();
                if (!string.IsNullOrEmpty(this.proName))
                {
                    this.State["proName"] = this.proName;
                }

                if (!string.IsNullOrEmpty(this.cityName))
                {
                    this.State["cityName"] = this.cityName;
                }

                if (this.allCityOfPro != null)
                {
                    this.State["allCityOfPro"] = this.allCityOfPro;
                }

                if (this.allCountyOfCity != null)
                {
                    this.State["allCountyOfCity"] = this.allCountyOfCity;
                }
            }
            else
            {
                // ShouldReflesh is true after a launch or after activation without a preserved
                // instance. It is consumed here once: it is set to null and turned into the
                // "refleshMainPage" entry of the application-wide state, so a later leave does not
                // set that entry again.
                if (App.ShouldReflesh == true)
                {
                    App.ShouldReflesh = null;
                    PhoneApplicationService.Current.State["refleshMainPage"]
                        = true;
                }
            }

            base.OnNavigatedFrom(e);
        }

        /// <summary>
        /// 进入时执行的程序
        /// </summary>
        /// <param name="e">-</param>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // A preserved instance (flag set by Application_Activated) still has its controls and
            // fields, so nothing is rebuilt. The flag is reset to null so it applies to one
            // arrival only, and this early return also skips base.OnNavigatedTo.
            if (App.IsDormancy == true)
            {
                App.IsDormancy = null;
                return;
            }
            else
            {
                if (e.NavigationMode == System.Windows.Navigation.NavigationMode.Back)
                {
                    // Without a saved province the user was at the top level, so the province list
                    // is rebuilt. With one, the city and county loads below rebuild the view
                    // instead.
                    if (this.State.ContainsKey("proName"))
                    {
                        this.proName = (string)this.State["proName"];
                    }
                    else
                    {
                        this.ShowList(this.ProvinceList);
                    }

                    if (this.State.ContainsKey("cityName"))
                    {
                        this.cityName = (string)this.State["cityName"];
                    }

                    if (this.State.ContainsKey("allCityOfPro"))
                    {
                        this.allCityOfPro = (XElement)this.State["allCityOfPro"];
                        this.LoadCityOfPro(this.proName, this.allCityOfPro);
                    }

                    // The county list loads after the city list, so when both are saved this
                    // second call clears wrapPanel1 and leaves the county level on screen.
                    // buttonPro and buttonCity.Tag keep the values LoadCityOfPro just set, so both
                    // breadcrumbs still work.
                    if (this.State.ContainsKey("allCountyOfCity"))
                    {
                        this.allCountyOfCity = (XElement)this.State["allCountyOfCity"];
                        this.LoadCountyOfCity(this.cityName, this.allCountyOfCity);
                    }
                }
                else
                {
                    this.ShowList(this.ProvinceList);
                }
            }

            base.OnNavigatedTo(e);
        }

        /// <summary>
        /// 列表
        /// </summary>
        /// <param name="NamesList">要显示的名称列表</param>
        private void ShowList(System.Collections.Generic.List<string> NamesList)
        {
            this.scrollViewer1.Height = 730;
            this.wrapPanel1.Children.Clear();
            Button btn;
            foreach (var item in NamesList)
            {
                btn = new Button()
                {
                    Content = item,
                    Height = 90,
                    Width = 350,
                    FontSize = 32,
                    Style = this.Resources["ButtonStyle1"] as Style,
                };
                btn.Click += new RoutedEventHandler(this.ProvinceButton_Click);
                this.wrapPanel1.Children.Add(btn);
            }

            // The height comes from ProvinceList's count, not NamesList's. Both callers pass
            // ProvinceList, so the two counts match: 34 names give 34 * 90 = 3060.
            this.wrapPanel1.Height = this.ProvinceList.Count * 90;
        }

        /// <summary>
        /// 城市按钮按下去后出的事件
        /// </summary>
        /// <param name="sender">-</param>
        /// <param name="e">-</param>
        private void ProvinceButton_Click(object sender, RoutedEventArgs e)
        {
            // Content is the province name.
            this.proName = ((Button)sender).Content.ToString();

            string cityListName = "DataSource/CityCode.xml";

            // The file is read and parsed again on every province click; nothing is cached between
            // clicks.
            var cityListXML = XElement.Load(cityListName);

            // Where keeps the children whose ProvinceName attribute equals the clicked name, and
            // First takes the first of them. A child without that attribute makes Value throw a
            // NullReferenceException.
            this.allCityOfPro = cityListXML.Elements().Where
                (a => a.Attribute("ProvinceName").Value == this.proName).First();

            this.LoadCityOfPro(this.proName, this.allCityOfPro);
        }

        /// <summary>
        /// 加载含城市列表
        /// </summary>
        /// <param name="proName">当前城市的省份标签</param>
        /// <param name="allCityOfPro">当前城市的XML代码</param>
        private void LoadCityOfPro(string proName, XElement allCityOfPro)
        {
            this.buttonPro.Content = proName;

            // The city list element is kept in buttonCity.Tag so buttonCity_Click can rebuild this
            // level later. buttonPro.Content likewise holds the province name it passes back.
            this.buttonCity.Tag = allCityOfPro;

            this.buttonPro.Visibility = Visibility.Visible;

            // The list area is 730 at province level, 640 here while buttonPro is shown, and 550
            // at county level.
            this.scrollViewer1.Height = 640;
            this.wrapPanel1.Children.Clear();
            Button btn;
            foreach (var cityItem in allCityOfPro.Elements())
            {
                btn = new Button()
                {
                    Content = cityItem.Attribute("CityName").Value,
                    FontSize = 32,
                    Tag = cityItem,
                    Height = 90,
                    Width = 350,
                    Style = this.Resources["ButtonStyle1"] as Style,
                };
                btn.Click += new RoutedEventHandler(this.CityButton_Click);
                this.wrapPanel1.Children.Add(btn);
            }

            // Height is 90 per city, with a floor. Five cities give 450, which is below 540, so
            // the panel is set to 630. Six give exactly 540 and keep it, and twenty give 1800.
            this.wrapPanel1.Height = this.wrapPanel1.Children.Count * 90;
            if (this.wrapPanel1.Height < 540)
            {
                this.wrapPanel1.Height = 630;
            }
        }

        /// <summary>
        /// 城市按了按钮的事件
        /// </summary>
        /// <param name="sender">-</param>
        /// <param name="e">-</param>
        private void CityButton_Click(object sender, RoutedEventArgs e)
        {
            // Tag holds the city's XElement set in LoadCityOfPro; its children are the counties
            // listed next.
            this.allCountyOfCity = (XElement)((Button)sender).Tag;
            this.cityName = ((Button)sender).Content.ToString();

            this.LoadCountyOfCity(this.cityName, this.allCountyOfCity);
        }

        /// <summary>
        /// 加载含系列县的列表
        /// </summary>
        /// <param name="cityName">当前的城市</param>
        /// <param name="allCounty">城市所含县的目录</param>
        private void LoadCountyOfCity(string cityName, XElement allCounty)
        {
            this.buttonCity.Content = cityName;
            this.buttonCity.Visibility = Visibility.Visible;

            this.wrapPanel1.Children.Clear();
            // At county level both breadcrumb buttons are visible, so the list area is the
            // smallest of the three levels.
            this.scrollViewer1.Height = 550;

            Button btn;
            foreach (var countyItem in allCounty.Elements())
            {
                // Tag holds the county element's text content, not the element itself.
                // CountyButton_Click checks that value and hands it to App as ID.
                btn = new Button()
                {
                    Content = countyItem.Attribute("CountyName").Value,
                    Tag = countyItem.Value,
                    FontSize = 32,
                    Height = 90,
                    Width = 350,
                    Style = this.Resources["ButtonStyle1"] as Style,
                };
                btn.Click += new RoutedEventHandler(this.CountyButton_Click);
                this.wrapPanel1.Children.Add(btn);
            }

            // Same sizing as the city level, but the floor is 540. Three counties give 270, which
            // is raised to 540; twelve give 1080.
            this.wrapPanel1.Height = this.wrapPanel1.Children.Count * 90;
            if (this.wrapPanel1.Height < 540)
            {
                this.wrapPanel1.Height = 540;
            }
        }

        /// <summary>
        /// 在按了县按钮后，显示出天气
        /// </summary>
        /// <param name="sender">-</param>
        /// <param name="e">-</param>
        private void CountyButton_Click(object sender, RoutedEventArgs e)
        {
            var ctrl = new Model.MainCtrl();
            // hasSameCity is asked about the county's text value. Only when it returns false are
            // App.ID and App.Name set and the page left; otherwise a message says the city is
            // already in the list and the page stays.
            if (!ctrl.hasSameCity(((Button)sender).Tag.ToString()))
            {
                (App.Current as App).ID = ((Button)sender).Tag.ToString();
                (App.Current as App).Name = ((Button)sender).Content.ToString();

                // Leaving here runs OnNavigatedFrom, where the refresh flag is consumed if the
                // target URI contains "xaml".
                this.NavigationService.GoBack();
            }
            else
            {
                MessageBox.Show("该城市已在列表!");
            }
        }
    }
}
