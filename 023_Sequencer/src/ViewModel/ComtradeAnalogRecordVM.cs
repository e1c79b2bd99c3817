/*
 * Wraps a ComtradeAnalogRecord for binding: each setter writes through to the model, calls
 * OnChanged only when a model is present, and raises a property notification. The record selection
 * is held as a position in RecordNames. Writing RecordIndex turns that position into the model's
 * FileIndex/RecordIndex pair, and LoadFromModel turns the pair back into a position. RecordNames
 * must be filled before LoadFromModel for the position to be restored; the constructor that takes
 * a model runs LoadFromModel while RecordNames is still null, so it only stores the model.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Sequencer.Model;

namespace Sequencer.ViewModel
{
    /// <summary>
    /// Виртуальная модель аналоговой записи из нескольких Comtrade-файлов.
    /// </summary>
    public class ComtradeAnalogRecordVM : BaseVM
    {
        #region c-r

        /// <summary>
        /// Конструктор.
        /// </summary>
        public ComtradeAnalogRecordVM()
        {            
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="mdl">Модель виртуальной модели.</param>
        public ComtradeAnalogRecordVM(ComtradeAnalogRecord mdl)
        {
            // RecordNames is still null here, so this only stores the model and leaves
            // _recordIndex at 0.
            LoadFromModel(mdl);
        }

        #endregion

        #region fields

        /// <summary>
        /// Модель.
        /// </summary>
        ComtradeAnalogRecord _mdl;

        /// <summary>
        /// Список записей.
        /// </summary>
        ObservableCollection<FileRecordName> _recordNames;

        /// <summary>
        /// Индекс выбранного FileRecordName для свойства RecordNames.
        /// </summary>
        int _recordIndex;


        #endregion

        #region props

        /// <summary>
        /// Модель.
        /// </summary>
        public ComtradeAnalogRecord Mdl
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
        /// Модель.
        /// </summary>
        public ComtradeAnalogRecord GetMdl
        {
            get { return _mdl; }           
        }

        /// <summary>
        /// Список записей.
        /// </summary>
        public ObservableCollection<FileRecordName> RecordNames
        {
            get { return _recordNames; }
            set 
            {
                if(_recordNames != value)
                {
                    _recordNames = value;
                    RaisePropertyChanged("RecordNames");
                }
            }
        }

        /// <summary>
        /// Разрешена ли данная аналоговая запись?
        /// </summary>
        public bool IsEnabled
        {
            get 
            {
                if (_mdl == null)
                    return false;

                return _mdl.IsEnabled;
            }
            set 
            {
                // The comparison goes through the getter, so with no model the old value reads as
                // false. Setting true then raises the notification, but the value stays false.
                if (IsEnabled != value)
                {
                    if (_mdl != null)
                    {
                        _mdl.IsEnabled = value;
                        OnChanged(this, null);
                    }
                    RaisePropertyChanged("IsEnabled");       
                }
            }
        }

        /// <summary>
        /// Индекс выбранного FileRecordName для свойства RecordNames.
        /// </summary>
        public int RecordIndex
        {
            get { return _recordIndex; }
            set
            {
                // If RecordNames is null, empty, or shorter than the new value, the field is
                // already updated when the method returns early. In that case the model is
                // untouched and no notification is raised.
                if(_recordIndex != value)
                {
                    _recordIndex = value;
                    if(_mdl != null)
                    {
                        if (RecordNames == null || RecordNames.Count < 1 || value >= RecordNames.Count)
                            return;
                        // Any position below 1 clears the model selection to -1/-1; for example 0
                        // writes -1 to both indices. A higher position copies the indices of that
                        // entry: if RecordNames[2] is (FileIndex 1, RecordIndex 3), the model gets
                        // 1 and 3.
                        _mdl.FileIndex = _recordIndex < 1 ? -1 : RecordNames[_recordIndex].FileIndex;
                        _mdl.RecordIndex = _recordIndex < 1 ? -1 : RecordNames[_recordIndex].RecordIndex;
                        OnChanged(this, null);
                    }
                    RaisePropertyChanged("RecordIndex");
                }                               
            }
        }

        /// <summary>
        /// Коэффициент трансформации по току или напряжению.
        /// </summary>
        public double KTrans
        {
            get 
            {
                if (_mdl == null)
                    return 1;

                return _mdl.KTrans;     
            }
            set 
            {
                if(KTrans != value)
                {
                    if (_mdl != null)
                    {
                        _mdl.KTrans = value;
                        OnChanged(this, null);
                    }
                    RaisePropertyChanged("KTrans");
                }
            }
        }

        /// <summary>
        /// Смещение по времени.
        /// </summary>
        public double TOffset
        {
            get 
            {
                // With no model the time offset reads as 1, the same fallback KTrans uses.
                if (_mdl == null)
                    return 1;

                return _mdl.TOffset;              
            }
            set
            {
                if (TOffset != value)
                {
                    if (_mdl != null)
                    {
                        _mdl.TOffset = value;
                        OnChanged(this, null);
                    }
                    RaisePropertyChanged("TOffset");
                }
            }
        }

        #endregion 

        #region funcs

        /// <summary>
        /// Загружаем данные в соотвествующие поля и свойства из модели.
        /// </summary>
        public void LoadFromModel(ComtradeAnalogRecord mdl)
        {
            _mdl = mdl;
            // Without a list there is nothing to match, so the previous _recordIndex is kept and
            // no notification is raised.
            if (RecordNames == null || RecordNames.Count < 1)
                return;

            // Finds the first entry whose file and record indices both equal the model's. A model
            // holding FileIndex 1, RecordIndex 3 selects that entry's position; with no match the
            // position becomes -1.
            var recPattern = RecordNames.FirstOrDefault(rc =>rc.FileIndex == mdl.FileIndex && rc.RecordIndex == mdl.RecordIndex);
            if (recPattern == null)
                _recordIndex = -1;
            else
                _recordIndex = RecordNames.IndexOf(recPattern);
        }
       
        #endregion
    }
}
