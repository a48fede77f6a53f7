/*
 * A view model that exposes the current WeatherInfo and raises PropertyChanged when a different
 * instance is assigned. The constructor assigns an empty WeatherInfo, so CurrentWeather starts
 * non-null.
 */
using System;
using System.ComponentModel;
using System.Windows;
using MinoZa.Model;

namespace MinoZa.ViewModel
{
    public class MainViewModel : INotifyPropertyChanged
    {
        public MainViewModel()
        {
            CurrentWeather = new WeatherInfo();
        }
        private WeatherInfo _CurrentWeather = null;
        public WeatherInfo CurrentWeather
        {
            get { return _CurrentWeather; }
            set
            {
                // This compares references, so assigning the same instance again raises no event.
                if (value != _CurrentWeather)
                {
                    _CurrentWeather = value;
                    NotifyPropertyChanged("CurrentWeather");
                }
            }
        }

        // 实现 INotifyPropertyChanged 接口
        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(String propertyName)
        {
            // With no subscribers the event is null, and the notification is skipped.
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
