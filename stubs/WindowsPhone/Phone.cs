// Stand-in for the phone's libraries: Microsoft.Phone.Shell (application service and lifecycle,
// Start tiles), .Tasks, .Info, .Net.NetworkInformation, the Panorama and the phone toolkit's
// controls, ImageTools, and IsolatedStorageSettings kept in the host's storage folder.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json;
using PhoneStandIn;

namespace Microsoft.Phone.Shell
{
    public class LaunchingEventArgs : EventArgs { }

    public class ActivatedEventArgs : EventArgs
    {
        public ActivatedEventArgs(bool preserved) { IsApplicationInstancePreserved = preserved; }
        public bool IsApplicationInstancePreserved { get; }
    }

    public class DeactivatedEventArgs : EventArgs { }

    public class ClosingEventArgs : EventArgs { }

    public enum IdleDetectionMode { Enabled, Disabled }

    /// <summary>Declared in App.xaml; the phone raises its lifecycle events through it.</summary>
    public class PhoneApplicationService
    {
        public PhoneApplicationService() { Current = this; }

        public static PhoneApplicationService Current { get; private set; }
        public IDictionary<string, object> State { get; internal set; } = new Dictionary<string, object>();
        public IdleDetectionMode UserIdleDetectionMode { get; set; }

        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;
        public event EventHandler<ClosingEventArgs> Closing;

        internal void RaiseLaunching() { Launching?.Invoke(this, new LaunchingEventArgs()); }
        internal void RaiseActivated(bool preserved) { Activated?.Invoke(this, new ActivatedEventArgs(preserved)); }
        internal void RaiseDeactivated() { Deactivated?.Invoke(this, new DeactivatedEventArgs()); }
        internal void RaiseClosing() { Closing?.Invoke(this, new ClosingEventArgs()); }
    }

    public abstract class ShellTileData
    {
        public string Title { get; set; }
    }

    public class StandardTileData : ShellTileData
    {
        public string BackTitle { get; set; }
        public string BackContent { get; set; }
    }

    /// <summary>A pinned Start tile; the tiles are kept in the host's storage folder.</summary>
    public class ShellTile
    {
        [JsonProperty] public Uri NavigationUri { get; private set; }
        [JsonProperty] internal StandardTileData Data { get; private set; }

        /// <summary>
        /// Lists only the tiles the app created, unlike the phone, whose ActiveTiles always starts
        /// with the application's own tile.
        /// </summary>
        public static IEnumerable<ShellTile> ActiveTiles { get { return PhoneHost.Current.Tiles.ToList(); } }

        /// <summary>
        /// Adds the tile and returns with the app still running, unlike the phone, which takes the
        /// user to Start and deactivates the app once a tile is created.
        /// </summary>
        public static void Create(Uri navigationUri, ShellTileData initialData)
        {
            if (ActiveTiles.Any(t => t.NavigationUri == navigationUri))
            {
                throw new InvalidOperationException("Tiles can only be created once for each uri");
            }
            PhoneHost.Current.Tiles.Add(new ShellTile { NavigationUri = navigationUri, Data = (StandardTileData)initialData });
            PhoneHost.Current.SaveTiles();
        }

        public void Update(ShellTileData data)
        {
            Data = (StandardTileData)data;
            PhoneHost.Current.SaveTiles();
        }

        public void Delete()
        {
            PhoneHost.Current.Tiles.Remove(this);
            PhoneHost.Current.SaveTiles();
        }
    }
}

namespace Microsoft.Phone.Tasks
{
    public class SmsComposeTask
    {
        public string To { get; set; }
        public string Body { get; set; }

        /// <summary>
        /// Only prints the message through the host, whereas the phone opens the messaging app with
        /// To and Body filled in and leaves this app.
        /// </summary>
        public void Show()
        {
            PhoneHost.Current.Show("SMS to " + To + ":\n" + Body);
        }
    }
}

namespace Microsoft.Phone.Info
{
    /// <summary>Only imported by the app; no device figures are read.</summary>
    public static class DeviceStatus { }
}

namespace Microsoft.Phone.Net.NetworkInformation
{
    public enum NetworkInterfaceType { None, Unknown, Ethernet, Wireless80211, MobileBroadbandGsm, MobileBroadbandCdma }

