using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Microsoft.Phone.Controls;

namespace MinoZa
{
    /// <summary>
    /// A window shown in a Popup over a page. Its content sits in the innermost of three nested
    /// grids, so PopupManager.CloseMeAsPopup finds this window three Grid parents up; the content
    /// inherits this window's DataContext.
    /// </summary>
    public partial class ChildWinDemo : UserControl
    {
        private Popup popup = new Popup();

        /// <summary>
        /// page is the page the window is shown over; it stays as it is underneath.
        /// </summary>
        public ChildWinDemo(PhoneApplicationPage page)
        {
            InitializeComponent();
        }

        public void Show(FrameworkElement content)
        {
            ContentGrid.Children.Add(content);
            popup.Child = this;
            popup.IsOpen = true;
        }

        public void Close()
        {
            popup.IsOpen = false;
        }
    }
}
