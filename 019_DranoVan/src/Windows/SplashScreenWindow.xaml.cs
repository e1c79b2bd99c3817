/*
 * Borderless, topmost splash window that finds the launching program's plugin through MEF and
 * shows its name and icon. The constructor sets the window chrome and picks either the given
 * assembly or the entry assembly. It then scans that one assembly file in the working directory
 * and composes itself so that Plagin is filled. The plugin's Icon is converted to an ImageSource,
 * and the icon and title go into dependency properties for the XAML to display. On Loaded the
 * window centers itself on the primary screen. Capture writes the rendered window to a file, and
 * LoadComplete stops the owning thread's dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel;
using System.Reflection;
using System.Collections.ObjectModel;

using RetBase.Programms;
using System.IO;
using System.Drawing;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using QuaneDor.Info.Base;

namespace DranoVan.Windows
{
    /// <summary>
    /// Логика взаимодействия для SplashScreenWindow.xaml
    /// </summary>
    public partial class SplashScreenWindow : Window, ISplashScreen
    {
        #region fields
        /// <summary>
        /// Сборка вызвавшая окно
        /// </summary>
        Assembly _assembly;
        #endregion //fields

        #region dependence Property
        
        /// <summary>
        /// Registered with an empty string as default, so the bound title shows nothing until a
        /// plugin title is found.
        /// </summary>
        [Description("Название программы")]
        [Category("Attributes")]
        public static readonly DependencyProperty AplicationNameProperty = DependencyProperty.Register("AplicationName", typeof(string), typeof(SplashScreenWindow), new PropertyMetadata(""));
        /// <summary>
        /// Название программы для заголовка окна заставки
        /// </summary>
        public string AplicationName
        {
            get { return (string)GetValue(AplicationNameProperty); }
            set { SetValue(AplicationNameProperty, value); }
        }

        /// <summary>
        /// Defaults to null, which stays when no plugin icon is found or it is not a
        /// System.Drawing.Icon.
        /// </summary>
        [Category("Attributes")]
        [Description("Иконка")]
        public static readonly DependencyProperty AplicationIconProperty = DependencyProperty.Register("AplicationIcon", typeof(ImageSource), typeof(SplashScreenWindow), new PropertyMetadata(null));
        /// <summary>
        /// Иконка программы для заставки
        /// </summary>
        public ImageSource AplicationIcon
        {
            get { return (ImageSource)GetValue(AplicationIconProperty); }
            set { SetValue(AplicationIconProperty, value); }
        }
        

        /// <summary>
        /// The default ObservableCollection is created once in this metadata and shared by every
        /// window that does not assign its own list.
        /// </summary>
        [Description("Тип прибора")]
        [Category("Attributes")]
        public static readonly DependencyProperty RetomTypesProperty = DependencyProperty.Register("RetomTypes", typeof(IList<RetomTypeEnum>), typeof(SplashScreenWindow), new PropertyMetadata(new ObservableCollection<RetomTypeEnum>()));
        /// <summary>
        /// Тип прибора
        /// </summary>
        public IList<RetomTypeEnum> RetomTypes
        {
            get { return (IList<RetomTypeEnum>)GetValue(RetomTypesProperty); }
            set { SetValue(RetomTypesProperty, value); }
        }


        /// <summary>
        /// Defaults to RetomTypeEnum.Auto.
        /// </summary>
        [Description("Тип прибора")]
        [Category("Attributes")]
        public static readonly DependencyProperty RetomTypeProperty = DependencyProperty.Register("RetomType", typeof(RetomTypeEnum), typeof(SplashScreenWindow), new PropertyMetadata(RetomTypeEnum.Auto));
        /// <summary>
        /// Тип прибора
        /// </summary>
        public RetomTypeEnum RetomType
        {
            get { return (RetomTypeEnum)GetValue(RetomTypeProperty); }
            set { SetValue(RetomTypeProperty, value); }
        }
        #endregion dependence Property

        /// <summary>
        /// Плагин программы, загружаемый в заставку
        /// </summary>
        [Import(typeof(IApplicationPlugin))]
        private IApplicationPlugin Plagin { get; set; }

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public SplashScreenWindow() : this(null) { }

        /// <summary>
        /// Параметрический конструктор
        /// </summary>
        /// <param name="assembly">Сборка вызвавшая заставку</param>
        public SplashScreenWindow(Assembly assembly)
        {
            // Hidden from the taskbar, with no resize and no border, and kept above other windows.
            this.ShowInTaskbar = false;
            // CenterOwner applies only while there is an owner; Window_Loaded later recenters on
            // the primary screen regardless.
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            this.ResizeMode = ResizeMode.NoResize;
            this.WindowStyle = WindowStyle.None;
            this.Topmost = true;
            // Subscribed before composition so centering happens no matter which constructor path
            // returns.
            this.Loaded += new RoutedEventHandler(Window_Loaded);
            //Сборка загружаемая в заставку
            _assembly = (assembly != null) ? assembly : Assembly.GetEntryAssembly();
            
            // GetEntryAssembly can return null, for example under a designer; the window then
            // loads its XAML without a plugin.
            if (_assembly == null)
            {
                InitializeComponent();
                return;
            }

            // Passes the assembly's file name as the search pattern, so for "App.exe" only
            // "./App.exe" is scanned, relative to the current directory.
            string fileName = Path.GetFileName(_assembly.Location);
            DirectoryCatalog catalog = new DirectoryCatalog(".", fileName);
            CompositionContainer container = new CompositionContainer(catalog);
            CompositionBatch batch = new CompositionBatch();
            // Adds this window as a part so that its Import on Plagin is satisfied from the
            // catalog.
            batch.AddPart(this);
            try
            {
                // Composition is rejected with ChangeRejectedException when the import cannot be
                // met, for example with no export or more than one. Only that exception is caught;
                // others propagate.
                container.Compose(batch);
                if (Plagin.ApplicationIcon != null && Plagin.ApplicationIcon is Icon)
                {
                    Icon icon = ((Icon)Plagin.ApplicationIcon);
                    // Copies the full icon rectangle, Width by Height from origin zero, into a WPF
                    // bitmap source.
                    this.AplicationIcon = System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(
                        icon.Handle,
                        new Int32Rect(0, 0, icon.Width, icon.Height),
                        BitmapSizeOptions.FromEmptyOptions());
                }
                // Calls ToString on whatever ApplicationTitle returns; for ShellPlugin that is the
                // localized title or the assembly name.
                this.AplicationName = Plagin.ApplicationTitle.ToString();
            }
            catch(System.ComponentModel.Composition.ChangeRejectedException ex)
            {
                Console.WriteLine(ex.Message);
            }
            // Runs on both the success path and the rejected-composition path.
            InitializeComponent();
        }
        /// <summary>
        /// Обработчик события загрузки окна для позиционирования в центре экрана.
        /// </summary>
        /// <param name="sender">Отправитель</param>
        /// <param name="e">Параметры события</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // For a 1920-pixel-wide screen and a 400-wide window, Left becomes (1920 - 400) / 2 =
            // 760.
            this.Left = (SystemParameters.PrimaryScreenWidth - this.Width) / 2;
            this.Top = (SystemParameters.PrimaryScreenHeight - this.Height) / 2;
        }
        /// <summary>
        /// Сохраняет текущее изображение заставки в файл
        /// </summary>
        /// <param name="filePath">Путь для записи изображения.</param>
        public void Capture(string filePath)
        {
            // Defaults to PNG output.
            this.Capture(filePath, new PngBitmapEncoder());
        }
        /// <summary>
        /// Сохраняет текущее изображение заставки в файл
        /// </summary>
        /// <param name="filePath">Путь для записи изображения.</param>
        /// <param name="encoder">Кодировщик изображения.</param>
        public void Capture(string filePath, BitmapEncoder encoder)
        {
            // Renders at the window's size cast to whole pixels, at 96 DPI.
            RenderTargetBitmap bitmap = new RenderTargetBitmap((Int32)this.Width, (Int32)this.Height, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(this);

            // Each call appends a frame to the encoder passed in.
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            // File.Create overwrites an existing file at that path.
            using (Stream file = File.Create(filePath))
            {
                encoder.Save(file);
            }
        }
        
        /// <summary>
        /// Добавление сообщения 
        /// </summary>
        /// <param name="message">Сообщение</param>
        public void AddMessage(string message)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
            }));
        }
        
        /// <summary>
        /// Завершает загрузку приложения.
        /// </summary>
        public void LoadComplete()
        {
            // Stops message processing on the thread that owns this window.
            this.Dispatcher.InvokeShutdown();
        }

    }
}
