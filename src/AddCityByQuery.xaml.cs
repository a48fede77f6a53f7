/*
 * Lets the user pick a city by typing its name, its full pinyin or its pinyin initials, or by
 * tapping one of a fixed list of popular cities. The full city list is read once from a
 * tab-separated resource file when the page is built. Each text change normalizes the query and
 * refilters that list into one shared result collection, and a non-empty query swaps the
 * popular-city grid for the result grid. A chosen city is refused if hasSameCity reports it;
 * otherwise its ID and name go onto the App object and the page navigates back.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Collections.ObjectModel;
using MinoZa.Model;

namespace MinoZa
{
    public partial class AddCityByQuery : PhoneApplicationPage
    {
        /// <summary>
        /// Every row of the resource file, loaded once in the constructor and scanned in full on
        /// each query.
        /// </summary>
        private ObservableCollection<Count> AllCountList;
       
        /// <summary>
        /// The single result collection, reused for every query and bound to listBox1 only while it
        /// has at least one match.
        /// </summary>
        private ObservableCollection<Count> showItem;
        public AddCityByQuery()
        {
            InitializeComponent();
            // showItem must exist before any TextChanged can reach GetListboxItemByText, which
            // clears it without a null check.
            showItem = new ObservableCollection<Count>();
            // Reads the whole resource file up front, so a malformed line fails page construction
            // rather than a later search.
            AllCountList = GetCityIDMappingList();
            // The popular cities are a separate hard-coded list; typing never searches them, only
            // AllCountList.
            ItemControl1.ItemsSource = GetFamousCities();
            
            this.textBox1.TextChanged += new TextChangedEventHandler(textBox1_TextChanged);
            this.textBox1.GotFocus+=new RoutedEventHandler(textBox1_GotFocus);
            this.textBox1.LostFocus += new RoutedEventHandler(textBox1_LostFocus);

            this.listBox1.MouseLeftButtonDown += new MouseButtonEventHandler(listBox1_MouseLeftButtonDown);
   
        }
        #region 将鼠标按下事件延展到ListBox的空区域
         /// <summary>
         /// Focusing the list takes focus away from textBox1, so its LostFocus handler runs and the
         /// hint can reappear if the box is empty.
         /// </summary>
         private void listBox1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.listBox1.Focus();
        }
        #endregion
        /// <summary>
        /// textBlock1 acts as a hint over the search box: it is shown only while the box is both
        /// empty and unfocused.
        /// </summary>
        private void textBox1_LostFocus(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(textBox1.Text))
                this.textBlock1.Visibility = Visibility.Visible;
        }

        private void textBox1_GotFocus(object sender, RoutedEventArgs e)
        {
            this.textBlock1.Visibility = Visibility.Collapsed;
        }
     #region 更新ListBox(按输入的条件)
        /// <summary>
        /// Expects text already trimmed and lowercased, as done by textBox1_TextChanged and
        /// OnNavigatedTo.
        /// </summary>
        private void GetListboxItemByText(string text)
        {
            try
            {
                if (string.IsNullOrEmpty(text))
                {
                    listBox1.ItemsSource = null;
                    // Checking focus keeps the hint hidden when the user clears the box while
                    // still typing in it.
                    if (FocusManager.GetFocusedElement() != textBox1)
                        this.textBlock1.Visibility = Visibility.Visible;
                    gridFamousCity.Visibility = Visibility.Visible;
                    gridShowQueryCity.Visibility = Visibility.Collapsed;
                }
                else
                {
                    gridFamousCity.Visibility = Visibility.Collapsed;
                    gridShowQueryCity.Visibility = Visibility.Visible;
                    this.textBlock1.Visibility = Visibility.Collapsed;

                    // Cleared and refilled in place, so while listBox1 is bound to it the list
                    // updates through collection notifications.
                    showItem.Clear();
                    foreach (Count item in AllCountList)
                    {
                        // Prefix match on three fields. CountName is compared to the query as-is,
                        // while Pinyin and ShortPinyin are lowercased here to match the lowercased
                        // query. Example: typing " BJ " becomes "bj", which matches a row whose
                        // ShortPinyin is "bj" or "BJ", or whose Pinyin starts with "bj".
                        if (item.CountName.StartsWith(text)
                            || item.Pinyin.ToLower().StartsWith(text)
                            || item.ShortPinyin.ToLower().StartsWith(text)
                            )
                        {
                            showItem.Add(item);
                        }
                    }

                    // With no matches the list is unbound instead of being bound to the empty
                    // collection, so it shows nothing.
                    if (showItem.Count == 0)
                    {
                        listBox1.ItemsSource = null;
                    }
                    else
                    {
                        listBox1.ItemsSource = showItem;
                    }
                }
            }
            catch (Exception)
            {

                throw;
            }       
        }
     #endregion

        #region 文本改变时,在下方更新
        private void textBox1_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Trimming and lowercasing here means "  XiAn " is filtered as "xian".
            string ReceiveText = textBox1.Text.Trim().ToLower();
            GetListboxItemByText(ReceiveText);
        }
        #endregion

 #region  读完城市ID文件并返回ObservableCollection<Count>
        private ObservableCollection<Count> GetCityIDMappingList()
        {
            ObservableCollection<Count> temp = new ObservableCollection<Count>();
            // Loaded as an embedded resource of the MinoZa assembly. A missing file throws here,
            // when the page is constructed.
            using (Stream stream = Application.GetResourceStream(new System.Uri("/MinoZa;component/AllCityNameAndID2.txt", UriKind.Relative)).Stream)// 打开文件  
            {
                // Decodes the resource as UTF-8 and reads it line by line until ReadLine returns
                // null at the end of the stream.
                StreamReader reader = new StreamReader(stream, System.Text.Encoding.UTF8);
                string line = string.Empty;
                while ((line = reader.ReadLine()) != null)
                {
                    // Each line needs at least six tab-separated fields: 0 ID, 1 name, 2 pinyin, 3
                    // pinyin initials, 5 province. Field 4 is not read. A line with fewer than six
                    // fields, including a blank line, throws IndexOutOfRangeException.
                    string[] strTemp = line.Split('\t');
                    temp.Add(new Count { CountID = strTemp[0], CountName = strTemp[1], Pinyin = strTemp[2], ShortPinyin = strTemp[3], ProvinceName = strTemp[5] });

                }
            }
            return temp;
        }       
        #endregion
    /* 添加按钮*/
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var ctrl = new MainCtrl();

            // The Count comes from the clicked button's DataContext. If hasSameCity reports its
            // ID, a message is shown and the page stays open.
            if (!ctrl.hasSameCity(((sender as Button).DataContext as Count).CountID))
            {
                (Application.Current as App).ID = ((sender as Button).DataContext as Count).CountID;             
                (Application.Current as App).Name = ((sender as Button).DataContext as Count).CountName;
                // The choice is handed back only through the App object's ID and Name, set just
                // before going back.
                NavigationService.GoBack();
            }
            else
            {
                MessageBox.Show("该城市已在列表!");
            }

        }
    /* 添加城市*/
        private void listBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Unbinding or clearing the list can raise SelectionChanged with nothing selected;
            // such events are ignored.
            if ((sender as ListBox).SelectedItem == null)
                return;
            var ctrl = new MainCtrl();
            // Same duplicate check and hand-back through App as Button_Click, using the selected
            // result row.
            if (!ctrl.hasSameCity(((sender as ListBox).SelectedItem as Count).CountID))
            {
                (Application.Current as App).ID = ((sender as ListBox).SelectedItem as Count).CountID;
                (Application.Current as App).Name = ((sender as ListBox).SelectedItem as Count).CountName;
                NavigationService.GoBack();
            }          
            else
            {
                MessageBox.Show("该城市已在列表!");
            }
        }

        #region 重写 OnNavigatedTo
        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            // "TextBox_Text" exists only if OnNavigatedFrom saved it on leaving the app. An empty
            // saved value leaves the popular-city view in place.
            if (this.State.Keys.Contains("TextBox_Text")
                && !string.IsNullOrEmpty(this.State["TextBox_Text"].ToString()))
            {
                textBox1.Text = this.State["TextBox_Text"].ToString();
                this.textBlock1.Visibility = Visibility.Collapsed;
                // Applies the same normalization as textBox1_TextChanged before refiltering, so
                // the restored query shows the same results.
                GetListboxItemByText(textBox1.Text.Trim().ToLower());
            }
        }  
        #endregion

        #region 重写 OnNavigatedFrom
        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            // A destination URI without "xaml" is treated as leaving the app, so the query text is
            // kept in page State for OnNavigatedTo to restore.
            if (e.Uri.ToString().Contains("xaml")==false)
            {
                this.State["TextBox_Text"] = textBox1.Text;
            }
            else
            {
                // For navigation within the app, a true ShouldReflesh is consumed: it is reset to
                // null and turned into an application-wide "refleshMainPage" entry, so it is
                // passed on once.
                if (App.ShouldReflesh==true)
                {
                    App.ShouldReflesh = null;                    
                    PhoneApplicationService.Current.State["refleshMainPage"] = true;
                }          
            }
            base.OnNavigatedFrom(e);
        }        
        #endregion  

        #region 生成热门城市数据
        /// <summary>
        /// Builds a fresh list on each call. It is used only as the source of ItemControl1, which
        /// is shown while the search box is empty.
        /// </summary>
        private ObservableCollection<Count> GetFamousCities()
        {
            ObservableCollection<Count> temp = new ObservableCollection<Count>();
            temp.Add(new Count { CountName = "西沙", ShortPinyin = "xs", Pinyin = "xisha", ProvinceName = "海南", CountID = "101310217" });
            temp.Add(new Count { CountName = "南沙", ShortPinyin = "ns", Pinyin = "nansha", ProvinceName = "海南", CountID = "101310220" });
            temp.Add(new Count { CountName = "中沙", ShortPinyin = "zs", Pinyin = "zhongsha", ProvinceName = "海南", CountID = "101310229" });
            temp.Add(new Count { CountName = "黄岩岛", ShortPinyin = "hyd", Pinyin = "huangyandao", ProvinceName = "海南", CountID = "101310223" });
            temp.Add(new Count { CountName = "钓鱼岛", ShortPinyin = "dyd", Pinyin = "diaoyudao", ProvinceName = "台湾", CountID = "" });

            temp.Add(new Count { CountName = "北京", ShortPinyin = "bj", Pinyin = "beijing", ProvinceName = "北京", CountID = "101010100" });
            temp.Add(new Count { CountName = "天津", ShortPinyin = "tj", Pinyin = "tianjin", ProvinceName = "天津", CountID = "101030100" });
            temp.Add(new Count { CountName = "上海", ShortPinyin = "sh", Pinyin = "shanghai", ProvinceName = "上海", CountID = "101020100" });
            temp.Add(new Count { CountName = "重庆", ShortPinyin = "cq", Pinyin = "chongqing", ProvinceName = "重庆", CountID = "101040100" });
            temp.Add(new Count { CountName = "哈尔滨", ShortPinyin = "heb", Pinyin = "haerbin", ProvinceName = "黑龙江", CountID = "101050101" });
            temp.Add(new Count { CountName = "长春", ShortPinyin = "cc", Pinyin = "changchun", ProvinceName = "吉林", CountID = "101060101" });
            temp.Add(new Count { CountName = "沈阳", ShortPinyin = "sy", Pinyin = "shenyang", ProvinceName = "辽宁", CountID = "101070101" });
            temp.Add(new Count { CountName = "呼和浩特", ShortPinyin = "hhht", Pinyin = "huhehaote", ProvinceName = "内蒙古", CountID = "101080101" });
            temp.Add(new Count { CountName = "石家庄", ShortPinyin = "sjz", Pinyin = "shijiazhuang", ProvinceName = "河北", CountID = "101090101" });
            temp.Add(new Count { CountName = "太原", ShortPinyin = "ty", Pinyin = "taiyuan", ProvinceName = "山西", CountID = "101100101" });
            temp.Add(new Count { CountName = "西安", ShortPinyin = "xa", Pinyin = "xian", ProvinceName = "陕西", CountID = "101110101" });
            temp.Add(new Count { CountName = "济南", ShortPinyin = "jn", Pinyin = "jinan", ProvinceName = "山东", CountID = "101120101" });
            temp.Add(new Count { CountName = "乌鲁木齐", ShortPinyin = "wlmq", Pinyin = "wulumuqi", ProvinceName = "新疆", CountID = "101130101" });
            temp.Add(new Count { CountName = "拉萨", ShortPinyin = "ls", Pinyin = "lasa", ProvinceName = "西藏", CountID = "101140101" });
            temp.Add(new Count { CountName = "西宁", ShortPinyin = "xn", Pinyin = "xining", ProvinceName = "青海", CountID = "101150101" });
            temp.Add(new Count { CountName = "兰州", ShortPinyin = "lz", Pinyin = "lanzhou", ProvinceName = "甘肃", CountID = "101160101" });
            temp.Add(new Count { CountName = "银川", ShortPinyin = "yc", Pinyin = "yinchuan", ProvinceName = "宁夏", CountID = "101170101" });
            temp.Add(new Count { CountName = "郑州", ShortPinyin = "zz", Pinyin = "zhengzhou", ProvinceName = "河南", CountID = "101180101" });
            temp.Add(new Count { CountName = "南京", ShortPinyin = "nj", Pinyin = "nanjing", ProvinceName = "江苏", CountID = "101190101" });
            temp.Add(new Count { CountName = "武汉", ShortPinyin = "wh", Pinyin = "wuhan", ProvinceName = "湖北", CountID = "101200101" });
            temp.Add(new Count { CountName = "杭州", ShortPinyin = "hz", Pinyin = "hangzhou", ProvinceName = "浙江", CountID = "101210101" });
            temp.Add(new Count { CountName = "合肥", ShortPinyin = "hf", Pinyin = "hefei", ProvinceName = "安徽", CountID = "101220101" });
            temp.Add(new Count { CountName = "福州", ShortPinyin = "fz", Pinyin = "fuzhou", ProvinceName = "福建", CountID = "101230101" });
            temp.Add(new Count { CountName = "南昌", ShortPinyin = "nc", Pinyin = "nanchang", ProvinceName = "江西", CountID = "101240101" });
            temp.Add(new Count { CountName = "长沙", ShortPinyin = "cs", Pinyin = "changsha", ProvinceName = "湖南", CountID = "101250101" });
            temp.Add(new Count { CountName = "贵阳", ShortPinyin = "gy", Pinyin = "guiyang", ProvinceName = "贵州", CountID = "101260101" });
            temp.Add(new Count { CountName = "成都", ShortPinyin = "cd", Pinyin = "chengdu", ProvinceName = "四川", CountID = "101270101" });
            temp.Add(new Count { CountName = "广州", ShortPinyin = "gz", Pinyin = "guangzhou", ProvinceName = "广东", CountID = "101280101" });
            temp.Add(new Count { CountName = "昆明", ShortPinyin = "km", Pinyin = "kunming", ProvinceName = "云南", CountID = "101290101" });
            temp.Add(new Count { CountName = "南宁", ShortPinyin = "nn", Pinyin = "nanning", ProvinceName = "广西", CountID = "101300101" });
            temp.Add(new Count { CountName = "海口", ShortPinyin = "hk", Pinyin = "haikou", ProvinceName = "海南", CountID = "101310101" });
            temp.Add(new Count { CountName = "香港", ShortPinyin = "xg", Pinyin = "hongkong", ProvinceName = "香港", CountID = "101320101" });
            temp.Add(new Count { CountName = "澳门", ShortPinyin = "am", Pinyin = "macao", ProvinceName = "澳门", CountID = "101330101" });
            temp.Add(new Count { CountName = "台北", ShortPinyin = "tb", Pinyin = "taibeixian", ProvinceName = "台湾", CountID = "101340101" });
            return temp;
        }    
        #endregion

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
/*城市结构体*/
    public class Count
    {
        public string CountID { get; set; }
        public string CountName { get; set; }
        public string Pinyin { get; set; }
        public string ShortPinyin { get; set; }
        public string ProvinceName { get; set; }
        /// <summary>
        /// Formats as name, " - ", province; the 西安 entry gives "西安 - 陕西".
        /// </summary>
        public override string ToString()
        {
            return CountName + " - " + ProvinceName;
        }
    }
}
