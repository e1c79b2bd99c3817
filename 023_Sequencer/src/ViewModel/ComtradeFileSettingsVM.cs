using RetBase.Log;
using Sequencer.Model;

namespace Sequencer.ViewModel
{
    /// <summary>
    /// Виртуальная модель настроек comtrade-файла.
    /// </summary>
    public class ComtradeFileSettingsVM : BaseVM
    {
        #region c-r

        /// <summary>
        /// Конструктор.
        /// </summary>
        public ComtradeFileSettingsVM()
            : base()
        {
           
        }

        /// <summary>
        /// Конструктор по полям.
        /// </summary>
        /// <param name="mdl">Модель comtrade.</param>
        public ComtradeFileSettingsVM(ComtradeFileSettings mdl)
        {
            LoadFromModel(mdl);
        }

        #endregion

        #region fields

        /// <summary>
        /// Модель.
        /// </summary>
        ComtradeFileSettings _mdl;

        /// <summary>
        /// индекс элемента в наборе.
        /// </summary>
        int _massiveIndex;

        #endregion

        #region props

        /// <summary>
        /// Модель.
        /// </summary>
        public ComtradeFileSettings Mdl
        {
            get { return _mdl; }
            set
            {
                if(_mdl != value)
                {
                    _mdl = value;
                    RaisePropertyChanged("Mdl");
                }
            }
        }

        /// <summary>
        /// Модель (get-only).
        /// </summary>
        public ComtradeFileSettings GetMdl
        {
            get { return _mdl; }            
        }

        /// <summary>
        /// Индекс файла в массиве.
        /// </summary>
        public int Index
        {
            get { return _massiveIndex;}
            set 
            {
                if(_massiveIndex != value)
                {
                    _massiveIndex = value;
                    RaisePropertyChanged("Index");
                }
            }
        }

        /// <summary>
        /// Файл.
        /// </summary>
        public string FileName
        {
            // Unlike TimeProcess, these accessors do not check _mdl, so they throw until a model
            // is loaded.
            get { return _mdl.FileName;}
            set 
            {
                if(FileName != value)
                {
                    _mdl.FileName = value;
                    RaisePropertyChanged("FileName");
                }
            }
        }

        /// <summary>
        /// Время начала файла Comtrade.
        /// </summary>
        public double TimeStart
        {
            get { return _mdl.TimeStart; }
            set 
            {
                if(TimeStart != value)
                {
                    _mdl.TimeStart = value;                    
                    // Timing edits raise Changed so that owners can recalculate. Edits to FileName
                    // and IsFileLoad only notify the binding.
                    OnChanged(this, null);
                    RaisePropertyChanged("TimeStart");
                }
            }
        }

        /// <summary>
        /// Время конца файла Comtrade.
        /// </summary>
        public double TimeStop
        {
            get { return _mdl.TimeStop;}
            set 
            {
                if(TimeStop != value)
                {
                    _mdl.TimeStop = value;                    
                    OnChanged(this, null);
                    RaisePropertyChanged("TimeStop");
                }
            }
        }

        /// <summary>
        /// Время длительности данного файла.
        /// </summary>
        public double TimeProcess
        {
            get 
            {
                if(_mdl == null)
                    return 0;

                // TimeProcess is computed in the model, and no change notification is raised for
                // it when TimeStart or TimeStop changes.
                return _mdl.TimeProcess;
            }
        }

        /// <summary>
        /// Подключен ли данный файл?
        /// </summary>
        public bool IsFileLoad
        {
            get { return _mdl.IsFileLoad; }
            set 
            {
                if(IsFileLoad != value)
                {
                    _mdl.IsFileLoad = value;
                    RaisePropertyChanged("IsFileLoad");
                }
            }
        }
        #endregion

        #region funcs
        /// <summary>
        /// Загрузка данных в поля и свойства из моделей.
        /// </summary>
        /// <param name="mdl">Модель comtrade настроек.</param>
        /// <returns>Признак того, что подключение прошло успешно.</returns>
        public bool LoadFromModel(ComtradeFileSettings mdl)
        {
            try
            {
                // Assigning a reference cannot fail, so this path always returns true. A null
                // model is accepted here and fails later in the accessors.
                _mdl = mdl;
                return true;
            }
            catch(System.Exception ex)
            {
                Logging.LogWriteException(ex);
                return false;
            }
        }

        #endregion
    }
}
