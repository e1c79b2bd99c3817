/*
 * Stores a window's position, size and state as a settings node, and saves and loads them through
 * the base SettingsNode helpers. Each setter raises a property change only when the value really
 * changes, so loading equal values fires no notifications. SaveNode and LoadNode use the same five
 * keys with the Local settings type, and those strings must match for a saved value to be found
 * again.
 */
using System.Windows;

using DranoVan.Tools;

namespace DranoVan.Windows
{
    public class SettingsWindow : SettingsNode
    {
        double _left;
        public double Left
        {
            get { return _left; }
            set
            {
                // Because of the inequality test, assigning NaN raises the event every time, since
                // NaN never equals itself.
                if (_left != value)
                {
                    _left = value;
                    RaisePropertyChanged("Left");
                }
            }
        }

        double _top;
        public double Top
        {
            get { return _top; }
            set
            { 
                if(_top != value)
                {
                    _top = value;
                    RaisePropertyChanged("Top");
                }
            }
        }

        double _height;
        public double Height
        {
            get { return _height; }
            set
            { 
                if(_height != value)
                {
                    _height = value;
                    RaisePropertyChanged("Height");
                }
            }
        }

        double _width;
        public double Width
        {
            get { return _width; }
            set
            {
                if (_width != value)
                {
                    _width = value;
                    RaisePropertyChanged("Width");
                }
            }
        }

        WindowState _state;
        public WindowState WindowState
        {
            get { return _state; }
            set
            {
                if (_state != value)
                {
                    _state = value;
                    RaisePropertyChanged("WindowState");
                }
            }
        }

        /// <summary>
        /// The base is given SettingsTypeEnum.None, while each value below names Local explicitly.
        /// </summary>
        public SettingsWindow()
            : base(SettingsTypeEnum.None)
        {
        }

        public override void SaveNode()
        {
            this.SaveValue<double>(Left, "Left", SettingsTypeEnum.Local);
            this.SaveValue<double>(Top, "Top", SettingsTypeEnum.Local);
            this.SaveValue<double>(Height, "Height", SettingsTypeEnum.Local);
            this.SaveValue<double>(Width, "Width", SettingsTypeEnum.Local);
            this.SaveValue<WindowState>(WindowState, "WindowState", SettingsTypeEnum.Local);
        }

        public override bool LoadNode()
        {
            // Each load receives the current property value and the shared bResult by reference;
            // whatever bResult holds after the fifth load is returned.
            bool bResult = true;
            Left = this.LoadValue<double>("Left", SettingsTypeEnum.Local, Left, ref bResult);
            Top = this.LoadValue<double>("Top", SettingsTypeEnum.Local, Top, ref bResult);
            Height = this.LoadValue<double>("Height", SettingsTypeEnum.Local, Height, ref bResult);
            Width = this.LoadValue<double>("Width", SettingsTypeEnum.Local, Width, ref bResult);
            WindowState = this.LoadValue<WindowState>("WindowState", SettingsTypeEnum.Local, WindowState, ref bResult);

            return bResult;
        }
    }
}
