/*
 * Binds one ComtradeBinaryChannel to the view and ties it to one entry of a RecordNames list
 * shared with its owner. IsEnabled, Index and Name keep their own copy in fields and write each
 * change through to the model. RecordIndex turns a list position into the model's FileIndex and
 * RecordIndex pair. LoadFromModel fills the fields without events and, when a list is present,
 * maps the model's pair back to a position; RecordNames has to be assigned before it, because
 * setting the list resets the position to 0.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;


using QuaneDor;
using QuaneDor.Info;

using Sequencer.Model;
using Sequencer.Helpers;


namespace Sequencer.ViewModel
{
    public class ComtradeBinaryChannelVM : BaseVM
    {
        /// <summary>
        /// Same list instance that the owning ComtradeBinaryValuesVM hands to each of its channels.
        /// </summary>
        ObservableCollection<FileRecordName> _recordNames;

        #region Fields
        ComtradeBinaryChannel _mdl;
        bool _isEnabled;
        int _index;
        string _name;
        /// <summary>
        /// Position in RecordNames; 0 and below write -1 into the model, and -1 also results when
        /// the model's pair is not in the list.
        /// </summary>
        int _recordIndex;
        #endregion Fields

        public ComtradeBinaryChannelVM()
        {
        }

        public ObservableCollection<FileRecordName> RecordNames
        {
            get { return _recordNames; }
            set
            {
                if (_recordNames != value)
                {
                    _recordNames = value;
                    // Resets through the setter: with a model and a non-empty list this writes -1
                    // into both model indexes, unless the position was already 0.
                    RecordIndex = 0;
                    RaisePropertyChanged("RecordNames");
                }
            }
        }

        public ComtradeBinaryChannel Mdl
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
        public ComtradeBinaryChannel GetMdl
        {
            get { return _mdl; }
        }
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    _mdl.IsEnabled = value;
                    // Only IsEnabled raises OnChanged here; Index and Name changes reach just the
                    // model and the view.
                    OnChanged(this, null);
                    RaisePropertyChanged("IsEnabled");
                }
            }
        }
        public int Index
        {
            get { return _index; }
            set
            {
                if (_index != value)
                {
                    _index = value;
                    _mdl.Index = value;
                    RaisePropertyChanged("Index");
                }
            }
        }
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    _mdl.Name = value;
                    RaisePropertyChanged("Name");
                }
            }
        }
        public int RecordIndex
        {
            get { return _recordIndex; }
            set
            {
                if (_recordIndex != value)
                {
                    _recordIndex = value;
                    if (_mdl != null)
                    {
                        // A missing or empty list, or a position past its end, leaves the model
                        // unchanged and skips the notification, though the new position is already
                        // stored.
                        if (RecordNames == null || RecordNames.Count < 1 || value >= RecordNames.Count) return;

                        // Position 0 or below maps to -1 in both model fields; e.g. position 2
                        // copies RecordNames[2].FileIndex and RecordNames[2].RecordIndex.
                        _mdl.FileIndex = _recordIndex < 1 ? -1 : RecordNames[_recordIndex].FileIndex;
                        _mdl.RecordIndex = _recordIndex < 1 ? -1 : RecordNames[_recordIndex].RecordIndex;
                        OnChanged(this, null);
                    }
                    RaisePropertyChanged("RecordIndex");
                }
            }
        }
        public string RecordName
        {
            // Empty when the position is -1; throws when the list is null.
            get { return _recordIndex < 0 ? string.Empty : _recordNames[_recordIndex].Name; }
        }

        /// <summary>
        /// Writes the fields directly, so nothing goes back to the model and no event fires.
        /// Without a list the previous position stays; otherwise the first entry matching both
        /// model indexes gives the position, and no match gives -1.
        /// </summary>
        public void LoadFromModel(ComtradeBinaryChannel mdl)
        {
            _mdl = mdl;
            _isEnabled = mdl.IsEnabled;
            _index = mdl.Index;
            _name = mdl.Name;
            if (RecordNames == null || RecordNames.Count < 1) return;

            FileRecordName rec = RecordNames.FirstOrDefault(rc => rc.FileIndex == mdl.FileIndex && rc.RecordIndex == mdl.RecordIndex);
            _recordIndex = rec != null ? RecordNames.IndexOf(rec) : -1;
        }
        public override string ToString()
        {
            return string.Format("Indx={0},Name={1},RecordIndex={2}", this.Index, this.Name, _recordIndex);
        }
    }
}