    /// <summary>Reports this machine's connection: the first working interface other than loopback.</summary>
    public static class NetworkInterface
    {
        public static NetworkInterfaceType NetworkInterfaceType
        {
            get
            {
                var working = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces()
                    .FirstOrDefault(n => n.OperationalStatus == System.Net.NetworkInformation.OperationalStatus.Up
                        && n.NetworkInterfaceType != System.Net.NetworkInformation.NetworkInterfaceType.Loopback);
                switch (working?.NetworkInterfaceType)
                {
                    case null:
                        return NetworkInterfaceType.None;
                    case System.Net.NetworkInformation.NetworkInterfaceType.Wireless80211:
                        return NetworkInterfaceType.Wireless80211;
                    case System.Net.NetworkInformation.NetworkInterfaceType.Ethernet:
                    case System.Net.NetworkInformation.NetworkInterfaceType.GigabitEthernet:
                    case System.Net.NetworkInformation.NetworkInterfaceType.FastEthernetT:
                        return NetworkInterfaceType.Ethernet;
                    case System.Net.NetworkInformation.NetworkInterfaceType.Wwanpp:
                        return NetworkInterfaceType.MobileBroadbandGsm;
                    case System.Net.NetworkInformation.NetworkInterfaceType.Wwanpp2:
                        return NetworkInterfaceType.MobileBroadbandCdma;
                    default:
                        return NetworkInterfaceType.Unknown;
                }
            }
        }
    }
}

namespace Microsoft.Phone.Controls
{
    public class Panorama : ItemsControl
    {
        public object Title { get; set; }
        public int SelectedIndex { get; private set; }

        public object DefaultItem
        {
            get { return Items[SelectedIndex]; }
            set { SelectedIndex = Items.IndexOf(value); }
        }

        public override string ShownText() { return Title?.ToString(); }
    }

    public class PanoramaItem : ContentControl
    {
        public object Header { get; set; }

        public override string ShownText() { return Header?.ToString(); }
    }

    public class WrapPanel : Panel { }

    public class ContextMenu : ItemsControl
    {
        public bool IsOpen
        {
            get { return PhoneHost.Current.Overlays.Contains(this); }
            set { PhoneHost.Current.SetOpen(this, value); }
        }
    }

    public class MenuItem : Control
    {
        public object Header { get; set; }
        public event RoutedEventHandler Click;

        public override string ShownText() { return Header?.ToString(); }

        internal override void Tap()
        {
            ((ContextMenu)Parent).IsOpen = false;
            Click?.Invoke(this, new RoutedEventArgs());
        }
    }

    /// <summary>Gives an element its context menu; the menu's items see the element's DataContext.</summary>
    public static class ContextMenuService
    {
        public static ContextMenu GetContextMenu(FrameworkElement element) { return element.ContextMenu; }

        public static void SetContextMenu(FrameworkElement element, ContextMenu value)
        {
            element.ContextMenu = value;
            value.Parent = element;
        }
    }
}

namespace ImageTools
{
    public class ExtendedImage
    {
        public Uri UriSource { get; set; }
    }
}

namespace ImageTools.IO
{
    /// <summary>Nothing is drawn on this phone, so a decoder is taken and never needed.</summary>
    public static class Decoders
    {
        public static void AddDecoder<TDecoder>() { }
    }
}

namespace ImageTools.IO.Gif
{
    public class GifDecoder { }
}

namespace ImageTools.Controls
{
    public class AnimatedImage : Image
    {
        public ExtendedImage Source { get; set; }
    }
}

namespace System.IO.IsolatedStorage
{
    /// <summary>The app's settings, kept as JSON in the host's storage folder across runs.</summary>
    public sealed class IsolatedStorageSettings
    {
        private static readonly JsonSerializerSettings Json = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.All };
        private static IsolatedStorageSettings current;
        private readonly Dictionary<string, object> values;

        private IsolatedStorageSettings()
        {
            string path = FilePath();
            values = File.Exists(path)
                ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(path), Json)
                : new Dictionary<string, object>();
        }

        public static IsolatedStorageSettings ApplicationSettings { get { return current ?? (current = new IsolatedStorageSettings()); } }

        public object this[string key]
        {
            get { return values[key]; }
            set { values[key] = value; }
        }

        public bool Contains(string key) { return values.ContainsKey(key); }

        /// <summary>
        /// The settings reach storage only when Save is called, unlike the phone, which also saves
        /// IsolatedStorageSettings when the app exits.
        /// </summary>
        public void Save() { File.WriteAllText(FilePath(), JsonConvert.SerializeObject(values, Json)); }

        /// <summary>A new run of the app reads the settings again from storage.</summary>
        internal static void Reload() { current = null; }

        private static string FilePath() { return Path.Combine(PhoneHost.Current.StorageFolder, "settings.json"); }
    }
}
