// Stand-in for the phone itself: runs the app on one UI thread, raises its lifecycle, takes the
// user's input (tap, hold, type, Back, Start, resume) and prints the screen. The emulator and the
// tests drive the app through this class.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.IO.IsolatedStorage;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Newtonsoft.Json;

namespace PhoneStandIn
{
    public class PhoneHost
    {
        private static readonly Uri External = new Uri("app://external/");
        private readonly Func<Application> createApp;
        private readonly UiThread ui = new UiThread();

        internal PhoneApplicationFrame Frame;
        internal Control Focused;
        internal readonly List<FrameworkElement> Overlays = new List<FrameworkElement>();
        internal readonly List<ShellTile> Tiles;

        /// <summary>A phone whose storage and Start screen live in the folder; the app is made by createApp.</summary>
        public PhoneHost(Func<Application> createApp, string storageFolder, TextWriter output)
        {
            this.createApp = createApp;
            StorageFolder = storageFolder;
            Output = output;
            Directory.CreateDirectory(storageFolder);
            string tiles = Path.Combine(storageFolder, "tiles.json");
            Tiles = File.Exists(tiles) ? JsonConvert.DeserializeObject<List<ShellTile>>(File.ReadAllText(tiles)) : new List<ShellTile>();
            Current = this;
        }

        public static PhoneHost Current { get; private set; }
        public string StorageFolder { get; }
        public TextWriter Output { get; }
        public bool Running { get; private set; }

        /// <summary>True once the app has closed or ended on an unhandled exception.</summary>
        public bool Ended { get; private set; }

        /// <summary>What the phone has shown besides the pages: message boxes and the SMS composer.</summary>
        public List<string> Shown { get; } = new List<string>();

        internal void Show(string text)
        {
            Shown.Add(text);
            Output.WriteLine(text);
        }

        internal void SaveTiles()
        {
            File.WriteAllText(Path.Combine(StorageFolder, "tiles.json"), JsonConvert.SerializeObject(Tiles));
        }

        internal void SetOpen(FrameworkElement overlay, bool open)
        {
            Overlays.Remove(overlay);
            if (open)
            {
                Overlays.Add(overlay);
            }
        }

        /// <summary>Starts the app as from its tile: Launching, then navigation to the uri.</summary>
        public void Launch(string uri = "/MainPage.xaml")
        {
            Environment.CurrentDirectory = AppContext.BaseDirectory;
            IsolatedStorageSettings.Reload();
            Overlays.Clear();
            Running = true;
            Ended = false;
            Run(() =>
            {
                createApp();
                PhoneApplicationService.Current.RaiseLaunching();
                Frame.Navigate(new Uri(uri, UriKind.Relative));
            });
        }

        public void Tap(string target)
        {
            Run(() => Find(target, e => true)?.Tap());
        }

        public void Hold(string target)
        {
            Run(() =>
            {
                var element = Find(target, e => e.ContextMenu != null);
                if (element != null)
                {
                    element.ContextMenu.IsOpen = true;
                }
            });
        }

        public void Type(string target, string text)
        {
            Run(() =>
            {
                if (Find(target, e => e is TextBox) is TextBox box)
                {
                    box.Focus();
                    box.Text = text;
                }
            });
        }

        /// <summary>The Back key: the page before, or on the first page the app closes.</summary>
        public void Back()
        {
            if (Running && Frame.BackStack.Count == 0)
            {
                Close();
                return;
            }
            Run(() => Frame.GoBack());
        }

        /// <summary>The Start button: the page is left for outside the app, which is deactivated.</summary>
        public void Home()
        {
            LeaveApp(NavigationMode.New, () => PhoneApplicationService.Current.RaiseDeactivated());
        }

        /// <summary>Back to the app: dormant (the same instances) or tombstoned (a new app and new pages with their State).</summary>
        public void Resume(bool tombstoned)
        {
            if (Running || Ended)
            {
                Show("(no app in the background to resume)");
                return;
            }
            Running = true;
            Run(() =>
            {
                if (!tombstoned)
                {
                    PhoneApplicationService.Current.RaiseActivated(true);
                    Frame.Page.Arrive(NavigationMode.Back);
                    return;
                }
                var old = Frame;
                var state = PhoneApplicationService.Current.State;
                Overlays.Clear();
                Focused = null;
                createApp();
                PhoneApplicationService.Current.State = state;
                foreach (var entry in old.BackStack.Reverse())
                {
                    Frame.BackStack.Push(new JournalEntry(entry.Uri, entry.State, null));
                }
                PhoneApplicationService.Current.RaiseActivated(false);
                Frame.Show(Frame.CreatePage(old.Page.Uri, old.Page.State), NavigationMode.Back);
            });
        }

        /// <summary>Closes the app as the Back key on its first page does: the page is left, then Closing.</summary>
        public void Close()
        {
            LeaveApp(NavigationMode.Back, () => PhoneApplicationService.Current.RaiseClosing());
            Ended = true;
        }

