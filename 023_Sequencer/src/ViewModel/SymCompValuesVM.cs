using System;
using System.Collections.Generic;
using System.Linq;
using Sequencer.Model;
using QuaneDor;
using QuaneDor.Info;
using RetBase.Log;

namespace Sequencer.ViewModel
{
    /// <summary>
    /// Виртуальная модель симметричных составляющих.
    /// </summary>
    public class SymCompValuesVM : BaseVM
    {
        #region C-r

        /// <summary>
        /// конструктор.
        /// </summary>
        public SymCompValuesVM()
            : base()
        {
        }
        #endregion

        #region fields

        /// <summary>
        /// Модель.
        /// </summary>
        SymCompValues _mdl;

        /// <summary>
        /// список аналоговых каналов.
        /// </summary>
        List<AnalogChannelVM> _channels;

        /// <summary>
        /// список блоков симметричных составляющих.
        /// </summary>
        List<SymCompVM> _symCompList;

        #endregion

        #region props

        /// <summary>
        /// Модель.
        /// </summary>
        public SymCompValues Mdl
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
        /// Модель (get-only).
        /// </summary>
        public SymCompValues GetMdl
        {
            get 
            {
                // Each read rebuilds the model's block list from the current view models. The
                // getter therefore has a side effect, and the model list follows the view-model
                // order.
                _mdl.SymCompList.Clear();
                foreach (var i in _symCompList)
                    _mdl.SymCompList.Add(i.GetMdl);
                return _mdl; 
            }
        }

        /// <summary>
        /// Список каналов верхнего уровня.
        /// </summary>
        public List<AnalogChannelVM> Channels
        {
            get { return _channels; }
            set
            {
                if (_channels != value)
                {
                    _channels = value;
                    RaisePropertyChanged("Channels");
                }
            }
        }

        /// <summary>
        /// Список виртуальных моделей блоков симметричных составляющих.
        /// </summary>
        public List<SymCompVM> SymCompList
        {
            get { return _symCompList; }
            set
            {
                if (_symCompList != value)
                {
                    _symCompList = value;
                    RaisePropertyChanged("SymCompList");
                }
            }
        }

        #endregion

        /// <summary>
        /// обработка события изменения в одной из моделей - каждый раз пречитываем каналы.
        /// и вызываем обработку события.
        /// </summary>
        protected override void OnChanged(object sender, EventArgs e)
        {
            // Only the Channels list is re-sorted; no values are recalculated here. The order by
            // Index is restored before the change is passed upward.
            ResetChannelValues();
            base.OnChanged(sender, e);
        }

        /// <summary>
        /// Получаем вирт-модель составляющей по порядковому номеру.
        /// </summary>
        /// <param name="index">порядковый номер составляющей.</param>
        /// <returns>виртуальная модель несимметричной составляющей (IorU) по порядковому номеру.</returns>
        public SymCompIorUVM CompFromIndex(int index)
        {
            try
            {
                foreach (SymCompVM smvm in _symCompList)
                {
                    foreach (SymCompIorUVM scIU in smvm.CompsIU)
                    {
                        if (scIU != null && scIU.Index == index)
                            return scIU;
                    }
                }

                return null;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return null;
            }
        }

        /// <summary>
        /// перевпорячиваем каналы в нужном порядке.
        /// </summary>
        void ResetChannelValues()
        {
            // The field is set directly, so no PropertyChanged is raised for Channels. Bindings
            // keep the old list instance.
            _channels = _channels.OrderBy(ch => ch.Index).ToList<AnalogChannelVM>();
        }

        /// <summary>
        /// загрузаем данные в модель из виртуальной модели.
        /// </summary>
        /// <param name="mdl">Модель.</param>
        public void LoadFromModel(SymCompValues mdl)
        {
            _mdl = mdl;
            _channels = new List<AnalogChannelVM>();
            _symCompList = new List<SymCompVM>();
            
            foreach (var x in mdl.SymCompList)
            {
                SymCompVM vm = new SymCompVM();
                if (vm != null)
                {
                    vm.LoadFromModel(x);
                    vm.Changed += OnChanged;
                    _symCompList.Add(vm);
                    // The blocks' phase channels are concatenated here and then sorted by Index,
                    // so the table order does not depend on the block order.
                    _channels.AddRange(vm.Channels);
                }
            }

            Channels = _channels.OrderBy(ch => ch.Index).ToList<AnalogChannelVM>();
        }

        /// <summary>
        /// Загрузка названий каналов из модели Syrefen.
        /// </summary>
        /// <param name="vCh">аналоговый канал модели Syrefen.</param>
        public void ResetAnalogChannelNamesFromRetom(VirtualAnalogOutputInfo vCh)
        {
            try
            {
                // The channel is found by the position of vCh in the Syrefen output list. This
                // assumes Channels, sorted by Index, lines up one-to-one with that list. A vCh not
                // in the list gives -1, which throws and is only logged.
                _channels[_mdl.Retom.VirtualAnalogOutputChanels.IndexOf(vCh)].Name = vCh.Name;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
            }
        }
    }
}
