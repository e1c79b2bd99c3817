/*
 * Builds a window title from bound values: values[0] is a document path, values[1] a fallback,
 * values[2] a changed flag and an optional values[3] an advanced-mode flag. The Title, ShowVersion
 * and MainWindow dependency properties supply the product name, whether the entry assembly version
 * is appended, and the window whose resources hold the advanced-mode text. Convert picks one of
 * eight formats depending on whether a document name and advanced text exist and whether the
 * version is shown. ConvertBack always throws NotSupportedException.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Shapes;

namespace DranoVan.Windows.Converters
{
    public class TitleConverter : Freezable, IMultiValueConverter
    {
        #region DependencyProperty

        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(object), typeof(TitleConverter), new UIPropertyMetadata((object)null));
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public static readonly DependencyProperty IsMasterProperty = DependencyProperty.Register("IsMaster", typeof(bool), typeof(TitleConverter), new UIPropertyMetadata(false));
        public bool IsMaster
        {
            get { return (bool)GetValue(IsMasterProperty); }
            set { SetValue(IsMasterProperty, value); }
        }

        /// <summary>
        /// Without a window no resource lookup happens, so the advanced segment is left out even
        /// when values[3] is true.
        /// </summary>
        public static readonly DependencyProperty MainWindowProperty = DependencyProperty.Register("MainWindow", typeof(Window), typeof(TitleConverter), new UIPropertyMetadata(null));
        public Window MainWindow
        {
            get { return (Window)GetValue(MainWindowProperty); }
            set { SetValue(MainWindowProperty, value); }
        }

        /// <summary>
        /// Defaults to true, so the entry assembly version is appended unless this is turned off.
        /// </summary>
        public static readonly DependencyProperty ShowVersionProperty = DependencyProperty.Register("ShowVersion", typeof(bool), typeof(TitleConverter), new UIPropertyMetadata(true));
        public bool ShowVersion
        {
            get { return (bool)GetValue(ShowVersionProperty); }
            set { SetValue(ShowVersionProperty, value); }
        }
        
        #endregion

        #region Methods

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // While the document binding is unset, values[1] is returned as is and no formatting
            // takes place.
            if (values[0] == DependencyProperty.UnsetValue) return values[1];

            string advanced = null;
            var title = Title;
            var doc = (string) values[0];
            // Counts as changed only when values[2] is a boxed true; any other value leaves out
            // the '*' marker.
            var changed = values[2] is bool && (bool) values[2];

            bool? advancedMode = null;
            if ((values).Count() > 3)
            {
                // A null or non-bool values[3] becomes null and is treated as off, so the OFF
                // resource text is still shown.
                advancedMode = values[3] as bool?;

                if (MainWindow != null)
                {
                    if (advancedMode ?? false)
                    {
                        advanced = (string)MainWindow.TryFindResource("AdvancedMode_ON");
                    }
                    else
                    {
                        advanced = (string)MainWindow.TryFindResource("AdvancedMode_OFF"); 
                    }
                }
            }

            Assembly curAssembly;
            Version ver;
            // The version comes from the process entry assembly, not from the assembly that holds
            // this converter.
            curAssembly = Assembly.GetEntryAssembly();
            ver = curAssembly.GetName().Version;

            if (string.IsNullOrEmpty(doc))
            {
                if (string.IsNullOrEmpty(advanced))
                {
                    if (ShowVersion) return string.Format("{0}{1} {2}", title, changed ? "*" : "", ver.ToString());
                    return string.Format("{0}{1}", title, changed ? "*" : "");
                }
                else
                {
                    if (ShowVersion) return string.Format("{0}{1}; {2}; [{3}]", title, changed ? "*" : "", advanced, ver.ToString());
                    return string.Format("{0}{1}; {2}", title, changed ? "*" : "", advanced);    
                }
            }
            else
            {
                doc = System.IO.Path.GetFileNameWithoutExtension(doc);
                if (string.IsNullOrEmpty(advanced))
                {
                    if (ShowVersion) return string.Format("{0} - {1}{2}; {3}", doc, title, changed ? "*" : "", ver.ToString());
                    return string.Format("{0} - {1}{2}", doc, title, changed ? "*" : "");
                }
                else
                {
                    if (ShowVersion) return string.Format("{0} - {1}{2}; {3}; {4}", doc, title, changed ? "*" : "", advanced, ver.ToString());
                    return string.Format("{0} - {1}{2}; {3}", doc, title, changed ? "*" : "", advanced);
                }
            }
        }

        public virtual object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            OnPropertyChanged(new DependencyPropertyChangedEventArgs());

            throw new NotSupportedException();
        }

        protected override Freezable CreateInstanceCore()
        {
            return this;
        }

        #endregion
    }
}
