/*
 * Edits the test-process parameters: the test time settings directly, and three parts through
 * child view models for switch conditions, output-relay conditions and distance parameters.
 * LoadFromModel builds the children from the model's parts, routes their Changed events and takes
 * a snapshot copy. GetMdl writes each child's current model back into the parameters. OK and
 * Cancel both go to OnExit, which compares the snapshot with GetMdl and asks whether to save, drop
 * the edits or keep editing.
 */
using System.ComponentModel;
using System.Windows;
using Sequencer.Helpers;
using Sequencer.Model;

namespace Sequencer.ViewModel
{
	/// <summary>
	/// Модель представления параметров процесса тестирования
	/// </summary>
	public class ProcessParametersVM : BaseVM
	{
        //Схеме тестирования требуется сохранение изменённых данных
        //  (при условии их внесения в ProcessParameters через View)
        // Для этого содержит копию модели
        ProcessParameters modelSave;

        //Довабляем команды на OK and Cancel
	    #region command

	    RelayCommand _oKCommand;
        public RelayCommand OKCommand
        {
            get { return _oKCommand; }
            set
            {
                if(_oKCommand != value)
                {
                    _oKCommand = value;
                    RaisePropertyChanged("OKCommand");
                }
            }
        }

        RelayCommand _cancelCommand;
        public RelayCommand CancelCommand
        {
            get { return _cancelCommand; }
            set
            {
                if(_cancelCommand != value)
                {
                    _cancelCommand = value;
                    RaisePropertyChanged("CancelCommand");
                }
            }
        }
	    #endregion // command

