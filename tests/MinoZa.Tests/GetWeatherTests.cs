/*
 * Feeds the forecast and live replies built in Phone.cs straight into GetWeather, with no page or
 * host involved. A forecast hour of 17 takes the daytime path, where feed fields are copied. An
 * hour of 18 takes the evening path, where images, temperatures and titles are rearranged.
 */
using MinoZa.Model;
using Xunit;

namespace MinoZa.Tests
{
    public class GetWeatherTests
    {
        [Fact]
        public void Daytime_CopiesTheFeedAndShortensTheDate()
        {
            // The year and the leading zeros are dropped from the feed's date_y, and Index_ss is
            // filled from the feed's index_co key.
            var weather = GetWeather.GetWeatherFromJson(new WeatherInfo(), Weather.Forecast("1", "城", "17"));
            Assert.Equal("5月3日", weather.Date_y);
            Assert.Equal("22℃~12℃", weather.Temp2);
            Assert.Equal("天气2", weather.Weather2);
            Assert.Equal("2", weather.Img2);
            Assert.Equal("题7", weather.Img_title7);
            Assert.Equal("指数co", weather.Index_ss);
        }

        [Fact]
        public void Evening_ShiftsImagesJoinsTemperaturesAndTitles()
        {
            // img2 is set to 99, which appears in no asserted slot, so Img2 and Img3 both come
            // from img1. img_title3 is made equal to img_title2, so the joined Weather2 collapses
            // to a single 题2.
            var forecast = Weather.Forecast("1", "城", "18");
            forecast["weatherinfo"]["img2"] = "99";
            forecast["weatherinfo"]["img_title3"] = "题2";
            var weather = GetWeather.GetWeatherFromJson(new WeatherInfo(), forecast);

            Assert.Equal("1Night", weather.Img1);
            Assert.Equal("1", weather.Img2);
            Assert.Equal("1", weather.Img3);
            Assert.Equal("3", weather.Img4);
            Assert.Equal("11", weather.Img12);

            // Each later day pairs its own high with the previous day's low, and Temp1 stays as it
            // is. For example, Temp6 takes 26 from temp6 and 15 from temp5.
            Assert.Equal("21℃~11℃", weather.Temp1);
            Assert.Equal("22℃~11℃", weather.Temp2);
            Assert.Equal("26℃~15℃", weather.Temp6);

            Assert.Equal("天气1", weather.Weather1);
            Assert.Equal("题2", weather.Weather2);
            Assert.Equal("题4转题5", weather.Weather3);
            Assert.Equal("题10转题11", weather.Weather6);
            Assert.Equal("5月3日", weather.Date_y);
        }

        [Fact]
        public void Live_TemperatureIsTheTruncatedMeanOfTemp1()
        {
            // (-3 + -8) / 2 = -5.5, which is truncated toward zero to -5. With Temp1 unset, the
            // live reply's 18 is used instead.
            var weather = GetWeather.GetRealTimeWeather(new WeatherInfo { Temp1 = "-3℃~-8℃" }, Weather.Live());
            Assert.Equal("-5°", weather.Temp);
            Assert.Equal("东风2级", weather.Wind);
            Assert.Equal("湿度60%", weather.SD);
            Assert.Equal("10:30更新", weather.Time);
            Assert.Equal("18°", GetWeather.GetRealTimeWeather(new WeatherInfo(), Weather.Live()).Temp);
        }

        [Fact]
        public void Live_UnavailableReadingsGetPlaceholders()
        {
            // When wind and humidity read 暂无, they get a 风力: or 湿度: label, and a time of 暂无
            // becomes a fixed 12:00.
            var weather = GetWeather.GetRealTimeWeather(new WeatherInfo(), Weather.Live("18", "暂无", "暂无", "暂无"));
            Assert.Equal("风力:暂无", weather.Wind);
            Assert.Equal("湿度:暂无", weather.SD);
            Assert.Equal("12:00更新", weather.Time);
        }
    }
}
