/*
 * Backs the binary inputs tab. It exposes the model's virtual digital inputs, a grouping flag
 * stored on the model, and a command that applies that flag. With grouping on, each input of the
 * non-master working devices moves under the virtual channel that owns the master's input with the
 * same index and type. With grouping off, those devices' virtual inputs are reset to defaults. A
 * combo box handler sets every active input outside the selected virtual channel to signal
 * absence, across all working devices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DranoVan.Windows.Base;
using System.Windows.Input;
using QuaneDor.Info;
using QuaneDor.Info.Base;
using QuaneDor.Info.Extensions;
using System.Windows.Controls;

namespace DranoVan.RetomConfig.ViewModel
{
    /// <summary>
    /// ViewModel Tab Бинарные входы
    /// </summary>
    public class BinaryInputsViewModel : ChanelsBaseViewModel<VirtualDigitalInputInfo>
    {
        #region Fields

        /// <summary>
        /// Created on first access to IsGroupBinaryInputsCommand and reused afterwards.
        /// </summary>
        RelayCommand _isGroupBinaryInputsCommand;

        #endregion Fields

        #region Construction

        public BinaryInputsViewModel()
            : base()
        {
        }

        #endregion Construction

        #region Implementation

        private static List<DigitalInputInfo> _emptyList = new List<DigitalInputInfo>();

        public override QuaneDor.Info.Base.IInfo InfoModel
        {
            get { return base.InfoModel; }
        }

        /// <summary>
        /// Returns the model's list, or a shared static empty list while no model is loaded.
        /// </summary>
        public IList<DigitalInputInfo> Items
        {
            get
            {
                if (_retominfomodel != null)
                    return _retominfomodel.VirtualDigitalInputs;
                return _emptyList;
            }
        }

        /// <summary>
        /// Признак объединения дискретных входов
        /// </summary>
        public bool IsGroupDigitalInputs
        {
            // Reads false without a model; the setter writes and notifies only when a model exists
            // and the value actually changes.
            get
            {
                if (_retominfomodel == null)
                    return false;
                return _retominfomodel.IsGroupDigitalInputs;
            }
            set
            {
                if (IsGroupDigitalInputs != value)
                    if (_retominfomodel != null)
                    {
                        _retominfomodel.IsGroupDigitalInputs = value;
                        RaisePropertyChanged("IsGroupDigitalInputs");
                    }
            }
        }

        /// <summary>
        /// Объединять одинаковые дискретные входы в рэтомах
        /// </summary>
        public ICommand IsGroupBinaryInputsCommand
        {
            get
            {
                if (_isGroupBinaryInputsCommand == null)
                    _isGroupBinaryInputsCommand = new RelayCommand((param) => IsGroupBinaryInputsChange());
                return _isGroupBinaryInputsCommand;
            }
        }

        void IsGroupBinaryInputsChange()
        {
            // Nothing to group or reset without an info model or at least one working device.
            if (_retominfomodel == null || _retominfomodel.WorkingRetoms.Count < 1)
                return;
            // The master is the configured master when master-slave sync is on and a master is
            // set; otherwise it is the first working device.
            QuaneDor.Info.Retom _master = null;
            if (_retominfomodel.IsEnabledMasterSlaveSync & _retominfomodel.Master != null)
                _master = _retominfomodel.Master;
            else
                _master = _retominfomodel.WorkingRetoms.First();
            if (IsGroupDigitalInputs)
            {

                // Grouping needs at least a second device to merge into the master.
                if (_retominfomodel.WorkingRetoms.Count < 2)
                    return;
                foreach (var _retom in _retominfomodel.WorkingRetoms.Where(x => !x.GUID.Equals(_master.GUID)))
                {
                    foreach (var chanel in _retom.RetomDigitalInputs)
                    {
                        // Matches by index and channel type. With zero or several matches, or a
                        // master input that has no parent, the channel stays where it is.
                        var _masterInput = _master.RetomDigitalInputs.Where(x => x.Index == chanel.Index && x.ChanelType == chanel.ChanelType);
                        if (_masterInput.Count() == 1)
                        {
                            var _tempchanel = _masterInput.First();
                            if (_tempchanel.Parent != null)
                            {
                                if (chanel.Parent != null)
                                {
                                    var _parent = chanel.Parent;
                                    // The channel is detached before it is re-added, and its old
                                    // parent is deleted once it holds no channels.
                                    chanel.Parent.Remove(chanel);
                                    if (_parent.Count == 0)
                                        _parent.DeleteZerro();
                                }
                                _tempchanel.Parent.Add(chanel);
                            }
                        }
                    }
                }
            }
            else
            {//Объединение выключено - сбрасываем значения внешних рэтомов к значением по умолчанию, только виртуальные дискреьные входы
                // Only non-master devices are reset; the master keeps its current virtual inputs.
                foreach (var item in _retominfomodel.WorkingRetoms.Where(x => !x.GUID.Equals(_master.GUID)))
                    item.ResetVirtualDigitalInputsToDefault(_retominfomodel);
            }
        }

        public void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (IsInDesignMode)
                return;
            var _comboBox = sender as ComboBox;
            if (_comboBox == null || _comboBox.Tag == null)
                return;

            var currentChanel = _comboBox.Tag as VirtualDigitalInputInfo;
            if (currentChanel == null)
                return;

            // Selecting signal absence leaves every other input unchanged.
            if (currentChanel.Trigger == InputTriggerEnum.SignalAbsence)
                return;
            foreach (var retom in WorkingRetoms)
            {
                var _retomUsedChanels = retom.RetomDigitalInputs.Where(p => !p.Trigger.Equals(InputTriggerEnum.SignalAbsence));
                if (_retomUsedChanels != null)
                    if (_retomUsedChanels.Count() > 0)
                    {
                        foreach (var chanel in _retomUsedChanels)
                        {
                            // An active input keeps its trigger only if the selected virtual
                            // channel contains a member with its GUID. Every other active input is
                            // set to signal absence, so afterwards only the selected channel's
                            // members stay active on all working devices.
                            var _expression = from p in currentChanel
                                              where p.GUID == chanel.GUID
                                              select p;
                            if (_expression.Count() == 0)
                            {
                                chanel.Trigger = InputTriggerEnum.SignalAbsence;
                            }
                        }
                    }
            }
        }

        #endregion Implementation

        #region Managment private methods

        private void _retominfomodel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Forwards the model's grouping flag change so that bindings to this view model's
            // property refresh.
            if (e.PropertyName.Equals("IsGroupDigitalInputs"))
                RaisePropertyChanged("IsGroupDigitalInputs");
        }

        #endregion Managment private methods
    }
}