        //----------------------------------------------------------------------------------------------------
        public ProcessParametersVM()
		{
		}
        //----------------------------------------------------------------------------------------------------
        /// <summary>
        /// Есть ли изменения
        /// </summary>
        bool IsChangeData
        {
            get
            {
                // Calls GetMdl, so checking for changes also writes the child view models back
                // into _mdl; the comparison uses the type's != operator.
                return modelSave != GetMdl;
            }
        }
        //----------------------------------------------------------------------------------------------------
        /// <summary>
        /// Модель параметров процесса тестирования
        /// </summary>
		ProcessParameters _mdl;
		public ProcessParameters Mdl
		{
			get { return _mdl; }
			set
			{
				if (_mdl != value)
				{
					_mdl = value;
					RaisePropertyChanged("Mdl");
				}
			}
		}
        /// <summary>
        /// Возвращает Модель
        /// </summary>
        public ProcessParameters GetMdl
        {
            get
            {
                // Each child's GetMdl rebuilds its part, so this getter changes _mdl before
                // returning it; the output-relay child, for example, renumbers its conditions.
                _mdl.SwitchConditions = _switchConditions.GetMdl;
                _mdl.OutContactsConditions = _outContConditions.GetMdl;
                _mdl.DistanceParameters = _distanceParameters.GetMdl;
                return _mdl;
            }
        }
        //----------------------------------------------------------------------------------------------------
        /// <summary>
        /// Использовать время теста?
        /// </summary>
        public bool IsEnabledTMax
        {
            // Read and written directly on the model, while TMax keeps its own copy in _tMax.
            get { return _mdl.IsEnabledTMax; }
            set
            {
                if (IsEnabledTMax != value)
                {
                    _mdl.IsEnabledTMax = value;
                    RaisePropertyChanged("IsEnabledTMax");
                }
            }
        }
        /// <summary>
        /// Время теста
        /// </summary>
		double _tMax;
        public double TMax
		{
			// _tMax is set from the model at load and copied into Mdl.TMax on every change, so the
			// two stay equal when edited through this property.
			get { return _tMax; }
			set
			{
				if (_tMax != value)
				{
					_tMax = value;
					Mdl.TMax = value;
					RaisePropertyChanged("TMax");
				}
			}
		}
		//----------------------------------------------------------------------------------------------------
        /// <summary>
        /// Условия срабатывания коммутатора
        /// </summary>
        SwitchConditionsVM _switchConditions;
        public SwitchConditionsVM SwitchConditions
        {
            get { return _switchConditions; }
            set
            {
                if (_switchConditions != value)
                {
                    _switchConditions = value;
                    RaisePropertyChanged("SwitchConditions");
                }
            }
        }
        /// <summary>
        /// Условия включения выходных реле
        /// </summary>
        OutContactConditionsVM _outContConditions;
        public OutContactConditionsVM OutContConditions
        {
            get { return _outContConditions; }
            set
            {
                if (_outContConditions != value)
                {
                    _outContConditions = value;
                    RaisePropertyChanged("OutContConditions");
                }
            }
        }
        //----------------------------------------------------------------------------------------------------
        /// <summary>
        /// Определение расстояний
        /// </summary>
        DistanceParametersVM _distanceParameters;
        public DistanceParametersVM DistanceParameters
        {
            get { return _distanceParameters; }
            set
            {
                if (_distanceParameters != value)
                {
                    _distanceParameters = value;
                    RaisePropertyChanged("DistanceParameters");
                }
            }
        }
        //----------------------------------------------------------------------------------------------------
        /// <summary>
        /// Инициализация параметров процесса тестирования из модели
        /// </summary>
        /// <param name="mdl">Параметры процесса тестирования</param>
        public void LoadFromModel(ProcessParameters mdl)
        {
            // Keeps the caller's model object, so edits through this view model change it in
            // place; LoadFromModel must run before any other member is used.
            _mdl = mdl;
            _tMax = mdl.TMax;
            
            //Условия срабатывания коммутатора
            _switchConditions = new SwitchConditionsVM();
            if (_switchConditions != null)
            {
               _switchConditions.LoadFromModel(mdl.SwitchConditions);
               // Each child's Changed event is routed to OnChanged.
               _switchConditions.Changed += OnChanged;
               
               RaisePropertyChanged("SwitchConditions");
            }
            
            //Условия включения выходных реле
            _outContConditions = new OutContactConditionsVM(false);
            if (_outContConditions != null)
            {
               _outContConditions.LoadFromModel(mdl.OutContactsConditions);
               _outContConditions.Changed += OnChanged;
               
               RaisePropertyChanged("OutContConditions");
            }
            
            //Определение расстояний
            _distanceParameters = new DistanceParametersVM();
            if (_distanceParameters != null)
            {
               _distanceParameters.LoadFromModel(mdl.DistanceParameters);
               _distanceParameters.Changed += OnChanged;
               
               RaisePropertyChanged("DistanceParameters");
            }
            
            // Commands are written to their fields without change notification; the snapshot is
            // taken last, after every child has loaded from the model.
            AssotiateCommands(); //Команды
            
            // сохранение данных
            modelSave = new ProcessParameters(mdl);
        }
        //-----------------------------------------------------------------------------------------------------------
        /// <summary>
        /// Привязка команд
        /// </summary>
        void AssotiateCommands()
        {
            _oKCommand = new RelayCommand(OnOK);
            _cancelCommand = new RelayCommand(OnCancel);
        }
        //----------------------------------------------------------------------------------------------------
        void OnOK(object param)
        {
            // The snapshot becomes the current model before OnExit runs its comparison.
            modelSave = GetMdl;
            OnExit(null);
        }
        //----------------------------------------------------------------------------------------------------
        void OnCancel(object param)
        {
            OnExit(null);
        }
        //----------------------------------------------------------------------------------------------------
        public void OnExit(object param)
        {
            // Cancel vetoes a window close when called with CancelEventArgs and returns without
            // closing.
            if(IsChangeData)
            {
                MessageBoxResult result = MessageBox.Show((Window)Parent, "Сохранить изменения?", "",
                                                          MessageBoxButton.YesNoCancel, MessageBoxImage.Exclamation);

                if (result == MessageBoxResult.Cancel)
                {
                    if (param is CancelEventArgs)
                        (param as CancelEventArgs).Cancel = true; // Cancel window closing
                    return;
                }
                
                // "No" copies the values taken at load time back into the live model, dropping the
                // edits; "Yes" keeps the live model as edited.
                if (result == MessageBoxResult.No)
                {
                    _mdl.IsEnabledTMax = modelSave.IsEnabledTMax;
                    _mdl.TMax = modelSave.TMax;
                    _mdl.SwitchConditions = modelSave.SwitchConditions;
                    _mdl.OutContactsConditions = modelSave.OutContactsConditions;
                    _mdl.DistanceParameters = modelSave.DistanceParameters;
                    // Reloading rebuilds the children from the restored parts, recreates the
                    // commands and takes a new snapshot.
                    LoadFromModel(_mdl);
                }
            }
            
            // Only the OK and Cancel paths pass null and close the window here; with a closing
            // event the window is already closing.
            if(param == null)
                OnCloseWindow();
        }
    }
}
