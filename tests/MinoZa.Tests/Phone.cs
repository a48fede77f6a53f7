/*
 * Runs the app for the tests. Phone starts App through PhoneHost over its own storage folder and
 * reads the host's indented screen text. Weather serves forecast and live replies from a temp
 * folder through a local server reached via http_proxy. Weather's static constructor starts that
 * server the first time any of its members is used, and tests write reply files with Put before
 * refreshing. Test parallelization is off for the assembly, because the proxy variable and the
 * reply folder are shared process-wide.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using PhoneStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MinoZa.Tests
{
    /// <summary>A phone with its own storage, running the app through the host API as the emulator does.</summary>
    internal sealed class Phone
    {
        public readonly PhoneHost Host;

        public Phone(string storage = null)
        {
            // Without a storage path, each phone gets a fresh, unique temp folder, while passing
            // another phone's Storage reopens its saved cities and state. The host gets a factory
            // so it can build a new App on each launch. Its writer discards whatever is written to
            // it.
            Storage = storage ?? Path.Combine(Path.GetTempPath(), "minoza-phone-" + Guid.NewGuid());
            Host = new PhoneHost(() => new App(), Storage, TextWriter.Null);
        }

        public string Storage { get; }
        public string Screen { get { return Host.Screen(); } }
        /// <summary>
        /// This is null when nothing has been shown yet; otherwise it is the latest item the host
        /// recorded, such as a message box or an SMS.
        /// </summary>
        public string LastShown { get { return Host.Shown.Count == 0 ? null : Host.Shown[Host.Shown.Count - 1]; } }

        /// <summary>The city list under 城市.</summary>
        public string[] Cities { get { return Under("ItemsControl ItemControl1"); } }

        /// <summary>The quoted texts of the visible lines nested under the first line that starts with element.</summary>
        public string[] Under(string element)
        {
            // The texts of the lines below the found line are collected until a line is no deeper
            // than it. If the element is not found, at is -1 and the at >= 0 check makes the
            // result empty. The greedy pattern takes everything between the first and last quote,
            // and lines without quotes are skipped.
            var lines = Screen.Split('\n');
            int at = Array.FindIndex(lines, l => l.TrimStart().StartsWith(element));
            var texts = lines.Skip(at + 1).TakeWhile(l => at >= 0 && Indent(l) > Indent(lines[at]));
            return texts.Select(l => Regex.Match(l, "\"(.*)\"")).Where(m => m.Success).Select(m => m.Groups[1].Value).ToArray();
        }

        private static int Indent(string line)
        {
            return line.Length - line.TrimStart().Length;
        }

        public static Phone Launched(string uri = "/MainPage.xaml")
        {
            var phone = new Phone();
            phone.Host.Launch(uri);
            return phone;
        }

        /// <summary>Browses AddCity to a province's city's county.</summary>
        public void AddBySelect(string province, string city, string county)
        {
            // Starting from the main page, this opens the browse page and steps through province,
            // city and county. The county tap is what adds the city or shows the refusal.
            Host.Tap("buttonAddCityBySelect");
            Host.Tap("wrapPanel1/" + province);
            Host.Tap("wrapPanel1/" + city);
            Host.Tap("wrapPanel1/" + county);
        }
    }

    /// <summary>The weather service stand-in, answering from a folder the tests write; WebClient reaches it through http_proxy.</summary>
    internal static class Weather
    {
        private static readonly string Folder = Path.Combine(Path.GetTempPath(), "minoza-weather-" + Guid.NewGuid());

        static Weather()
        {
            Directory.CreateDirectory(Path.Combine(Folder, "data", "sk"));
            var listener = WeatherServer.Start(0, Folder);
            // Start is given port 0, and the port actually bound is read back from the listener's
            // endpoint for http_proxy. Creating data/sk first lets Put write live replies without
            // making folders.
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
        }

        public static void Put(string id, JObject forecast, object live)
        {
            // Forecasts go to data/<id>.html and live replies to data/sk/<id>.html. live is an
            // object, so a malformed string can be written as it is.
            File.WriteAllText(Path.Combine(Folder, "data", id + ".html"), forecast.ToString());
            File.WriteAllText(Path.Combine(Folder, "data", "sk", id + ".html"), live.ToString());
        }

        public static void Remove(string id)
        {
            // Only the forecast file is deleted, and the live reply stays.
            File.Delete(Path.Combine(Folder, "data", id + ".html"));
        }

        /// <summary>A forecast reply with every key GetWeather reads: day i has temp "2i℃~1i℃", img i, title 题i.</summary>
        public static JObject Forecast(string id, string city, string fchh = "11")
        {
            var w = new JObject
            {
                ["cityid"] = id, ["city"] = city, ["city_en"] = "en", ["date_y"] = "2026年05月03日",
                ["date"] = "", ["week"] = "星期日", ["fchh"] = fchh,
            };
            for (int i = 1; i <= 6; i++)
            {
                // For example, i = 3 gives temp3 23℃~13℃, weather3 天气3, wind3 风3 and fl3 级3.
                // Images and titles run to twelve slots.
                w["temp" + i] = (20 + i) + "℃~" + (10 + i) + "℃";
                w["weather" + i] = "天气" + i;
                w["wind" + i] = "风" + i;
                w["fl" + i] = "级" + i;
            }
            for (int i = 1; i <= 12; i++)
            {
                w["img" + i] = i.ToString();
                w["img_title" + i] = "题" + i;
            }
            foreach (string index in new[] { "xc", "uv", "ag", "cl", "ls", "co", "tr" })
            {
                w["index_" + index] = "指数" + index;
            }
            return new JObject { ["weatherinfo"] = w };
        }

        public static JObject Live(string temp = "18", string wd = "东风", string sd = "60%", string time = "10:30")
        {
            // WS is fixed at 2级, so the wind always reads WD followed by 2级.
            return new JObject
            {
                ["weatherinfo"] = new JObject { ["temp"] = temp, ["WD"] = wd, ["WS"] = "2级", ["SD"] = sd, ["time"] = time },
            };
        }
    }
}
