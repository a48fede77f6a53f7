/*
 * Sets up the application and its phone navigation frame, and keeps state shared with the pages.
 * The static nullable flags IsDormancy and ShouldReflesh are set by lifecycle events and cleared
 * by the page that reads them. ID and Name carry the chosen city from AddCity to the page it
 * returns to. The entries "CityWeather" and "CityCollection" are copied from
 * IsolatedStorageSettings into PhoneApplicationService state at launch and copied back on
 * deactivation and closing. This keeps them in memory while running and in settings between runs.
 */
#pragma warning disable 1591

namespace MinoZa
{
    using System;
    using System.Diagnostics;
    using System.Resources;
    using System.Windows;
    using System.Windows.Markup;
    using System.Windows.Navigation;
    using Microsoft.Phone.Controls;
    using Microsoft.Phone.Shell;
    using System.IO.IsolatedStorage;
    using System.Diagnostics.CodeAnalysis;

    public partial class App : Application
    {
        /// <summary>
        /// 表示App已经被激活的标识
        /// 如果被激活（从休眠状态进入）则为true
        /// </summary>
        public static bool? IsDormancy = null;

        /// <summary>
        /// 表示应该刷新
        /// true时，进主页就Reflesh
        /// </summary>
        public static bool? ShouldReflesh = null;

        /// <summary>
        /// 当前城市的ID
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// 当前城市的Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 返回一个手机程序架构
        /// </summary>
        public PhoneApplicationFrame RootFrame { get; private set; }

        /// <summary>
        /// 独立储存设置
        /// </summary>
        public IsolatedStorageSettings IsoSetting = IsolatedStorageSettings.ApplicationSettings;

        /// <summary>
        /// 构造函数
        /// </summary>
        public App()
        {
            // 全局处理未捕获的异常。
            base.UnhandledException += new EventHandler<ApplicationUnhandledExceptionEventArgs>
                (this.Application_UnhandledException);

            // 标准 Silverlight 初始化
            this.InitializeComponent();

            // 特定于手机的初始化
            this.InitializePhoneApplication();

            // 显示图形分析信息
            // 如果应用程序是在调试器下运行。
            // 要显示 CPU 使用率和每帧计时信息，请选择“调试|Silverlight|启用帧速率计数器”
            if (Debugger.IsAttached)
            {
                // 不显示帧速率计数器。
                Application.Current.Host.Settings.EnableFrameRateCounter = false;

                // 通过禁用锁定屏幕对电源的需求来防止设备禁用锁定屏幕。使用下列语句可有助于在测试应用程序时避免显示锁定屏幕。
                PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Disabled;
            }
        }

        // 应用程序启动(例如，从“开始”菜单启动)时执行的代码
        // 此代码在重新激活应用程序时不执行
        /// <summary>
        /// 应用程序开启时执行的程序
        /// </summary>
        /// <param name="sender">-</param>
        /// <param name="e">-</param>
        [SuppressMessage("Microsoft.Design", "CA1062:验证公共方法的所有引用参数",
            Justification = "Environment.")]
        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
            // A fresh launch always asks for a refresh. AddCity turns this flag into the
            // "refleshMainPage" state entry when it navigates away with a URI containing "xaml".
            ShouldReflesh = true;

            // Each key is copied only when it is present and not null. On a first run the state
            // gets neither entry, and the ContainsKey checks in Deactivated and Closing then skip
            // writing it.
            if (IsoSetting.Contains("CityWeather") && IsoSetting["CityWeather"] != null)
            {
                PhoneApplicationService.Current.State["CityWeather"]
                    = IsoSetting["CityWeather"];
            }

            if (IsoSetting.Contains("CityCollection") && IsoSetting["CityCollection"] != null)
            {
                PhoneApplicationService.Current.State["CityCollection"]
                    = IsoSetting["CityCollection"];
            }
        }

