/*
 * Fills a WeatherInfo object from Newtonsoft JObject weather responses, reading every value under
 * a top-level "weatherinfo" object. GetWeatherFromJson copies city, date, six days of
 * temperatures, weather text, images, image titles, winds and several index strings. When fchh is
 * 18 or more, it also rebuilds the temperature ranges, shifts the image slots by one and rebuilds
 * the weather text from image titles. GetRealTimeWeather adds the current wind, humidity, update
 * time and temperature. If Temp1 is already filled on the same object, it swaps the real-time
 * temperature for the midpoint of that range, so the order of the two calls changes Temp. Both
 * methods change the instance passed in and return it, or return null when either argument is
 * null, and keep no state of their own.
 */
using System.Windows;
using Newtonsoft.Json.Linq;

namespace MinoZa.Model
{

    /// <summary>
    /// Holds only static methods and no fields. All state lives in the WeatherInfo the caller
    /// passes in, which both methods change in place.
    /// </summary>
    public class GetWeather
    {
      
        /// <summary>
        /// Reads WD, WS, SD, time and temp from the real-time JSON into display strings on the
        /// given object, replacing any value that contains 暂无 with a fixed placeholder. Temp comes
        /// from the real-time reading unless Temp1 is already set, in which case it becomes the
        /// integer midpoint of the Temp1 range. Every value is read with chained indexers followed
        /// by ToString.
        /// </summary>
        public static WeatherInfo GetRealTimeWeather(WeatherInfo weather, JObject realTimeWeather)
        {
            // Either argument being null returns null at once and leaves every field of the object
            // untouched, so callers must check the result before using it.
            if (weather == null || realTimeWeather == null)
            {
                return null;
            }
            // Each read assumes a "weatherinfo" object holding the key. With Newtonsoft, a missing
            // key yields null and the ToString call then throws, possibly after some fields have
            // already been written.
            weather.WD = realTimeWeather["weatherinfo"]["WD"].ToString();
            weather.WS = realTimeWeather["weatherinfo"]["WS"].ToString();
            // Direction and force are joined with no separator. For example, "东风" and "2级" give
            // "东风2级".
            weather.Wind =weather.WD+weather.WS;
            weather.SD = "湿度" + realTimeWeather["weatherinfo"]["SD"].ToString();
			weather.Time =realTimeWeather["weatherinfo"]["time"].ToString()+ "更新";
			// The 暂无 checks run on the combined strings, so a 暂无 in either WD or WS replaces the
			// whole Wind. The SD check sees the "湿度" prefix already added, and its fallback puts a
			// colon after the label. A missing time falls back to the fixed text "12:00更新".
			if(weather.Wind.Contains("暂无")){
				weather.Wind ="风力:暂无";
			}
			if(weather.SD.Contains("暂无")){
				weather.SD ="湿度:暂无";
			}
			if(weather.Time.Contains("暂无")){
				weather.Time ="12:00更新";
			}
			// The real-time temperature only gets a degree sign here, for example "23" becomes
			// "23°". The block below can still overwrite it.
			weather.Temp =realTimeWeather["weatherinfo"]["temp"].ToString()+ "°";
            // Temp1 is filled by GetWeatherFromJson, so this branch runs only when that method
            // already filled this same object. An empty or null Temp1 keeps the real-time value.
            if (!string.IsNullOrEmpty(weather.Temp1))
            {
        
                // Temp1 is expected as two numbers joined by "~", each followed by "℃".
                // RemoveEmptyEntries drops the empty piece left by the trailing "℃", so bounds[0]
                // and bounds[1] are the two numbers. Fewer than two pieces, or a non-integer piece,
                // throws here.
                string[] bounds=weather.Temp1.Split(new string[] { "℃", "~" }, System.StringSplitOptions.RemoveEmptyEntries);
                // The midpoint uses integer division, which truncates toward zero. For example,
                // "25℃~18℃" gives 25 and 18, 43 / 2 = 21, so Temp is "21°". With "-3℃~-8℃", -11 /
                // 2 = -5. Swapping the two bounds gives the same result.
                weather.Temp = ((int.Parse(bounds[0]) + int.Parse(bounds[1])) / 2).ToString() + "°";
            }
   
            // The returned reference is the same object that was passed in, so callers may keep
            // either one.
            return weather;
        }




