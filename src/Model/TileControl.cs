using System.Linq;
using Microsoft.Phone.Shell;

namespace MinoZa.Model
{
    /// <summary>
    /// A city's Start tile. The tile opens /MainPage.xaml?id=Cityid, which MainPage.OnNavigatedTo
    /// reads to show that city.
    /// </summary>
    public class TileControl
    {
        /// <summary>
        /// Pins the city; a city already pinned gets its tile updated instead, since the phone
        /// takes one tile for each uri.
        /// </summary>
        public void CreatePinToStart(WeatherInfo weather)
        {
            if (FindTile(weather.Cityid) != null)
            {
                UpdatePinToStart(weather);
                return;
            }
            ShellTile.Create(new System.Uri(TileUri(weather.Cityid), System.UriKind.Relative), GetTileData(weather));
        }

        /// <summary>
        /// Shows the city's latest weather on its tile, if it is pinned.
        /// </summary>
        public void UpdatePinToStart(WeatherInfo weather)
        {
            ShellTile tile = FindTile(weather.Cityid);
            if (tile != null)
            {
                tile.Update(GetTileData(weather));
            }
        }

        /// <summary>
        /// Removes the city's tile, if it is pinned.
        /// </summary>
        public void RemoveTile(string cityId)
        {
            ShellTile tile = FindTile(cityId);
            if (tile != null)
            {
                tile.Delete();
            }
        }

        private static string TileUri(string cityId)
        {
            return "/MainPage.xaml?id=" + cityId;
        }

        private static ShellTile FindTile(string cityId)
        {
            return ShellTile.ActiveTiles.FirstOrDefault(t => t.NavigationUri.ToString() == TileUri(cityId));
        }

        private static StandardTileData GetTileData(WeatherInfo weather)
        {
            return new StandardTileData
            {
                Title = weather.City,
                BackTitle = weather.Date_y,
                BackContent = (weather.Temp1 + " " + weather.Weather1).Trim()
            };
        }
    }
}