        // 应用程序激活(被调入前台)时执行的代码
        // 此代码在首次启动应用程序时不执行
        /// <summary>
        /// 应用程序被激活(试装上)时执行的代码
        /// </summary>
        /// <param name="sender">-</param>
        /// <param name="e">-</param>
        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
            // 看是否从休眠状态被调入的
            if (e.IsApplicationInstancePreserved)
            {
                // A preserved instance keeps its pages in memory. AddCity.OnNavigatedTo sees this
                // flag, resets it to null and skips rebuilding its lists.
                IsDormancy = true;
            }
            else
            {
                // Without a preserved instance the pages are rebuilt, so a refresh is requested as
                // on launch. Launching does not run on activation, so the state entries are not
                // reloaded from settings here.
                ShouldReflesh = true;
            }
        }

        /// <summary>
        /// App停用（休眠）时执行的代码
        /// </summary>
        /// <param name="sender">-</param>
        /// <param name="e">-</param>
        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
            // The in-memory state is written back to settings so a later launch, which starts with
            // empty state, can reload it in Application_Launching. A key absent from the state
            // leaves its old setting untouched.
            if (PhoneApplicationService.Current.State.ContainsKey("CityWeather"))
            {
                IsoSetting["CityWeather"] =
                    PhoneApplicationService.Current.State["CityWeather"];
            }

            if (PhoneApplicationService.Current.State.ContainsKey("CityCollection"))
            {
                IsoSetting["CityCollection"] =
                    PhoneApplicationService.Current.State["CityCollection"];
            }
        }

        // 应用程序关闭(例如，用户点击“后退”)时执行的代码
        /// <summary>
        /// 应用程序关闭时要执行的代码
        /// </summary>
        /// <param name="sender">-</param>
        /// <param name="e">-</param>
        private void Application_Closing(object sender, ClosingEventArgs e)
        {
            // Same copy as on deactivation, for the case where the app is closed rather than sent
            // to the background.
            if (PhoneApplicationService.Current.State.ContainsKey("CityWeather"))
            {
                IsoSetting["CityWeather"] =
                    PhoneApplicationService.Current.State["CityWeather"];
            }

            if (PhoneApplicationService.Current.State.ContainsKey("CityCollection"))
            {
                IsoSetting["CityCollection"] =
                    PhoneApplicationService.Current.State["CityCollection"];
            }
        }

        /// <summary>
        /// 导航失败时要执行的程序
        /// </summary>
        /// <param name="sender">-</param>
        /// <param name="e">-</param>
        [SuppressMessage("Microsoft.Design", "CA1062:验证公共方法的所有引用参数",
            Justification = "System.")]
        private void RootFrame_NavigationFailed(object sender, System.Windows.Navigation.NavigationFailedEventArgs e)
        {
            // 导航到新页面失败，断入调试器
            if (Debugger.IsAttached)
            {
                // 导航到新页面失败，断入调试器
                Debugger.Break();
            }
        }

        /// <summary>
        /// 处于未捕获的异常时要执行的代码
        /// </summary>
        /// <param name="sender">-</param>
        /// <param name="e">-</param>
        [SuppressMessage("Microsoft.Design", "CA1062:验证公共方法的所有引用参数",
            Justification = "System.")]
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            // 发生未捕获异常，断入调试器。
            if (Debugger.IsAttached)
            {
                // 发生未捕获异常，断入调试器。
                Debugger.Break();
            }
        }

        #region 手机应用程序初始化

        /// <summary>
        /// 启动初始化
        /// </summary>
        private bool phoneApplicationInitialized = false;

        // 不要在此方法中添加任何其他代码
        private void InitializePhoneApplication()
        {
            // The flag makes repeated calls return at once, so the frame and its handlers are
            // created only once.
            if (phoneApplicationInitialized)
            {
                return;
            }

            // 使帧可以导航，但先不直接将它设置为 RootVisual。
            RootFrame = new PhoneApplicationFrame();

            // 传播事件并将其向上传递。导航完成后，将恢复 RootVisual
            // 以允许应用程序渲染。
            RootFrame.Navigated += new NavigatedEventHandler(CompleteInitializePhoneApplication);

            // 在电话导航框架出现故障时处理任何适合处理方式
            RootFrame.NavigationFailed += new System.Windows.Navigation.NavigationFailedEventHandler(RootFrame_NavigationFailed);

            // 确保我们不会再次初始化。
            this.phoneApplicationInitialized = true;
        }

        /// <summary>
        /// Runs on the first completed navigation. The frame becomes RootVisual only then, and the
        /// handler removes itself so later navigations do not run it again.
        /// </summary>
        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            // 将 Silverlight 内容设置为根。
            if (this.RootVisual != RootFrame)
            {
                this.RootVisual = RootFrame;
            }

            // 操作完成后移除并执行这个事件。
            RootFrame.Navigated -= this.CompleteInitializePhoneApplication;
        }
        #endregion
    }
}
