using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Abstract;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Basic;
using Ralvevel.Frameworks.Relay.Xaml.Windows.ViewModel;
using Ralvevel.Frameworks.Relay.Xml;
using System;
using System.IO;
using System.Windows.Input;
using System.Xml.Linq;
using AbstractUniversal = Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Abstract.UniversalGeneralContainer;
using Container = Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.UnitableContainer;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable
{
    /// <summary>
    /// Static entry point; the static constructor runs NodeFactory.InitAll before the manager is
    /// created, so node types are registered before any container is built.
    /// </summary>
    public static class  TestObjectManager
    {
        public static UnitableContainerManager Instance;

        static TestObjectManager()
        {
            NodeFactory.InitAll();
            Instance = new UnitableContainerManager();
        }
    }

    /// <summary>
    /// Owns the current test object container, its display modes and the file commands for new,
    /// import and export.
    /// </summary>
    public class UnitableContainerManager : NotificationBaseObject, INodeManager
    {
        #region Directory

        private FileManagerViewModel _FileManager;
        /// <summary>
        /// Consumed once by GetNewData, which clears it afterwards.
        /// </summary>
        private AbstractUniversal _InitialData; // начальные данные, используемые только при конструктуре класса
        private AbstractUniversal _Container; // работающие данные, методов для манипуляции данными (Изменение, создание нового и т.д)

        /// <summary>
        /// Дает возможность блочить (скрывать)
        /// элементаты интерфейса, отвечающие за управление тест-объектом.
        /// (Например: нельзя перетащить файл для открытия в окно программы при IsFixed, установленному в True) 
        /// </summary>
        public bool IsFixed
        {
            get { return _IsFixed; }
            set { SetProperty("IsFixed", value, ref _IsFixed); }
        }

        /// <summary>
        /// Реализует возможность установить/убрать expert mode
        /// </summary>
        public bool IsExpertMode
        {
            get { return _IsExpertMode; }
            set
            {
                // Only a real change is forwarded to the container; the Container setter copies
                // the value when a new container arrives.
                if (SetPropertyValue("IsExpertMode", value, ref _IsExpertMode))
                    if (_Container != null)
                        _Container.Mode.IsExpertMode = value;
            }
        }

        /// <summary>
        /// Реализует возможность перевода из первичных в показатели во вторичных
        /// </summary>
        public bool IsPrimaryValue
        {
            get { return _IsPrimaryValue; }
            set
            {
                if (SetPropertyValue("IsPrimaryValue", value, ref _IsPrimaryValue))
                    if (_Container != null)
                        _Container.Mode.IsPrimaryValue = value;
            }
        }

        public bool IsExtendedValueLogic
        {
            get { return _IsExtendedValueLogic; }
            set
            {
                if (SetPropertyValue("IsExtendedValueLogic", value, ref _IsExtendedValueLogic))
                    if (_Container != null)
                        _Container.Mode.IsExtendedValueLogic = value;
            }
        }

        /// <summary>
        /// Реализует возможность показать/скрыть идентификаторы на UI
        /// </summary>
        public bool IsIdentiferVisible
        {
            // Kept in the static UnitableMode.Visual, so the setting is shared rather than held
            // per manager.
            get { return UnitableMode.Visual.IsIdentiferVisible; }
            set
            {
                if (IsIdentiferVisible != value)
                {
                    UnitableMode.Visual.IsIdentiferVisible = value;
                    OnPropertyChanged("IsIdentiferVisible");
                }
            }
        }

        public UniversalGeneralContainer Container
        {
            get { return _Container; }
            private set
            {
                // Null or an equal container is ignored, so the modes below are copied only when
                // the container actually changes.
                if (value != null && !object.Equals(value, Container))
                {
                    _Container = value;

                    // always passes mode to container
                    _Container.Mode.IsConstructor = Mode == XSerializableMode.System;
                    _Container.Mode.IsExpertMode = IsExpertMode;
                    _Container.Mode.IsPrimaryValue = IsPrimaryValue;
                    _Container.Mode.IsExtendedValueLogic = IsExtendedValueLogic;
                    OnPropertyChanged("Container");
                }
            }
        }
        /// <summary>
        /// Интерфейс доступа к объекту для сбора данных (в данном случае - TestObject)
        /// </summary>
        Node INodeManager.Container => Container;

        /// <summary>
        /// Хранит режим сериализации объекта
        /// </summary>
        public XSerializableMode Mode { get; private set; }

        #endregion

        /// <summary>
        /// Unlike the Container setter, this sets the field without copying the manager modes into
        /// the container.
        /// </summary>
        public void SetBaseContainer(AbstractUniversal value)
        {
            SetProperty("Container", value, ref _Container);
        }

        /// <summary>
        /// Returns true without doing anything while IsFixed; otherwise the result reports whether
        /// the XML was read without error.
        /// </summary>
        public bool Init(XElement data, XSerializableMode mode = XSerializableMode.User, bool isAsync = false, object owner = null)
        {
            if (IsFixed) return true;
            // Hidden data and advanced view are reset before any load.
            UnitableMode.Visual.IsHiddenDataVisible = false;
            UnitableMode.Visual.IsAdvanced = false;
            // Mode must be set before SetXml, since it decides whether the container XML is
            // unpacked.
            Mode = mode;

            // Открываем xml файл 
            var result = SetXml(data);

            // The file manager calls back into this class for reading, creating and loading
            // streams, with a separate callback for repair loading.
            _FileManager = new FileManagerViewModel(default(string), "dra", "*.dra|*.dra|*.*|*.*"
                                                    , new Func<Stream>(GetDataLocal)
                                                    , new Func<Stream>(NewDataLocal)
                                                    , new Func<Stream, bool>(SetDataLocal)
                                                    , new Func<Stream, bool>(SetRepairDataLocal)
                                                    , isAsync: isAsync
                                                    , owner: owner);

            _FileManager.Init();


            return result;
        }

        /// <summary>
        /// Изменяет язык всех данных в основной модели в соответствии с текущим языком GlobalizationManager 
        /// </summary>
        public void UpdateCulture()
        {
            if (_Container != null)
                NodeHelper.UpdateCulture(_Container);
        }

        /// <summary>
        /// Устанавливает Xml
        /// </summary>
        private bool SetXml(XElement data)
        {
            if (IsFixed) return true;
            var result = true;

            if (data != null)
            {
                result = EvaluationHelper.Try(
                        () =>
                        {
                            var container = data.Element("Container").FirstNode as XElement;
                            // User mode XML is stored plain; other modes store it packed, matching
                            // GetXml.
                            container = Mode == XSerializableMode.User ? container : container.UnpackXml();

                            _InitialData = (AbstractUniversal)NodeFactory.CreateInstanceFromXml(container, Mode);
                            // Written to the fields directly, so no change notification is raised
                            // and no container is updated here.
                            _IsExpertMode = data.GetAttributeDataOrDefault("IsExpertMode", false);
                            _IsPrimaryValue = data.GetAttributeDataOrDefault("IsPrimaryValue", false);
                            _IsExtendedValueLogic = data.GetAttributeDataOrDefault("IsExtendedValueLogic", false);
                            UnitableMode.Visual.IsIdentiferVisible = data.GetAttributeDataOrDefault("IsIdentiferVisible", false);
                        });
            }

            // Runs also when reading failed, so there is always a default TerminalContainer to
            // start from.
            if (_InitialData == null)
            {
                var value = new TerminalContainer();
                value.GenerateDefault();
                _InitialData = value;
            }
            return result;
        }

        /// <summary>
        /// Возвращает xml;
        /// </summary>
        public XElement GetXml()
        {
            // Returns null while IsFixed, so callers must handle no data.
            if (IsFixed) return null; // данные закрыты, INodeManager отпадает

            var testObject = new XElement("TestObject");
            var container = new XElement("Container");

            var xml = _Container.GetXml(Mode);
            // System mode packs the container XML; SetXml unpacks it for any mode other than User.
            container.Add(Mode == XSerializableMode.System ? xml.PackXml() : xml);

            testObject.Add(container);
            // Устанавливаем режимы. Важный момент: Мы не пишем значения, если они Default.
            testObject.SetDataOrDefault(IsExpertMode, false, "@IsExpertMode");
            testObject.SetDataOrDefault(IsPrimaryValue, false, "@IsPrimaryValue");
            testObject.SetDataOrDefault(IsExtendedValueLogic, false, "@IsExtendedValueLogic");
            testObject.SetDataOrDefault(IsIdentiferVisible, false, "@IsIdentiferVisible");

            return testObject;
        }

        /// <summary>
        /// Метод создает новую интсанцию выбранного Unitable класса. 
        /// (Используется при начальной установке, а так же, если IsFixed, то выключаем кнопки генерации, импорта и экспорта)
        /// </summary>
        private Container GetNewData()
        {
            // The loaded initial data is handed out only once; later calls get a freshly generated
            // default container.
            if (_InitialData != null)
            {
                var initialData = _InitialData;
                _InitialData = null;
                return initialData;
            }

            var result = new TerminalContainer();
            result.GenerateDefault();
            return result;
        }

        /// <summary>
        /// Устанавливает данные из потока
        /// </summary>
        /// <param name="Stream">Поток для установки уникального объекта</param>
        /// <param name="LocalSource">Определяет источник данных в сборке системы. Если TRUE - загружаем из внутренностей сборки</param>
        private bool SetData(Stream stream, bool localSource, bool isRepairMode)
        {
            // A stream that does not unpack to a UniversalGeneralContainer leaves the current
            // container unchanged and returns false.
            var item = NodeHelper.UnpackStream(stream, Mode, true, isRepairMode) as UniversalGeneralContainer;
            if (item != null)
            {
                Container = item;
                return true;
            }
            else return false; // Операция установки данных провалилась.
        }

        private Stream NewDataLocal() => GetNewData().PackStream(Mode, isLazy: true);
        // Локальный метод установки данных
        private bool SetDataLocal(Stream stream) => SetData(stream, true, false);
        // Локальный метод установки данных в режиме ремонта
        private bool SetRepairDataLocal(Stream stream) => SetData(stream, true, true);
        /// <summary>
        /// Starts as true, unlike the other mode flags, though SetXml overwrites it with false when
        /// the attribute is missing.
        /// </summary>
        private bool _IsExpertMode = true;
        // Локальный метод получения данных
        private Stream GetDataLocal() => _Container.PackStream(Mode, isLazy: true);

        #region Generate Command Block

        private ICommand _GenerateCommand;
        private bool _IsPrimaryValue;
        private bool _IsExtendedValueLogic;
        private bool _IsFixed;

        /// <summary>
        /// Интерфейс для команды Generate
        /// </summary>
        public ICommand GenerateCommand
        {
            get
            {
                // Created on first access and reused afterwards.
                _GenerateCommand = _GenerateCommand ?? new RelayCommand(x =>
                    {
                        GenerateCommandEval();
                    });
                return _GenerateCommand;
            }
        }

        /// <summary>
        /// Логика метода Generate
        /// </summary>
        private void GenerateCommandEval()
        {
            // _FileManager exists only after Init, so these commands depend on Init having run.
            _FileManager.New();
        }

        #endregion

        #region Import Command Block

        private ICommand _ImportCommand;

        /// <summary>
        /// Интерфейс для команды Import
        /// </summary>
        public ICommand ImportCommand
        {
            get
            {
                _ImportCommand = _ImportCommand ?? new RelayCommand(x =>
                {
                    ImportCommandEval();
                });
                return _ImportCommand;
            }
        }

        /// <summary>
        /// Логика метода Import
        /// </summary>
        private void ImportCommandEval()
        {
            _FileManager.Import();
        }

        #endregion
        #region Export Command Block

        private ICommand _ExportCommand;

        /// <summary>
        /// Интерфейс для команды Export
        /// </summary>
        public ICommand ExportCommand
        {
            get
            {
                _ExportCommand = _ExportCommand ?? new RelayCommand(x => ExportCommandEval());
                return _ExportCommand;
            }
        }

        /// <summary>
        /// Логика метода Export
        /// </summary>
        private void ExportCommandEval()
        {
            _FileManager.Export();
        }

        #endregion

    }
}
