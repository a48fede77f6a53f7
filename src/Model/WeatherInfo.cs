/*
 * Holds one city's weather as a flat set of string properties with no behaviour of its own. Each
 * value stays the text it was given, and a property that is never set stays null. TileControl
 * reads Cityid to build and find the city's tile, and reads City, Date_y, Temp1 and Weather1 to
 * fill that tile's front and back.
 */
namespace MinoZa.Model
{
    /// <summary>
    /// One city's weather as GetWeather fills it from the forecast and live replies. A plain
    /// object: it is kept in IsolatedStorageSettings and page State, and the pages show a change
    /// by setting DataContext again (RefleshPageDataContext), so it raises no notifications.
    /// </summary>
    public class WeatherInfo
    {
        /// <summary>
        /// TileControl joins this into the tile uri and finds a pinned tile by an exact string
        /// comparison of that uri, so ids that differ only in case or in surrounding spaces give
        /// separate tiles.
        /// </summary>
        public string Cityid { get; set; }
        /// <summary>
        /// Shown as the tile's Title when the city is pinned or its tile is updated.
        /// </summary>
        public string City { get; set; }
        public string City_en { get; set; }
        /// <summary>
        /// Shown as the back title of the city's tile.
        /// </summary>
        public string Date_y { get; set; }
        public string Date { get; set; }
        public string Week { get; set; }
        public string Fchh { get; set; }
        public string Temp { get; set; }
        /// <summary>
        /// Joined with Weather1 by a space and then trimmed to make the tile's back content. With
        /// Temp1 null and Weather1 "Sunny", the back reads "Sunny", because null joins as empty and
        /// Trim drops the leading space.
        /// </summary>
        public string Temp1 { get; set; }
        public string Temp2 { get; set; }
        public string Temp3 { get; set; }
        public string Temp4 { get; set; }
        public string Temp5 { get; set; }
        public string Temp6 { get; set; }
        public string Weather1 { get; set; }
        public string Weather2 { get; set; }
        public string Weather3 { get; set; }
        public string Weather4 { get; set; }
        public string Weather5 { get; set; }
        public string Weather6 { get; set; }
        public string Img1 { get; set; }
        public string Img2 { get; set; }
        public string Img3 { get; set; }
        public string Img4 { get; set; }
        public string Img5 { get; set; }
        public string Img6 { get; set; }
        public string Img7 { get; set; }
        public string Img8 { get; set; }
        public string Img9 { get; set; }
        public string Img10 { get; set; }
        public string Img11 { get; set; }
        public string Img12 { get; set; }
        public string Img_title1 { get; set; }
        public string Img_title2 { get; set; }
        public string Img_title3 { get; set; }
        public string Img_title4 { get; set; }
        public string Img_title5 { get; set; }
        public string Img_title6 { get; set; }
        public string Img_title7 { get; set; }
        public string Img_title8 { get; set; }
        public string Img_title9 { get; set; }
        public string Img_title10 { get; set; }
        public string Img_title11 { get; set; }
        public string Img_title12 { get; set; }
        public string Wind1 { get; set; }
        public string Wind2 { get; set; }
        public string Wind3 { get; set; }
        public string Wind4 { get; set; }
        public string Wind5 { get; set; }
        public string Wind6 { get; set; }
        public string Fl1 { get; set; }
        public string Fl2 { get; set; }
        public string Fl3 { get; set; }
        public string Fl4 { get; set; }
        public string Fl5 { get; set; }
        public string Fl6 { get; set; }
        public string Index_xc { get; set; }
        public string Index_uv { get; set; }
        public string Index_ag { get; set; }
        public string Index_cl { get; set; }
        public string Index_ls { get; set; }
        public string Index_ss { get; set; }
        public string Index_tr { get; set; }
        public string WD { get; set; }
        public string WS { get; set; }
        public string Wind { get; set; }
        public string SD { get; set; }
        public string Time { get; set; }
    }
}
