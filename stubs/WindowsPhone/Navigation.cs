// Stand-in for Silverlight's System.Windows.Navigation and the phone's page frame
// (Microsoft.Phone.Controls.PhoneApplicationFrame / PhoneApplicationPage): pages named by their
// XAML's x:Class, query strings, a back stack of page instances with their State, and the
// navigation order the phone keeps.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using PhoneStandIn;

namespace System.Windows.Navigation
{
    /// <summary>
    /// Only New and Back exist in this stub, unlike Silverlight's NavigationMode, which also has
    /// Forward and Refresh.
    /// </summary>
    public enum NavigationMode { New, Back }

    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(Uri uri, NavigationMode mode, object content)
        {
            Uri = uri;
            NavigationMode = mode;
            Content = content;
        }

        public Uri Uri { get; }
        public NavigationMode NavigationMode { get; }
        public object Content { get; }
    }

    /// <summary>
    /// Has no Cancel property in this stub, so a page's OnNavigatingFrom cannot stop a navigation
    /// as it can in Silverlight.
    /// </summary>
    public class NavigatingCancelEventArgs : EventArgs
    {
        public NavigatingCancelEventArgs(Uri uri, NavigationMode mode)
        {
            Uri = uri;
            NavigationMode = mode;
        }

        public Uri Uri { get; }
        public NavigationMode NavigationMode { get; }
    }

    public delegate void NavigatedEventHandler(object sender, NavigationEventArgs e);

    public class NavigationFailedEventArgs : EventArgs
    {
        public NavigationFailedEventArgs(Uri uri, Exception exception)
        {
            Uri = uri;
            Exception = exception;
        }

        public Uri Uri { get; }
        public Exception Exception { get; }
        public bool Handled { get; set; }
    }

    public delegate void NavigationFailedEventHandler(object sender, NavigationFailedEventArgs e);

    public class NavigationService
    {
        private readonly PhoneApplicationFrame frame;

        internal NavigationService(PhoneApplicationFrame frame) { this.frame = frame; }

        public bool Navigate(Uri source) { return frame.Navigate(source); }

        public void GoBack() { frame.GoBack(); }
    }

    public class NavigationContext
    {
        internal NavigationContext(Uri uri)
        {
            string text = uri.OriginalString;
            int query = text.IndexOf('?');
            QueryString = query < 0 ? new Dictionary<string, string>() : text.Substring(query + 1).Split('&')
                .Select(pair => pair.Split(new[] { '=' }, 2))
                .ToDictionary(pair => Uri.UnescapeDataString(pair[0]), pair => pair.Length > 1 ? Uri.UnescapeDataString(pair[1]) : "");
        }

        public IDictionary<string, string> QueryString { get; }
    }
}

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : UserControl
    {
        internal Uri Uri;

        public IDictionary<string, object> State { get; internal set; } = new Dictionary<string, object>();
        public NavigationService NavigationService { get; internal set; }
        public NavigationContext NavigationContext { get; internal set; }

        protected virtual void OnNavigatedTo(NavigationEventArgs e) { }
        protected virtual void OnNavigatingFrom(NavigatingCancelEventArgs e) { }
        protected virtual void OnNavigatedFrom(NavigationEventArgs e) { }

        /// <summary>Leaving the page: OnNavigatingFrom, then OnNavigatedFrom.</summary>
        internal void Leave(Uri target, NavigationMode mode)
        {
            OnNavigatingFrom(new NavigatingCancelEventArgs(target, mode));
            OnNavigatedFrom(new NavigationEventArgs(target, mode, null));
        }

        internal void Arrive(NavigationMode mode)
        {
            OnNavigatedTo(new NavigationEventArgs(Uri, mode, this));
        }
    }

    internal class JournalEntry
    {
        internal JournalEntry(Uri uri, IDictionary<string, object> state, PhoneApplicationPage page)
        {
            Uri = uri;
            State = state;
            Page = page;
        }

        internal Uri Uri { get; }
        internal IDictionary<string, object> State { get; }
        internal PhoneApplicationPage Page { get; }
    }

    public class PhoneApplicationFrame : ContentControl
    {
        /// <summary>The pages behind the current one; after tombstoning an entry keeps only uri and State.</summary>
        internal readonly Stack<JournalEntry> BackStack = new Stack<JournalEntry>();

        public PhoneApplicationFrame() { PhoneHost.Current.Frame = this; }

        public event NavigatedEventHandler Navigated;
        public event NavigationFailedEventHandler NavigationFailed;

        internal PhoneApplicationPage Page { get { return Content as PhoneApplicationPage; } }

        /// <summary>
        /// Runs the whole navigation before returning, so the new page's OnNavigatedTo has already
        /// run when this returns, unlike the phone's frame, which navigates asynchronously. A
        /// failure is also rethrown even when a NavigationFailed handler sets Handled.
        /// </summary>
        public bool Navigate(Uri source)
        {
            PhoneApplicationPage page;
            try
            {
                page = CreatePage(source, null);
            }
            catch (Exception exception)
            {
                NavigationFailed?.Invoke(this, new NavigationFailedEventArgs(source, exception));
                throw;
            }
            if (Page != null)
            {
                Page.Leave(source, NavigationMode.New);
                BackStack.Push(new JournalEntry(Page.Uri, Page.State, Page));
            }
            Show(page, NavigationMode.New);
            return true;
        }

        public void GoBack()
        {
            var entry = BackStack.Pop();
            Page.Leave(entry.Uri, NavigationMode.Back);
            Show(entry.Page ?? CreatePage(entry.Uri, entry.State), NavigationMode.Back);
        }

        /// <summary>Creates the page named by the x:Class of the XAML that the uri's path names.</summary>
        internal PhoneApplicationPage CreatePage(Uri uri, IDictionary<string, object> state)
        {
            var assembly = Application.Current.GetType().Assembly;
            string path = uri.OriginalString.Split('?')[0].TrimStart('/');
            XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";
            string cls;
            using (var stream = assembly.GetManifestResourceStream(path)
                ?? throw new InvalidOperationException("No page at " + uri))
            {
                cls = (string)XDocument.Load(stream).Root.Attribute(x + "Class");
            }
            var page = (PhoneApplicationPage)Activator.CreateInstance(assembly.GetType(cls, true));
            page.Uri = uri;
            page.NavigationService = new NavigationService(this);
            page.NavigationContext = new NavigationContext(uri);
            if (state != null)
            {
                page.State = state;
            }
            return page;
        }

        /// <summary>The frame shows the page, raises Navigated, then the page gets OnNavigatedTo and Loaded.</summary>
        internal void Show(PhoneApplicationPage page, NavigationMode mode)
        {
            Content = page;
            Navigated?.Invoke(this, new NavigationEventArgs(page.Uri, mode, page));
            page.Arrive(mode);
            page.RaiseLoaded();
        }
    }
}
