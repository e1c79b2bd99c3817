/*
 * Shows a status bar whose visible parts are driven by a RetStatusBarViewModel held in the
 * DataContext of the bar's first item. The bar exposes ArchiveFileName, IsRunning, TestProgressBar
 * and ThreadStatus as dependency properties. Changes to ArchiveFileName and IsRunning are pushed
 * into that view model by static change callbacks. OnInitialized loads localization and style
 * resources from a folder derived from the namespace, then binds TestProgressBar and ThreadStatus
 * to the bar's own DataContext. OnApplyTemplate later binds IsRunning to the DataContext unless a
 * value was already given.
 */
namespace DranoVan.StatusBar
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls.Primitives;
    using DranoVan.StatusBar.ViewModel;
    using DranoVan.Tools;
    using DranoVan.Windows;
    using DranoVan.Windows.Base;
    using static DranoVan.Windows.MainWindowViewModel;

    /// <summary>
    /// Панель состояния
    /// </summary>
    public partial class RetStatusBar : StatusBar
    {
        /// <summary>
        /// Имя архива
        /// </summary>
        [Description("Показывать кнопки со стрелками")]
        public static readonly DependencyProperty ArchiveFileNameProperty = DependencyProperty.Register(
           "ArchiveFileName",
           typeof(string),
           typeof(RetStatusBar),
           new FrameworkPropertyMetadata("...", OnArchiveFileNamePropertyChanged));

        /// <summary>
        /// Локализация
        /// </summary>
        protected LocalizationClass _localization;

        /// <summary>
        /// Стиль
        /// </summary>
        protected StyleClass _style;

        /// <summary>
        /// Конструктор класса
        /// </summary>
        public RetStatusBar()
        {
            this.InitializeComponent();
        }

        #region Свойства
        /// <summary>
        /// Имя архива
        /// </summary>
        public string ArchiveFileName
        {
            get
            {
                // Reads the effective value, which can come from a local value, a binding or the
                // "..." default.
                return (string)this.GetValue(ArchiveFileNameProperty);
            }

            set
            {
                // Goes through SetValue, so WPF runs OnArchiveFileNamePropertyChanged on each
                // actual change; code that calls SetValue directly takes the same path.
                this.SetValue(ArchiveFileNameProperty, value);
            }
        }

        /// <summary>
        /// Изменение свойства ArchiveFileName
        /// </summary>
        /// <param name="source">Источник</param>
        /// <param name="e">Агрументы события</param>
        private static void OnArchiveFileNamePropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            // source is the instance whose value changed; the callback is static because it is
            // registered in the property metadata.
            RetStatusBar self = source as RetStatusBar;
            // A change made before a DataContext is set is dropped here and not replayed later, so
            // the view model keeps its own value until the next change.
            if (self == null || self.DataContext == null)
            {
                return;
            }

            // The view model is taken from the DataContext of the first item, not from the bar's
            // own DataContext; Items must hold at least one FrameworkElement first, or the index
            // or the cast throws.
            RetStatusBarViewModel vm = ((FrameworkElement)self.Items[0]).DataContext as RetStatusBarViewModel;
            if (vm == null)
            {
                return;
            }

            // A null or non-string new value reaches the view model as null.
            vm.ArchiveFileName = e.NewValue as string;
        }

        /// <summary>
        /// Полоса прогресса
        /// </summary>
        /// <value>The test progress bar.</value>
        public TestProgressBar TestProgressBar
        {
            // Filled by the binding to ProgressBar made in OnInitialized, unless it is overwritten
            // later.
            get { return (TestProgressBar)GetValue(TestProgressBarProperty); }
            set { this.SetValue(TestProgressBarProperty, value); }
        }

        /// <summary>
        /// Статус сервиса
        /// </summary>
        /// <value>The service status.</value>
        public MainThreadStatus ThreadStatus
        {
            // Filled by the ThreadStatus binding made in OnInitialized.
            get { return (MainThreadStatus)GetValue(ThreadStatusProperty); }
            set { this.SetValue(ThreadStatusProperty, value); }
        }

        /// <summary>
        /// Статус проверки
        /// </summary>
        public bool? IsRunning
        {
            // null means no state yet; OnApplyTemplate binds this to IsRetomRunning when no local
            // value is present.
            get { return (bool?)GetValue(IsRunningProperty); }
            set { this.SetValue(IsRunningProperty, value); }
        }
        #endregion

        /// <summary>
        /// Статус проверки
        /// </summary>
        [Description("Статус проверки")]
        public static readonly DependencyProperty IsRunningProperty = DependencyProperty.Register(
           "IsRunning",
           typeof(bool?),
           typeof(RetStatusBar),
           new FrameworkPropertyMetadata(null, OnIsRunningPropertyChanged));

        /// <summary>
        /// Полоса прогресса
        /// </summary>
        public static readonly DependencyProperty TestProgressBarProperty = DependencyProperty.Register(
           "TestProgressBar",
           typeof(TestProgressBar),
           typeof(RetStatusBar),
           new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Статус сервиса
        /// </summary>
        public static readonly DependencyProperty ThreadStatusProperty = DependencyProperty.Register(
           "ThreadStatus",
           typeof(MainThreadStatus),
           typeof(RetStatusBar),
           new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Изменение свойства IsRunning
        /// </summary>
        /// <param name="source">Источник</param>
        /// <param name="e">Агрументы события</param>
        private static void OnIsRunningPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            // Works like OnArchiveFileNamePropertyChanged, including the early return without a
            // DataContext and the lookup through Items[0].
            RetStatusBar self = source as RetStatusBar;
            if (self == null || self.DataContext == null)
            {
                return;
            }

            RetStatusBarViewModel vm = ((FrameworkElement)self.Items[0]).DataContext as RetStatusBarViewModel;
            if (vm == null)
            {
                return;
            }

            // The cast to bool? keeps null as null, so clearing IsRunning on the bar also clears
            // it in the view model.
            vm.IsRunning = e.NewValue as bool?;
        }

        #region Работа с ресурсами

        /// <summary>
        /// Инициализаия объекта
        /// </summary>
        /// <param name="e">Аргумент события</param>
        protected override void OnInitialized(EventArgs e)
        {
            // This builds a pack path from the runtime type's namespace. The first segment is
            // taken as the assembly name and the rest as folders. For example,
            // "DranoVan.StatusBar" gives "/DranoVan;component/StatusBar/Resources".
            // Because it uses GetType(), a derived class in another namespace looks in its own
            // folder.
            string nameSpace = this.GetType().Namespace;
            // A namespace with no dots yields one segment; for example "DranoVan" gives
            // "/DranoVan;component/Resources".
            string[] nmsArray = nameSpace.Split(new char[] { '.' });
            string baseResourcesDirectory = "/" + nmsArray[0] + ";component/";
            for (int i = 1; i < nmsArray.Length; ++i)
            {
                baseResourcesDirectory += nmsArray[i] + "/";
            }

            baseResourcesDirectory += "Resources";
            // The localization helper is created and given the resource directory before
            // LoadLanguage and SetTemplate run; StyleClass receives the same ResourceDictionary.
            this._localization = new LocalizationClass(this.Resources);
            this._localization.SetBaseResourcesDirectory(baseResourcesDirectory);
            this._style = new StyleClass(this.Resources);
            this._localization.LoadLanguage();
            this._localization.SetTemplate(LocalizationClass.Template, true);

            // устанавливаем связь со у данными
            var binding = new System.Windows.Data.Binding
            {
                Path = new System.Windows.PropertyPath("ProgressBar"),
            };

            // A Binding with only a Path reads from the inherited DataContext, so TestProgressBar
            // follows the DataContext's ProgressBar property one way and updates when the
            // DataContext changes.
            this.SetBinding(TestProgressBarProperty, binding);

            var binding1 = new System.Windows.Data.Binding
            {
                Path = new System.Windows.PropertyPath("ThreadStatus"),
            };

            // ThreadStatus is bound the same way, to the DataContext's ThreadStatus property.
            this.SetBinding(ThreadStatusProperty, binding1);

            // base.OnInitialized raises the Initialized event, so calling it last lets its
            // handlers see the loaded resources and both bindings already in place.
            base.OnInitialized(e);
        }
        #endregion

        /// <summary>
        /// Инициализация визуального интерфейса
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // A value or binding set on IsRunning in markup or code counts as local, so this step
            // leaves it alone.
            if (!IfSetLocalValue(this, IsRunningProperty))
            {
                // Also skipped when a style or another source already supplies a non-null value.
                if (this.IsRunning == null)
                {
                    System.Windows.Data.Binding binding = new System.Windows.Data.Binding
                    {
                        Path = new PropertyPath("IsRetomRunning"),
                    };

                    // SetBinding stores a local binding expression, so a later template
                    // reapplication finds a local value and does not bind again.
                    this.SetBinding(IsRunningProperty, binding);
                }
            }
        }

        /// <summary>
        /// Переустановлено локальное значение
        /// </summary>
        /// <param name="d">Свойства зависимого объекта</param>
        /// <param name="dp">Свойства зависимости</param>
        /// <returns>Результат проверки</returns>
        private static bool IfSetLocalValue(DependencyObject d, DependencyProperty dp)
        {
            DependencyObject temp = d;
            // The enumerator lists only properties with a locally set value or binding, not
            // defaults, style setters or inherited values.
            LocalValueEnumerator locvalenu = temp.GetLocalValueEnumerator();
            while (locvalenu.MoveNext())
            {
                if (locvalenu.Current.Property == dp)
                {
                    // Returns on the first match, since a property appears at most once in the
                    // local values.
                    return true;
                }
            }

            return false;
        }
    }
}
