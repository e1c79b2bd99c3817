using System;
using System.Windows;

namespace DranoVan.DockingControl
{
    /// <summary>
    /// Screen position of a docking window being dragged.
    /// </summary>
    public class DockingEventArgs : EventArgs
    {
        public Point position;

        public DockingEventArgs(Point p)
        {
            position = p;
        }
    }
}
