/*
 * Shows this docking control either as the content of a new 200 by 240 top-level window or docked
 * to the left edge of the DockPanel given at construction. Without a parent panel, the window
 * route is always taken, whatever dock value is requested.
 */
using System.Windows;
using System.Windows.Controls;

using DranoVan.DockingControl;

namespace DranoVan.Windows
{
    public class DockWindow : DranoVan.DockingControl.DockingControl
    {
        DockPanel parent;

        public DockWindow(DockPanel parentDockPanel = null)
        {
            parent = parentDockPanel;
        }

        public bool Docking(RetDock dock)
        {
            if(parent == null)
            {
                dock = RetDock.Window;
            }

            if(dock == RetDock.Window)
            {
                Window w = new Window();
                w.Title = "My User Control Dialog";
                w.Content = this;
                w.Height = 200;
                w.Width = 240;

                w.Show();
            }
            else
            {
                DockPanel.SetDock(this, Dock.Left);
                parent.Children.Add(this);
            }

            // The result is true on both routes.
            return true;
        }
    }
}
