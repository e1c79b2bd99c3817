/*
 * Hosts the OSC oscillogram view inside a dockable panel and maps a set of dependency properties
 * onto it. The static constructor registers each property with a default value and a change
 * callback. Most callbacks cast the sender to WpfControl and forward the new value to a matching
 * OSC method, and a few have empty bodies. In the other direction, OSC_PropertyChanged copies the
 * visible range, the redraw flag and the cursor time from OSC back into these properties. The
 * public methods pass calls straight through to OSC, and the constructor hooks OSC's events only
 * after InitializeComponent has run.
 */
using static DiagramsOscilograms.GraphikaZones.Structures;
using DranoVan.DockingControl;
using System;
using System.Windows;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Windows.Media;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace DiagramsOscilograms
{
    /// <summary>
    /// Логика взаимодействия для WpfControl.xaml
    /// </summary>
    public partial class WpfControl: DockingControl  
    {
        //реализация ДП

        //реализация параметров нашего UserControl на основе DependencyProperty 

        //Чтобы значение ДП можно было сохранять в XML-разметке, 
        //оно должно быть свойством .NET, которое имеет значения Get и Set.
        //Чтобы пометить свойства как сериализуемые, добавьте атрибут XmlSerializable . 

        [XmlSerializable]
        public double CurrentTimeCursor { get { return (double)GetValue(CurrentTimeCursorProperty); } set { SetValue(CurrentTimeCursorProperty, value); } }

        [XmlSerializable]
        public string ComtradeFileName { get { return (string)GetValue(ComtradeFileNameProperty); } set { SetValue(ComtradeFileNameProperty, value); } }


        /// <summary>
        /// The default list is created once in the static constructor, so every control that never
        /// sets CoordLabels shares that same list instance.
        /// </summary>
        [XmlSerializable]
        public List<Tuple<double, string>> CoordLabels { get { return (List<Tuple<double, string>>)GetValue(CoordLabelsProperty); } set { SetValue(CoordLabelsProperty, value); } }
        [XmlSerializable]
        public System.Drawing.Rectangle CoordsRange { get { return (System.Drawing.Rectangle)GetValue(CoordsRangeProperty); } set { SetValue(CoordsRangeProperty, value); } }


        [XmlSerializable]
        public Color ColorForA { get { return (Color)GetValue(ColorForAProperty); } set { SetValue(ColorForAProperty, value); } }

        [XmlSerializable]
        public bool RedrawSignals { get { return (bool)GetValue(RedrawSignalsProperty); } set { SetValue(RedrawSignalsProperty, value); } }


        /// <summary>
        /// OSC_PropertyChanged writes this from OSC.VisibleRangeTime only while a binding is
        /// attached. Its change callback has an empty body, so setting it from outside does not
        /// reach OSC.
        /// </summary>
        [XmlSerializable]
        public Tuple<double, double> VisibleTimeRange { get { return (Tuple<double, double>)GetValue(VisibleTimeRangeProperty); } set { SetValue(VisibleTimeRangeProperty, value); } }

        /// <summary>
        /// The getter returns the copy made by CoerceTransPotoks, not the list passed to the
        /// setter, so later edits to the caller's list are not seen through this property.
        /// </summary>
        [XmlSerializable]
        public List<TransPotokStructure> TransPotoksList { get { return (List<TransPotokStructure>)GetValue(TransPotoksListProperty); } set { SetValue(TransPotoksListProperty, value); } }
        public static readonly DependencyProperty TransPotoksListProperty;

        /// <summary>
        /// Every change is forwarded to OSC.RangeTimeChanged, including a change to null.
        /// </summary>
        [XmlSerializable]
        public List<double> RangeTime { get { return (List<double>)GetValue(RangeTimeProperty); } set { SetValue(RangeTimeProperty, value); } }
        public static readonly DependencyProperty RangeTimeProperty;

        [XmlSerializable]
        public bool SplashSignals { get { return (bool)GetValue(SplashSignalsProperty); } set { SetValue(SplashSignalsProperty, value); } }


        public static readonly DependencyProperty VisibleTimeRangeProperty;
        public static readonly DependencyProperty SplashSignalsProperty;
        public static readonly DependencyProperty ColorForAProperty;
        public static readonly DependencyProperty RedrawSignalsProperty;
        public static readonly DependencyProperty CoordsRangeProperty;
        public static readonly DependencyProperty CoordLabelsProperty;
        public static readonly DependencyProperty ComtradeFileNameProperty;
        public static readonly DependencyProperty CurrentTimeCursorProperty;

        /// <summary>
        /// Fills the readonly DependencyProperty fields before any instance exists. Each
        /// registration pairs a default with its callback: null for the lists and the tuple, false
        /// for the two flags, zero for the cursor, and a single space for the file name. The name
        /// strings passed to Register must match the CLR wrapper names so that XAML bindings and
        /// serialization find them.
        /// </summary>
        static WpfControl()
        {
            // Индикация интересующей величины
            var tetmd = new FrameworkPropertyMetadata(null, TransPotoksListChanged, CoerceTransPotoks);

            // Регистрация пользовательского свойства зависимости
            TransPotoksListProperty = DependencyProperty.Register(
                "TransPotoksList", typeof(List<TransPotokStructure>), typeof(WpfControl),
                tetmd,
                ValidateCurrentNumber);

            // Индикация интересующей величины
            var tetmd2 = new FrameworkPropertyMetadata(null, RangeTimeChanged);

            // Регистрация пользовательского свойства
            RangeTimeProperty = DependencyProperty.Register(
                "RangeTime", typeof(List<double>), typeof(WpfControl),
                tetmd2);

            // Индикация интересующей величины
            var tetmd3 = new FrameworkPropertyMetadata(false, SplashSignalsChanged);

            // Регистрация пользовательского свойства
            SplashSignalsProperty = DependencyProperty.Register(
                "SplashSignals", typeof(bool), typeof(WpfControl),
                tetmd3);


            // Индикация интересующей величины
            var tetmd1 = new FrameworkPropertyMetadata(null, VisibleTimeRangeChanged);

            // Регистрация пользовательского свойства
            VisibleTimeRangeProperty = DependencyProperty.Register(
                "VisibleTimeRange", typeof(Tuple<double, double>), typeof(WpfControl),
                tetmd1);

            // Индикация интересующей величины
            var tetmd5 = new FrameworkPropertyMetadata(new Color(), ColorForAChanged);

            // Регистрация пользовательского свойства
            ColorForAProperty = DependencyProperty.Register(
                "ColorForA", typeof(Color), typeof(WpfControl),
                tetmd5);
            // Индикация интересующей величины
            var tetmd6 = new FrameworkPropertyMetadata(false, RedrawSignalsChanged);

            // Регистрация пользовательского свойства
            RedrawSignalsProperty = DependencyProperty.Register(
                "RedrawSignals", typeof(bool), typeof(WpfControl),
                tetmd6);

            // Индикация интересующей величины
            var tetmd7 = new FrameworkPropertyMetadata(new System.Drawing.Rectangle(), CoordsRangeChanged);

            // Регистрация пользовательского свойства
            CoordsRangeProperty = DependencyProperty.Register(
                "CoordsRange", typeof(System.Drawing.Rectangle), typeof(WpfControl),
                tetmd7);

            // Индикация интересующей величины
            var tetmd8 = new FrameworkPropertyMetadata(new List<Tuple<double, string>>(), CoordLabelsChanged);

            // Регистрация пользовательского свойства
            CoordLabelsProperty = DependencyProperty.Register(
                "CoordLabels", typeof(List<Tuple<double, string>>), typeof(WpfControl),
                tetmd8);

            // Индикация интересующей величины
            var tetmd10 = new FrameworkPropertyMetadata(" ", ComtradeFileChanged);

            // Регистрация пользовательского свойства
            ComtradeFileNameProperty = DependencyProperty.Register(
                "ComtradeFileName", typeof(string), typeof(WpfControl),
                tetmd10);
            // Индикация интересующей величины
            var tetmd4 = new FrameworkPropertyMetadata((double)0, CurrentTimeCursorChanged);

            // Регистрация пользовательского свойства
            CurrentTimeCursorProperty = DependencyProperty.Register(
                "CurrentTimeCursor", typeof(double), typeof(WpfControl),
                tetmd4);
        }

        /// <summary>
        /// Validation callback registered for TransPotoksList. Returning true accepts every value,
        /// including null.
        /// </summary>
        public static bool ValidateCurrentNumber(object value)
        {
            return true;
        }

        ///
        /// Приведение типа (CoerceValueCallback)
        /// 
        private static object CoerceTransPotoks(DependencyObject d, object value)
        {
            // Null stays null, and any other value is copied into a new list, so the stored value
            // is never the caller's instance. Because each copy is a new reference, setting the
            // same list again still counts as a change and reaches TransPotoksListChanged.
            List<TransPotokStructure> TPS = null;
            if (value != null)
            {
                TPS= new List<TransPotokStructure>((List<TransPotokStructure>)value);
            }
            return TPS;
        }

        private static object CoerceMaximum(DependencyObject d, object value)
        {
            return value;
        }

        public static void CurrentTimeCursorChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
        }

        public static void CoordLabelsChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            if (d != null)
            {
                // The cast holds because every property here is registered with WpfControl as its
                // owner type.
                WpfControl wpf = (WpfControl)d;
                wpf.OSC.CoordLabelsChanged((List<Tuple<double, string>>)e.NewValue);
            }
        }

        public static void CoordsRangeChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            if (d != null)
            {
                WpfControl wpf = (WpfControl)d;
            }
        }
        public static void RedrawSignalsChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            if (d != null)
            {
                WpfControl wpf = (WpfControl)d;
                // Button_Click and OSC_PropertyChanged both set RedrawSignals, so both land here
                // whenever the new value differs from the old one.
                wpf.OSC.MakeButVis((bool)e.NewValue);
            }
        }

        public static void ColorForAChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            if (d != null)
            {
                WpfControl wpf = (WpfControl)d;
                // OSC receives the new colour directly. The registered default, new Color(), has
                // all four channels at zero, but a default never raises this callback.
                wpf.OSC.FillColorOnPanel((Color)e.NewValue);
            }
        }

        public static void VisibleTimeRangeChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
        }

        public static void SplashSignalsChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            if (d != null)
            {
                WpfControl wpf = (WpfControl)d;
                // The new flag is passed on unchanged to OSC.SplashSignalsChanged.
                wpf.OSC.SplashSignalsChanged((bool)e.NewValue);
            }
        }

        public static void ComtradeFileChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            if (d != null)
            {
                WpfControl wpf = (WpfControl)d;
                // The registered default is a single space, which would pass this test, but a
                // default value never raises this callback. Only an explicit non-empty name
                // triggers the import, with the same 1000 argument that the public ImportComtrade
                // method passes.
                if (e.NewValue != null && (string)e.NewValue != "")
                    wpf.OSC.ImportComtrade((string)e.NewValue, 1000);
            }
        }

        public static void RangeTimeChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            if (d != null)
            {
                WpfControl wpf = (WpfControl)d;
                // The list is handed over as it is, so OSC receives null when the property is
                // cleared.
                wpf.OSC.RangeTimeChanged((List<double>)e.NewValue);
            }
        }

        public static void TransPotoksListChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            if (d != null)
            {
                WpfControl wpf = (WpfControl)d;
                // This is a reference comparison on object. Since CoerceTransPotoks returns a
                // fresh list, any two non-null values differ here.
                if (e.NewValue != e.OldValue)
                {
                    if (e.NewValue == null)
                    {
                        // Clearing the property always passes true as the second argument.
                        wpf.OSC.LoadPointsStructure(null, true);
                    }
                    else
                    {
                        // The second argument is true only when the previous value was null. For
                        // example, setting list A on an empty control gives (A, true), and then
                        // setting list B gives (B, false).
                        wpf.OSC.LoadPointsStructure((List<TransPotokStructure>)e.NewValue, e.OldValue == null ? true : false);
                    }
                }
            }
        }
        /////////////////////////////////////////////////////////////////

        public WpfControl()
        {
            // This must run first, because every line below works through OSC.
            InitializeComponent();

            // This sets the Tag of the docking control itself, while GetTag returns OSC.Tag, which
            // belongs to a different object.
            Tag = "load";
            DataContextChanged += DataContextChangedMethode;
            Header = "Осциллограмма";

            //подписываемся на событие реакции 
            OSC.PropertyChanged += OSC_PropertyChanged;

            OSC.SetWpfParameters();
        }
        private void OSC_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The visible range and the redraw flag are pushed back only while a binding exists,
            // so an unbound control keeps its own value. The property names are compared as
            // strings and must match the names OSC raises exactly. Writing RedrawSignals here runs
            // RedrawSignalsChanged, which calls back into OSC.MakeButVis.
            if (e.PropertyName == "VisibleRangeTimeProperty" && GetBindingExpression(VisibleTimeRangeProperty) != null)
                VisibleTimeRange = OSC.VisibleRangeTime;

            if (e.PropertyName == "RedrawSignalsProperty" && GetBindingExpression(RedrawSignalsProperty) != null)
                RedrawSignals = OSC.RedrawSignals;
            //бегунок курсора
            if (e.PropertyName == "CurrentCursorTimeProperty")
                CurrentTimeCursor = OSC.CurrentCursorTime;
        }

        private void DataContextChangedMethode(object ob, DependencyPropertyChangedEventArgs dpcheva)
        {
        }
        public void LoadNewSignals(List<TransPotokStructure> SigsList)
        {
            // This always passes false as the second argument, unlike TransPotoksListChanged,
            // which passes true when the previous list was null.
            OSC.LoadPointsStructure(SigsList, false);
        }

        public string GetBmpPath()
        {
            // The path comes from OSC, and this method does no work of its own.
            return OSC.BmpPath;

        }
        public void LoadComtradeSignals(List<Series> SignalsList)
        {
            OSC.LoadComtradeSignals(SignalsList);
        }
        public void LoadBanksFromXml(XElement xel)
        {
            OSC.LoadBanksFromXml(xel);
        }
        public void LoadBanksFromXmlByFileName(string FileName)
        {
            OSC.LoadBanksFromXmlByFileName(FileName);
        }
        public void LoadContsFromXml(string FileName)
        {
            OSC.LoadContsFromXml(FileName);
        }
        public void LoadContsFromXml(XElement events)
        {
            OSC.LoadContsFromXml(events);
        }
        public void SetOscIp(string ip)
        {
            OSC.SetIp(ip);
        }
        public void LoadOneStream(string FileName)
        {
            OSC.LoadOneStream(FileName);
        }
        public object GetTag()
        {
            return OSC.Tag;
        }

        public void OptimizeZoom_ByMaxValues()
        {
            OSC.OtimizeZoom_ByMaxValues();
        }

        public void Refresh_OSC()
        {
            // Passes false to RefreshAllDrawData.
            OSC.RefreshAllDrawData(false);
        }

        public Setka GetCoordMap()
        {
            return OSC.GetCoordMap();
        }

        public void SetHideFullGraphic(bool FullGraphic)
        {
            OSC.SetHideFullGraphic(FullGraphic);
        }

        private void DockingControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Loading always hides the full graphic by passing true, which overrides any
            // SetHideFullGraphic call made before the control loaded.
            OSC.SetHideFullGraphic(true);
        }

        public void ImportComtrade(string name)
        {
            OSC.ImportComtrade(name, 1000);
        }

        private void DockingControl_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            // OSC recomputes its size on every size change of the docking panel.
            OSC.CalcSize();

        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Clearing the flag runs RedrawSignalsChanged, which calls OSC.MakeButVis(false) when
            // the flag was previously true.
            RedrawSignals = false;
        }
    }
}
