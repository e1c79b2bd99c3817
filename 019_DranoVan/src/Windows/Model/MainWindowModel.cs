/*
 * Holds one main window's geometry and state, together with the application-wide language,
 * template and advanced-mode flags, and moves them to and from two XML settings files. Each
 * construction takes the next number from a static index list, and that number chooses the
 * per-window system settings file. Deserialize builds the model, reads the system file into the
 * window fields and the global file into the shared fields, and hands both XML roots back to the
 * caller. Serialize and SerializeGlobal produce the matching WinowSettings elements for writing.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Xml.Linq;
using System.IO;

using RetBase.Log;

namespace DranoVan.Windows.Model
{
    /// <summary>
    /// Модель выполняет сохранение состояния
    /// </summary>
    internal class MainWindowModel
    {
        // Список индексов окон
        static List<int> _indexList = new List<int>();



        /// <summary>
        /// Ширина окна
        /// </summary>
        public double WindowWidth { get; set; }

        /// <summary>
        /// Высота окна
        /// </summary>
        public double WindowHeight { get; set; }

        /// <summary>
        /// Позиция по вертикале
        /// </summary>
        public double WindowTop { get; set; }

        /// <summary>
        /// Позиция по горизонтале
        /// </summary>
        public double WindowLeft { get; set; }

        /// <summary>
        /// Состояние окна
        /// </summary>
        public WindowState WindowState { get; set; }

        /// <summary>
        /// Индекс окна
        /// </summary>
        public int WindowIndex { get; set; }

        /// <summary>
        /// Путь к файлу глобальных настроек
        /// </summary>
        public string AppGlobalSettingsPath { get; private set; }

        /// <summary>
        /// Путь файлу системных настроек
        /// </summary>
        public string AppSystemSettingsPath { get; private set; }

        /// <summary>
        /// Путь файлу пользовательских настроек
        /// </summary>
        public string AppUserSettingsPath { get; set; }

        /// <summary>
        /// Статус расширеного режима
        /// </summary>
        public bool IsAdvancedMode { get; set; }

        /// <summary>
        /// Язык пользовательского интерфейса
        /// </summary>
        public string Language { get; set; }

        /// <summary>
        /// Выбранный шаблон
        /// </summary>
        public string Template { get; set; }

        /// <summary>
        /// The assembly name becomes the subfolder for the per-window system settings file, while
        /// the global file sits one level up and is shared by all assemblies.
        /// </summary>
        public MainWindowModel(string assemblyName)
        {
            // The index equals the number of models made so far in this process, so the first
            // model gets 0, the second 1 and so on. Nothing in this class removes entries, and
            // Deserialize also takes an index because it constructs a model.
            WindowIndex = _indexList.Count;
            _indexList.Add(WindowIndex);

            string sName = assemblyName;

            AppGlobalSettingsPath = Path.Combine(
                    Environment.GetFolderPath(
                        Environment.SpecialFolder.ApplicationData),
                    "Ralvevel",
                    "Retom_Programm",
                    "Settings.xml");

            // Sets a static path on the logging class to the shared folder, without a file name,
            // and repeats this on every construction.
            Logging.AppGlobalSettingsPath = Path.Combine(
                    Environment.GetFolderPath(
                        Environment.SpecialFolder.ApplicationData),
                    "Ralvevel",
                    "Retom_Programm");

            // Window 0 always uses Settings.xml, and the others use a numbered file. For example,
            // the third model looks for Settings2.xml in the assembly folder and falls back to
            // Settings.xml when that file does not exist yet, so it starts from the first window's
            // file.
            if (WindowIndex == 0)
            {
                AppSystemSettingsPath = Path.Combine(
                        Environment.GetFolderPath(
                            Environment.SpecialFolder.ApplicationData),
                        "Ralvevel",
                        "Retom_Programm",
                        sName,
                        "Settings.xml");
            }
            else
            {
                AppSystemSettingsPath = Path.Combine(
                        Environment.GetFolderPath(
                            Environment.SpecialFolder.ApplicationData),
                        "Ralvevel",
                        "Retom_Programm",
                        sName,
                        "Settings" + WindowIndex.ToString() + ".xml");
                if (!File.Exists(AppSystemSettingsPath))
                {
                    AppSystemSettingsPath = Path.Combine(
                            Environment.GetFolderPath(
                                Environment.SpecialFolder.ApplicationData),
                            "Ralvevel",
                            "Retom_Programm",
                            sName,
                            "Settings.xml");
                }
            }
        }

        /// <summary>
        /// Сериализация модели в сложный XML узел
        /// </summary>
        /// <returns>Сериализованный элемент</returns>
        public XElement Serialize()
        {
            // Produces a detached element; unlike SerializeGlobal, it is not attached to any root.
            return ToXElement(new XElement("WinowSettings"));
        }

        /// <summary>
        /// Reuses the WinowSettings child of xroot when there is one, clearing its content and
        /// attributes so old values do not pile up; otherwise it creates and attaches a new child.
        /// With no xroot, the element is returned detached.
        /// </summary>
        public XElement SerializeGlobal(XElement xroot = null)
        {
            XElement xe = null;
            if (xroot != null)
            {
                xe = xroot.Element("WinowSettings");
            }
            if (xe == null)
            {
                xe = new XElement("WinowSettings");
                if (xroot != null)
                    xroot.Add(xe);
            }
            else
            {
                xe.RemoveAll();
            }
            return ToGlobalXElement(xe);
        }

        /// <summary>
        /// Статический метод выполняется Дессериализацию модели
        /// </summary>
        /// <param name="xmlRoot">Возвращаемый корневой XML системных настроек</param>
        /// <param name="xmlGlobalRoot">Возвращаемый корневой XML глобальных настроек</param>
        /// <param name="Name">Имя окна</param>
        /// <returns>Дессериализованнвая модель</returns>
        public static MainWindowModel Deserialize(out XElement xmlRoot, out XElement xmlGlobalRoot, string Name)
        {
            // The file paths are only known after construction, so the model is built first and
            // then filled from the files.
            MainWindowModel mwm = new MainWindowModel(Name);

            xmlRoot = null;
            xmlGlobalRoot = null;
            // Загружаем системные настройки
            if (File.Exists(mwm.AppSystemSettingsPath))
            {
                try
                {
                    XDocument xTFdocument = XDocument.Load(mwm.AppSystemSettingsPath);
                    // The first node of the loaded document is taken as the root; a load failure,
                    // a cast failure or a null first node is caught below.
                    xmlRoot = (XElement)xTFdocument.FirstNode;
                    XElement xe = xmlRoot.Element("WinowSettings");
                    // A file without a WinowSettings child leaves the window fields at their
                    // defaults, while the root is still returned to the caller.
                    if (xe != null)
                    {
                        mwm.FromXElement(xe);
                    }
                }
                catch (Exception ex)
                {
                    Logging.LogWriteLine(ex.Message, RetBase.Log.Logging.LogLevelEnum.Error);
                    // On any error the caller gets a fresh empty element named root, exactly as
                    // when the file is missing, so neither out value is null on return.
                    xmlRoot = new XElement("root");
                }
            }
            else
            {
                xmlRoot = new XElement("root");
            }
            
            // Загружаем глобальные настройки
            if (File.Exists(mwm.AppGlobalSettingsPath))
            {
                try
                {
                    XDocument xTFdocument = XDocument.Load(mwm.AppGlobalSettingsPath);
                    xmlGlobalRoot = (XElement)xTFdocument.FirstNode;
                    XElement xe = xmlGlobalRoot.Element("WinowSettings");
                    if (xe != null)
                    {
                        mwm.FromGlobalXElement(xe);
                    }
                }
                catch (Exception ex)
                {
                    Logging.LogWriteLine(ex.Message, RetBase.Log.Logging.LogLevelEnum.Error);
                    xmlGlobalRoot = new XElement("root");
                }
            }
            else
            {
                xmlGlobalRoot = new XElement("root");
            }

            return mwm;
        }
        /// <summary>
        /// Преобразует модель в XML эелемент
        /// </summary>
        /// <param name="xmlRoot">Ссылка на XML корневой элемент</param>
        /// <returns></returns>
        protected virtual XElement ToXElement(XElement xmlRoot)
        {
            // Numbers and the state are written with ToString under the current culture, matching
            // the parsing in FromXElement. A null AppUserSettingsPath yields an empty element,
            // which reads back as an empty string rather than null.
            xmlRoot.Add(new XElement[]{
                new XElement("WindowWidth", WindowWidth.ToString()),
                new XElement("WindowHeight", WindowHeight.ToString()),
                new XElement("WindowTop", WindowTop.ToString()),
                new XElement("WindowLeft", WindowLeft.ToString()),
                new XElement("WindowState", WindowState.ToString()),
                new XElement("UserSettingsPath", AppUserSettingsPath),
            });
            return xmlRoot;
        }

        protected virtual XElement ToGlobalXElement(XElement xmlRoot)
        {
            // IsAdvancedMode is written through XElement's conversion as true or false, which
            // bool.TryParse in FromGlobalXElement accepts.
            xmlRoot.Add(new XElement[]{
                new XElement("Language", Language),
                new XElement("Template", Template),
                new XElement("IsAdvancedMode", IsAdvancedMode)
            });
            return xmlRoot;
        }

        /// <summary>
        /// Инициализирует модель из xml элемента
        /// </summary>
        /// <param name="xmlRoot">Xml загружаемый из файла настроек</param>
        protected virtual void FromXElement(XElement xmlRoot)
        {
            // Each element is optional: a missing one, or one whose text does not parse, leaves
            // the property unchanged, so a partial file still loads what it can.
            if (xmlRoot == null)
            {
                return;
            }

            XElement temp;

            temp = xmlRoot.Element("WindowWidth");
            double doubleValue;
            if (temp != null)
                if (double.TryParse(temp.Value, out doubleValue))
                    WindowWidth = doubleValue;

            temp = xmlRoot.Element("WindowHeight");
            if (temp != null)
                if (double.TryParse(temp.Value, out doubleValue))
                    WindowHeight = doubleValue;

            temp = xmlRoot.Element("WindowTop");
            if (temp != null)
                if (double.TryParse(temp.Value, out doubleValue))
                    WindowTop = doubleValue;

            temp = xmlRoot.Element("WindowLeft");
            if (temp != null)
                if (double.TryParse(temp.Value, out doubleValue))
                    WindowLeft = doubleValue;

            temp = xmlRoot.Element("WindowState");
            WindowState windowState;
            // Enum.TryParse accepts the state name written by ToXElement, such as Maximized.
            if (temp != null)
                if (Enum.TryParse<WindowState>(temp.Value, out windowState))
                    WindowState = windowState;

            temp = xmlRoot.Element("UserSettingsPath");
            if(temp != null)
            {
                AppUserSettingsPath = temp.Value;
            }
        }

        /// <summary>
        /// Reads the global fields under the same rule as FromXElement: absent or unparsable
        /// elements keep the current value.
        /// </summary>
        protected virtual void FromGlobalXElement(XElement xmlRoot)
        {
            if (xmlRoot == null)
            {
                return;
            }
            XElement temp;

            temp = xmlRoot.Element("Language");
            // Language and Template take the element text as is, so an empty element sets an empty
            // string.
            if (temp != null)
                Language = temp.Value;

            temp = xmlRoot.Element("Template");
            if(temp != null)
            {
                Template = temp.Value;
            }

            bool advancedMode;
            temp = xmlRoot.Element("IsAdvancedMode");
            if(temp != null)
            {
                if(bool.TryParse(temp.Value, out advancedMode))
                {
                    IsAdvancedMode = advancedMode;
                }
            }
        }
    }
}
