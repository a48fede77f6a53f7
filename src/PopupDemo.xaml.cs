/*
 * A popup control whose OK and Cancel buttons do the same thing: each closes it through
 * PopupManager.CloseMeAsPopup, passing this control, and neither sets a result.
 */
using System.Windows;
using System.Windows.Controls;


namespace MinoZa
{
    public partial class PopupDemo : UserControl
    {
        public PopupDemo()
        {
            InitializeComponent();
        }

        private void OKButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            PopupManager.CloseMeAsPopup(this);
        }

        private void CancelButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            PopupManager.CloseMeAsPopup(this);
        }
    }
}