        /// <summary>The page is left for outside the app, the lifecycle event is raised and the settings are saved.</summary>
        private void LeaveApp(NavigationMode mode, Action lifecycle)
        {
            Run(() =>
            {
                Frame.Page.Leave(External, mode);
                lifecycle();
                IsolatedStorageSettings.ApplicationSettings.Save();
            });
            Running = false;
        }

        /// <summary>The current page's visible elements, one a line, then any open popup or context menu.</summary>
        public string Screen()
        {
            var text = new StringBuilder();
            if (!Running)
            {
                return Ended ? "(the app has closed)\n" : "(Start screen: the app is in the background)\n";
            }
            Print(Frame.Page, 0, text);
            foreach (var overlay in Overlays)
            {
                text.Append("[open]\n");
                Print(overlay, 1, text);
            }
            return text.ToString();
        }

        /// <summary>The pinned tiles with their uris and texts.</summary>
        public string TileList()
        {
            return string.Concat(Tiles.Select(t => "Tile " + t.NavigationUri + ": " + t.Data.Title + " | "
                + t.Data.BackTitle + " | " + t.Data.BackContent + "\n"));
        }

        private static void Print(FrameworkElement element, int depth, StringBuilder text)
        {
            if (element.Visibility == Visibility.Collapsed)
            {
                return;
            }
            text.Append(new string(' ', 2 * depth)).Append(element.GetType().Name);
            if (!string.IsNullOrEmpty(element.Name))
            {
                text.Append(' ').Append(element.Name);
            }
            if (!string.IsNullOrEmpty(element.ShownText()))
            {
                text.Append(" \"").Append(element.ShownText().Replace("\n", "\\n")).Append('"');
            }
            if (element.Parent is Panorama panorama && panorama.DefaultItem == element)
            {
                text.Append(" (shown)");
            }
            text.Append('\n');
            foreach (var child in element.ChildElements())
            {
                Print(child, depth + 1, text);
            }
        }

        private IEnumerable<FrameworkElement> Visible(FrameworkElement element)
        {
            if (element.Visibility == Visibility.Collapsed)
            {
                yield break;
            }
            yield return element;
            foreach (var inner in element.ChildElements().SelectMany(Visible))
            {
                yield return inner;
            }
        }

        /// <summary>
        /// The one visible element with this x:Name, or else with this text; "Name/X" looks for X
        /// inside the element Name only.
        /// </summary>
        private FrameworkElement Find(string target, Func<FrameworkElement, bool> fits)
        {
            var all = Visible(Frame.Page).Concat(Overlays.SelectMany(Visible)).Where(fits).ToList();
            int slash = target.IndexOf('/');
            if (slash > 0)
            {
                var scope = Find(target.Substring(0, slash), e => true);
                if (scope == null)
                {
                    return null;
                }
                all = Visible(scope).Skip(1).Where(fits).ToList();
                target = target.Substring(slash + 1);
            }
            var found = all.Where(e => e.Name == target).ToList();
            if (found.Count == 0)
            {
                found = all.Where(e => e.ShownText() == target).ToList();
            }
            if (found.Count != 1)
            {
                Show(found.Count == 0 ? "No element " + target : target + " is ambiguous: " + found.Count + " elements");
                return null;
            }
            return found[0];
        }

        /// <summary>Runs one input on the UI thread and waits until all the work it started is done.</summary>
        private void Run(Action input)
        {
            if (!Running)
            {
                Show("(the app is not running)");
                return;
            }
            ui.Post(input);
            ui.RunUntilIdle(exception =>
            {
                if (!Application.Current.RaiseUnhandledException(exception))
                {
                    Running = false;
                    Ended = true;
                    Show("The app ended: " + exception.GetType().Name + ": " + exception.Message);
                }
            });
        }

        /// <summary>The UI thread's queue; web replies come back on it through the SynchronizationContext.</summary>
        private class UiThread : SynchronizationContext
        {
            private readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
            private int pending;

            public override void Post(SendOrPostCallback d, object state) { queue.Add(() => d(state)); }

            public void Post(Action action) { queue.Add(action); }

            public override void OperationStarted() { Interlocked.Increment(ref pending); }

            public override void OperationCompleted()
            {
                Interlocked.Decrement(ref pending);
                queue.Add(() => { });
            }

            public override SynchronizationContext CreateCopy() { return this; }

            public void RunUntilIdle(Action<Exception> unhandled)
            {
                var previous = Current;
                SetSynchronizationContext(this);
                while (queue.TryTake(out var work, Volatile.Read(ref pending) > 0 ? Timeout.Infinite : 0))
                {
                    try
                    {
                        work();
                    }
                    catch (Exception exception)
                    {
                        unhandled(exception);
                    }
                }
                SetSynchronizationContext(previous);
            }
        }
    }
}
