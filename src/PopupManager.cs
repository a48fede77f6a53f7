/*
 * Closes the ChildWinDemo hosting a popup's content by walking up three nested Grid parents to the
 * window.
 */
using System.Windows;
using System.Windows.Controls;

namespace MinoZa
{
    public static class PopupManager
    {
        /// <summary>popupContent接口行为</summary>
        public static void CloseMeAsPopup(this FrameworkElement popupContent)
        {
            // Any missing parent, or one of another type, ends the walk silently and leaves the
            // window open.
            Grid grid1 = popupContent.Parent as Grid;
            if (grid1 == null)
            {
                return;
            }
            Grid grid2 = grid1.Parent as Grid;

            if (grid2 == null)
            {
                return;
            }

            Grid grid3 = grid2.Parent as Grid;

            if (grid3 == null)
            {
                return;
            }

            ChildWinDemo win = grid3.Parent as ChildWinDemo;

            if (win == null)
            {
                return;
            }

            win.Close();
        }
    }
}