        /// <summary>
        /// Copies the forecast fields of the city JSON onto the given object and reformats the
        /// date. It then takes one of two branches depending on fchh. Below 18, every field is
        /// copied as given. At 18 or more, the temperature ranges, image slots and Weather2 to
        /// Weather6 are rebuilt from neighbouring entries. Both branches read the same keys, and a
        /// missing key throws partway through, leaving the object partly filled.
        /// </summary>
        public static WeatherInfo GetWeatherFromJson(WeatherInfo weather, JObject cityWeather)
        {
         
            // Nothing is written when either argument is null, not even Fchh, and the caller gets
            // null back.
            if (weather == null || cityWeather == null)
            {
                return null;
            }
            // Fchh is stored before it is parsed, so it stays set even if the conversion on the
            // next line throws.
            weather.Fchh = cityWeather["weatherinfo"]["fchh"].ToString();
            // Convert.ToInt16 parses the fchh text as a number. For example, "08" gives 8 and
            // takes the first branch, while "18" takes the second. A non-numeric value throws
            // FormatException, and a value outside the Int16 range throws OverflowException,
            // before any other field is written.
            if(System.Convert.ToInt16(weather.Fchh)<18)
            {
                    
                      //城市名
                     weather.City = cityWeather["weatherinfo"]["city"].ToString();
              
                    //英文城市名
                    weather.City_en = cityWeather["weatherinfo"]["city_en"].ToString();
              
                    //日期
                    weather.Date_y = cityWeather["weatherinfo"]["date_y"].ToString();
				
				   //超时状态时间
				   weather.Date =cityWeather["weatherinfo"]["date"].ToString();
                   //周几
                   weather.Week = cityWeather["weatherinfo"]["week"].ToString();
                  
                    //城市id
                    weather.Cityid = cityWeather["weatherinfo"]["cityid"].ToString();
                   
                    // Date_y must have the form "Y年M月D日". A missing "年" or "月" makes dateParts[1]
                    // or dayParts[1] index out of range, and a non-numeric or impossible part
                    // throws in Convert or in the DateTime constructor.
                    string[] dateParts = weather.Date_y.Split('年');
                    string year = dateParts[0];
                    string[] dayParts = dateParts[1].Split('月');
                    string month = dayParts[0];
                    string day = dayParts[1].Split('日')[0];
                    System.DateTime date = new System.DateTime(System.Convert.ToInt16(year), System.Convert.ToInt16(month), System.Convert.ToInt16(day));
                    // The year is dropped and leading zeros are removed. For example,
                    // "2014年03月05日" splits into "2014", "03" and "05", builds 5 March 2014, and is
                    // stored as "3月5日".
                    weather.Date_y = date.ToString("M月d日");
                
                    //第一天白天温度
                    weather.Temp1 = cityWeather["weatherinfo"]["temp1"].ToString();
                   
                            //第二天白天温度
                 
                            weather.Temp2 = cityWeather["weatherinfo"]["temp2"].ToString();
                    //第三天白天温度
                    
                            weather.Temp3 = cityWeather["weatherinfo"]["temp3"].ToString();
                    //第四天白天温度
                   
                            weather.Temp4 = cityWeather["weatherinfo"]["temp4"].ToString();
                    //第五天白天温度
                   
                            weather.Temp5 = cityWeather["weatherinfo"]["temp5"].ToString();
                    //第六天白天温度
                  
                            weather.Temp6 = cityWeather["weatherinfo"]["temp6"].ToString();
                  
                    //第一天天气
                    weather.Weather1 = cityWeather["weatherinfo"]["weather1"].ToString();
                  
                            //第二天天气
                   
                            weather.Weather2 = cityWeather["weatherinfo"]["weather2"].ToString();
                    //第三天天气
                  
                            weather.Weather3 = cityWeather["weatherinfo"]["weather3"].ToString();
                    //第四天天气
                   
                            weather.Weather4 = cityWeather["weatherinfo"]["weather4"].ToString();
                    //第五天天气
                  
                            weather.Weather5 = cityWeather["weatherinfo"]["weather5"].ToString();
                    //第六天天气
                

                            weather.Weather6 = cityWeather["weatherinfo"]["weather6"].ToString();
                
                    //第一天白天图片
                    weather.Img1 = cityWeather["weatherinfo"]["img1"].ToString();
                  
                            //第二天白天图片
                
                            weather.Img2 = cityWeather["weatherinfo"]["img2"].ToString();
                    //第三天白天图片
                 
                            weather.Img3 = cityWeather["weatherinfo"]["img3"].ToString();
                    //第四天白天图片
                
                            weather.Img4 = cityWeather["weatherinfo"]["img4"].ToString();
                    //第五天白天图片
                 
                            weather.Img5 = cityWeather["weatherinfo"]["img5"].ToString();
                    //第六天白天图片
                    
                            weather.Img6 = cityWeather["weatherinfo"]["img6"].ToString();
                    //第一天夜间图片
                    weather.Img7 = cityWeather["weatherinfo"]["img7"].ToString();
                  
                            //第二天夜间图片
                  
                            weather.Img8 = cityWeather["weatherinfo"]["img8"].ToString();
                    //第三天夜间图片
                  
                            weather.Img9 = cityWeather["weatherinfo"]["img9"].ToString();
                    //第四天夜间图片
                  
                            weather.Img10 = cityWeather["weatherinfo"]["img10"].ToString();
                    //第五天夜间图片
                  
                            weather.Img11 = cityWeather["weatherinfo"]["img11"].ToString();
                    //第六天夜间图片
                  
                            weather.Img12 = cityWeather["weatherinfo"]["img12"].ToString();
                  
                    //第一天白天图片标题
                    weather.Img_title1 = cityWeather["weatherinfo"]["img_title1"].ToString();
                  
                            //第二天白天图片标题
                  
                            weather.Img_title2 = cityWeather["weatherinfo"]["img_title2"].ToString();
                    //第三天白天图片标题
                  
                            weather.Img_title3 = cityWeather["weatherinfo"]["img_title3"].ToString();
                    //第四天白天图片标题
                   
                            weather.Img_title4 = cityWeather["weatherinfo"]["img_title4"].ToString();
                    //第五天白天图片标题
                  
                            weather.Img_title5 = cityWeather["weatherinfo"]["img_title5"].ToString();
                    //第六天白天图片标题
                  
                            weather.Img_title6 = cityWeather["weatherinfo"]["img_title6"].ToString();
                    //第一天夜间图片标题
                    weather.Img_title7 = cityWeather["weatherinfo"]["img_title7"].ToString();
                  
                            //第二天夜间图片标题
                  
                            weather.Img_title8 = cityWeather["weatherinfo"]["img_title8"].ToString();
                    //第三天夜间图片标题

                            weather.Img_title9 = cityWeather["weatherinfo"]["img_title9"].ToString();
                    //第四天夜间图片标题
                 
                            weather.Img_title10 = cityWeather["weatherinfo"]["img_title10"].ToString();
                    //第五天夜间图片标题
                   
                            weather.Img_title11 = cityWeather["weatherinfo"]["img_title11"].ToString();
                    //第六天夜间图片标题
                    
                            weather.Img_title12 = cityWeather["weatherinfo"]["img_title12"].ToString();
                  
                    //第一天风向
                    weather.Wind1 = cityWeather["weatherinfo"]["wind1"].ToString();
                  
                            //第二天风向
                   
                            weather.Wind2 = cityWeather["weatherinfo"]["wind2"].ToString();
                    //第三天风向
               
                            weather.Wind3 = cityWeather["weatherinfo"]["wind3"].ToString();
                    //第四天风向
                   
                            weather.Wind4 = cityWeather["weatherinfo"]["wind4"].ToString();
                    //第五天风向
                  
                            weather.Wind5 = cityWeather["weatherinfo"]["wind5"].ToString();
                    //第六天风向
                  
                            weather.Wind6 = cityWeather["weatherinfo"]["wind6"].ToString();
                  
                    //第一天风力
                    weather.Fl1 = cityWeather["weatherinfo"]["fl1"].ToString();
                  
                            //第二天风力
                  
                            weather.Fl2 = cityWeather["weatherinfo"]["fl2"].ToString();
                    //第三天风力
                   
                            weather.Fl3 = cityWeather["weatherinfo"]["fl3"].ToString();
                    //第四天风力
                   
                            weather.Fl4 = cityWeather["weatherinfo"]["fl4"].ToString();
                    //第五天风力
                   
                            weather.Fl5 = cityWeather["weatherinfo"]["fl5"].ToString();
                    //第六天风力
                    
                            weather.Fl6 = cityWeather["weatherinfo"]["fl6"].ToString();
                  
                    //洗车指数
                    weather.Index_xc = cityWeather["weatherinfo"]["index_xc"].ToString();
                  
                    //紫外线强度
                    weather.Index_uv = cityWeather["weatherinfo"]["index_uv"].ToString();
                  
                    //空调开启指数
                    weather.Index_ag = cityWeather["weatherinfo"]["index_ag"].ToString();
                  
                    //晨练指数
                    weather.Index_cl = cityWeather["weatherinfo"]["index_cl"].ToString();
                  
                    //旅游指数
                    weather.Index_ls = cityWeather["weatherinfo"]["index_ls"].ToString();
                  
                    //防雪防冻指数
                    weather.Index_ss = cityWeather["weatherinfo"]["index_co"].ToString();
                  
                    //逛街指数
                    weather.Index_tr = cityWeather["weatherinfo"]["index_tr"].ToString();
                                
            }
            else
            {
                      //城市名
                     weather.City = cityWeather["weatherinfo"]["city"].ToString();
              
                    //英文城市名
                     weather.City_en = cityWeather["weatherinfo"]["city_en"].ToString();
             
                    //日期
                     weather.Date_y = cityWeather["weatherinfo"]["date_y"].ToString();

					//超时状态时间
					weather.Date =cityWeather["weatherinfo"]["date"].ToString();
                    //周几
                    weather.Week = cityWeather["weatherinfo"]["week"].ToString();
                  
                    //城市id
                 weather.Cityid = cityWeather["weatherinfo"]["cityid"].ToString();
                 
                      
                        //日期最后重新计算

                  string[] dateParts = weather.Date_y.Split('年');
                  // This repeats the date parsing of the first branch, with the same "Y年M月D日"
                  // input rule and the same exceptions, and overwrites Date_y with the short
                  // "M月d日" form.
                  string year = dateParts[0];
                  string[] dayParts = dateParts[1].Split('月');
                  string month = dayParts[0];
                  string day = dayParts[1].Split('日')[0];
                  System.DateTime date = new System.DateTime(System.Convert.ToInt16(year), System.Convert.ToInt16(month), System.Convert.ToInt16(day));
                  weather.Date_y = date.ToString("M月d日"); 
                                       
                
			 //第一天白天温度
			weather.Temp1 = cityWeather["weatherinfo"]["temp1"].ToString();
			// Each temp string is split once on "~" with empty pieces kept. Temp2 to Temp6 are
			// each rebuilt from that day's first part plus the previous day's second part. For
			// example, temp1 "18℃~10℃" and temp2 "20℃~12℃" give Temp2 "20℃~10℃". Temp1 keeps its
			// raw text, so a later GetRealTimeWeather averages the unchanged first range. A temp
			// string without "~" makes the [1] index throw.
			string[] temp1=cityWeather["weatherinfo"]["temp1"].ToString().Split(new string[] { "~" }, System.StringSplitOptions.None);
			string[] temp2=cityWeather["weatherinfo"]["temp2"].ToString().Split(new string[] { "~" }, System.StringSplitOptions.None);
			string[] temp3=cityWeather["weatherinfo"]["temp3"].ToString().Split(new string[] { "~" }, System.StringSplitOptions.None);
			string[] temp4=cityWeather["weatherinfo"]["temp4"].ToString().Split(new string[] { "~" }, System.StringSplitOptions.None);
			string[] temp5=cityWeather["weatherinfo"]["temp5"].ToString().Split(new string[] { "~" }, System.StringSplitOptions.None);
			string[] temp6=cityWeather["weatherinfo"]["temp6"].ToString().Split(new string[] { "~" }, System.StringSplitOptions.None);

			//默认都采用第一天白天温度
			//第二天白天温度
			weather.Temp2 =temp2[0]+"~"+temp1[1];
			//第三天白天温度
			weather.Temp3 =temp3[0]+"~"+temp2[1];
			//第四天白天温度
			weather.Temp4 =temp4[0]+"~"+temp3[1];
			//第五天白天温度
			weather.Temp5=temp5[0]+"~"+temp4[1];
			//第六天白天温度
			weather.Temp6=temp6[0]+"~"+temp5[1];
			//第一天白天图片
			weather.Img1= cityWeather["weatherinfo"]["img1"].ToString();
			//第二天白天图片
			weather.Img2 = cityWeather["weatherinfo"]["img2"].ToString();
			//第三天白天图片
			weather.Img3 = cityWeather["weatherinfo"]["img3"].ToString();
			//第四天白天图片
			weather.Img4 = cityWeather["weatherinfo"]["img4"].ToString();
			//第五天白天图片
			weather.Img5 = cityWeather["weatherinfo"]["img5"].ToString();
			//第六天白天图片
			weather.Img6 = cityWeather["weatherinfo"]["img6"].ToString();
			//第一天夜间图片
			weather.Img7 = cityWeather["weatherinfo"]["img7"].ToString();
			//第二天夜间图片
			weather.Img8 = cityWeather["weatherinfo"]["img8"].ToString();
			//第三天夜间图片
			weather.Img9 = cityWeather["weatherinfo"]["img9"].ToString();
			//第四天夜间图片
			weather.Img10 = cityWeather["weatherinfo"]["img10"].ToString();
			//第五天夜间图片
			weather.Img11 = cityWeather["weatherinfo"]["img11"].ToString();
			//第六天夜间图片
			weather.Img12 = cityWeather["weatherinfo"]["img12"].ToString();


			//由于有超时白天为99
			if (weather.Img2.Equals("99"))
			{
				// Each even-numbered image equal to "99" copies the odd-numbered image before it,
				// pairing 1–2, 3–4 up to 11–12. This runs before the shift below, so the
				// substituted values move along with their slots.
				weather.Img2 = weather.Img1;
			}
			if (weather.Img4.Equals("99"))
			{
				weather.Img4 = weather.Img3;
			}
			if (weather.Img6.Equals("99"))
			{
				weather.Img6 = weather.Img5;
			}
			if (weather.Img8.Equals("99"))
			{
				weather.Img8 = weather.Img7;
			}
			if (weather.Img10.Equals("99"))
			{
				weather.Img10 = weather.Img9;
			}
			if (weather.Img12.Equals("99"))
			{
				weather.Img12 = weather.Img11;
			}

			//******此处将图片重新排序**********

			//第一天白天图片
			weather.Img1 = cityWeather["weatherinfo"]["img1"].ToString()+"Night";  
			// Together with the line above, which puts raw img1 plus "Night" into Img1, every slot
			// from 3 to 12 takes the value of the slot before it. For example, Img2 "1" and Img3
			// "2" become Img3 "1" and Img4 "2". The copies must run from the top down, because
			// ascending order would spread Img2 into every slot. Img2 keeps its value, so Img2 and
			// Img3 end up equal, and the old Img12 is dropped.
			weather.Img12 = weather.Img11;
            weather.Img11 = weather.Img10;
            weather.Img10 = weather.Img9;
            weather.Img9 = weather.Img8;
            weather.Img8 = weather.Img7;
            weather.Img7 = weather.Img6;
            weather.Img6 = weather.Img5;
            weather.Img5 = weather.Img4;
            weather.Img4 = weather.Img3;
            weather.Img3 = weather.Img2;

		
			//第一天白天图片标题
			weather.Img_title1 = cityWeather["weatherinfo"]["img_title1"].ToString();
			//第二天白天图片标题
			weather.Img_title2 = cityWeather["weatherinfo"]["img_title2"].ToString();
			//第三天白天图片标题
			weather.Img_title3 = cityWeather["weatherinfo"]["img_title3"].ToString();
			//第四天白天图片标题
			weather.Img_title4 = cityWeather["weatherinfo"]["img_title4"].ToString();
			//第五天白天图片标题
			weather.Img_title5 = cityWeather["weatherinfo"]["img_title5"].ToString();
			//第六天白天图片标题
			weather.Img_title6 = cityWeather["weatherinfo"]["img_title6"].ToString();
			//第一天夜间图片标题
			weather.Img_title7 = cityWeather["weatherinfo"]["img_title7"].ToString();
			//第二天夜间图片标题
			weather.Img_title8 = cityWeather["weatherinfo"]["img_title8"].ToString();
			//第三天夜间图片标题
			weather.Img_title9 = cityWeather["weatherinfo"]["img_title9"].ToString();
			//第四天夜间图片标题
			weather.Img_title10 = cityWeather["weatherinfo"]["img_title10"].ToString();
			//第五天夜间图片标题
			weather.Img_title11 = cityWeather["weatherinfo"]["img_title11"].ToString();
			//第六天夜间图片标题
			weather.Img_title12 = cityWeather["weatherinfo"]["img_title12"].ToString();
			//******此处重新合并天气 重新设置weather2-6**********
			//第一天天气
			weather.Weather1 = cityWeather["weatherinfo"]["weather1"].ToString();
			// Weather2 to Weather6 are rebuilt from the unshifted image titles in pairs 2–3, 4–5,
			// 6–7, 8–9 and 10–11. Equal titles give one title, and different ones are joined with
			// "转". For example, "晴" and "多云" give "晴转多云", while "晴" and "晴" give "晴". Weather1 and
			// titles 1 and 12 are not part of any pair.
			if (weather.Img_title2.Equals(weather.Img_title3))
			{
				weather.Weather2 = weather.Img_title2;
			}
			else
			{
				weather.Weather2 = weather.Img_title2 + "转" + weather.Img_title3;
			}
			// The same title-pair rule as above, here for titles 4 and 5 into Weather3.
			if (weather.Img_title4.Equals(weather.Img_title5))
			{
				weather.Weather3 = weather.Img_title4; 
			}
			else
			{ 
				weather.Weather3 = weather.Img_title4 + "转" + weather.Img_title5;
			}
			// The same title-pair rule, for titles 6 and 7 into Weather4.
			if (weather.Img_title6.Equals(weather.Img_title7))
			{
				weather.Weather4 = weather.Img_title6;
			}
			else
			{
				weather.Weather4 = weather.Img_title6 + "转" + weather.Img_title7;
			}
			// The same title-pair rule, for titles 8 and 9 into Weather5.
			if (weather.Img_title8.Equals(weather.Img_title9))
			{
				weather.Weather5 = weather.Img_title8;
			}
			else
			{
				weather.Weather5 = weather.Img_title8 + "转" + weather.Img_title9;
			}
			// The same title-pair rule, for titles 10 and 11 into Weather6.
			if (weather.Img_title10.Equals(weather.Img_title11))
			{
				weather.Weather6 = weather.Img_title10;
			}
			else
			{
				weather.Weather6 = weather.Img_title10 + "转" + weather.Img_title11;
			}
                  
            //第一天风向
            weather.Wind1 = cityWeather["weatherinfo"]["wind1"].ToString();
                  
                            //第二天风向
                   
                            weather.Wind2 = cityWeather["weatherinfo"]["wind2"].ToString();
                    //第三天风向
                 
                            weather.Wind3 = cityWeather["weatherinfo"]["wind3"].ToString();
                    //第四天风向
                  
                            weather.Wind4 = cityWeather["weatherinfo"]["wind4"].ToString();
                    //第五天风向
                   
                            weather.Wind5 = cityWeather["weatherinfo"]["wind5"].ToString();
                    //第六天风向
                    
                            weather.Wind6 = cityWeather["weatherinfo"]["wind6"].ToString();
                  
                    //第一天风力
                    weather.Fl1 = cityWeather["weatherinfo"]["fl1"].ToString();
                  
                            //第二天风力
                   
                            weather.Fl2 = cityWeather["weatherinfo"]["fl2"].ToString();
                    //第三天风力
                   
                            weather.Fl3 = cityWeather["weatherinfo"]["fl3"].ToString();
                    //第四天风力
                    
                            weather.Fl4 = cityWeather["weatherinfo"]["fl4"].ToString();
                    //第五天风力
                 
                            weather.Fl5 = cityWeather["weatherinfo"]["fl5"].ToString();
                    //第六天风力
                   
                            weather.Fl6 = cityWeather["weatherinfo"]["fl6"].ToString();
                  
                    //洗车指数
                    weather.Index_xc = cityWeather["weatherinfo"]["index_xc"].ToString();
                  
                    //紫外线强度
                    weather.Index_uv = cityWeather["weatherinfo"]["index_uv"].ToString();
                 
                    //空调开启指数
                    weather.Index_ag = cityWeather["weatherinfo"]["index_ag"].ToString();
                 
                    //晨练指数
                   weather.Index_cl = cityWeather["weatherinfo"]["index_cl"].ToString();
                 
                    //旅游指数
                    weather.Index_ls = cityWeather["weatherinfo"]["index_ls"].ToString();
                 
                    //防雪防冻指数
                    weather.Index_ss = cityWeather["weatherinfo"]["index_co"].ToString();
                 
                    //逛街指数
                    weather.Index_tr = cityWeather["weatherinfo"]["index_tr"].ToString();
                
            }
            // Both branches end here and return the same instance the caller passed in, now
            // filled. Whether the first or second branch ran can only be told afterwards from
            // Fchh.
            return weather;
        }

    }
}
