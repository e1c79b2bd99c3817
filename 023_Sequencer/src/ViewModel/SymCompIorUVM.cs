/*
 * Presents one current or voltage group of symmetrical components: three AnalogChannelVM for the
 * positive, negative and zero sequences, plus view models of the model's phase channels.
 * LoadFromModel wraps each part of the SymCompIorU, subscribes this object's OnChanged to the
 * three sequence channels and has the model compute channel values. After an edit to a sequence
 * channel, OnChanged asks the model to recompute. On success it copies amplitudes and angles into
 * the phase channel view models and passes the change on; otherwise it calls SetPredAmp and
 * SetPredAngle on the edited channel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sequencer.Model;
using Sequencer.Core;
using RetBase.Log;

namespace Sequencer.ViewModel
{
    /// <summary>
    /// виртуальная модель канала аналоговых симметричных составляющих I или U.
    /// </summary>
    public class SymCompIorUVM : BaseVM
    {
        #region C-r

        /// <summary>
        /// конструктор.
        /// </summary>
        public SymCompIorUVM()
            : base()
        {
        }

        #endregion

        #region fields

        /// <summary>
        /// Модель.
        /// </summary>
        SymCompIorU _mdl;

        /// <summary>
        /// One view model per entry of the model's Channels, in the same order; SetChannelValues
        /// pairs them by position.
        /// </summary>
        List<AnalogChannelVM> _channels;
        private int _index;
        #endregion

        #region props
        /// <summary>
        /// Индекс составляющих в таблице.
        /// </summary>
        public int Index
        {
            get { return _index; }
            set
            {
                if (_index != value)
                {
                    _index = value;
                    RaisePropertyChanged("Index");
                }
            }
        }

        /// <summary>
        /// Модель.
        /// </summary>
        public SymCompIorU Mdl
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
        /// Модель (get-только).
        /// </summary>
        public SymCompIorU GetMdl
        {
            get { return _mdl; }
        }

        /// <summary>
        /// Тип симметричной составляющей для каналов.
        /// </summary>
        public int Type
        {
            get
            {
                // Reads through Mdl with no null check, so it needs LoadFromModel to have run
                // first.
                return Mdl.ChannelsType;
            }
        }

        /// <summary>
        /// Отображаемое название симметричной составляющей в ячейке.
        /// </summary>
        public string Name
        {
            get
            {
                // Type 0 is shown as "I"; any other value is shown as "U".
                if (Mdl.ChannelsType == 0)
                    return "I";

                return "U";
            }
        }

        private AnalogChannelVM _nullSymComp;

        /// <summary>
        /// Нулевая симметричная составляющая.
        /// </summary>
        public AnalogChannelVM NullSymComp
        {
            get { return _nullSymComp; }
            set
            {
                if (_nullSymComp != value)
                {
                    _nullSymComp = value;
                    RaisePropertyChanged("NullSymComp");
                }
            }
        }

        private AnalogChannelVM _pSymComp;

        /// <summary>
        /// Прямая симметричная составляющая.
        /// </summary>
        public AnalogChannelVM PositiveSymComp
        {
            get { return _pSymComp; }
            set
            {
                if (_pSymComp != value)
                {
                    _pSymComp = value;
                    RaisePropertyChanged("PositiveSymComp");
                }
            }
        }

        private AnalogChannelVM _nSymComp;

        /// <summary>
        /// Обратная симметричная составляющая.
        /// </summary>
        public AnalogChannelVM NegativeSymComp
        {
            get { return _nSymComp; }
            set
            {
                if (_nSymComp != value)
                {
                    _nSymComp = value;
                    RaisePropertyChanged("NegativeSymComp");
                }
            }
        }

        /// <summary>
        /// Filled in LoadFromModel in the order positive, negative, zero.
        /// </summary>
        private List<AnalogChannelVM> _sequencerChannels;

        /// <summary>
        /// Набор с тремя каналами, отвечающими зе данную симметричную составляющую.
        /// </summary>
        public List<AnalogChannelVM> SymCompChannels
        {
            get { return _sequencerChannels; }
            set
            {
                if (_sequencerChannels != value)
                {
                    _sequencerChannels = value;
                    RaisePropertyChanged("SymCompChannels");
                }
            }
        }

        /// <summary>
        /// Каналы верхнего уровня - те которые в таблице.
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

        #endregion

        #region funcs

        /// <summary>
        /// обработка события изменения - каждый раз пересчитываем значения канала.
        /// </summary>
        protected override void OnChanged(object sender, EventArgs e)
        {
            // Without a model there is nothing to recompute, so the change is neither handled nor
            // passed on.
            if (_mdl == null)
                return;

            // CalcChannelValues reports whether the recompute succeeded; only then are the phase
            // view models refreshed.
            if (_mdl.CalcChannelValues())
            {
                SetChannelValues();
                // Passes this group rather than the edited channel as sender, so subscribers see
                // which group changed.
                base.OnChanged(this, null);
            }
            else
            {
                // A sender that is not an AnalogChannelVM is ignored on failure.
                var ch = sender as AnalogChannelVM;
                if (ch != null)
                {
                    ch.SetPredAmp();
                    ch.SetPredAngle();
                }
            }
        }

        /// <summary>
        /// загрузаем в VM из Model.
        /// </summary>
        /// <param name="mdl">Модель.</param>
        public void LoadFromModel(SymCompIorU mdl)
        {
            _mdl = mdl;
            // A fresh list on every load, so view models from an earlier model are dropped rather
            // than merged.
            _channels = new List<AnalogChannelVM>();

            // An existing sequence view model is reused and reloaded; a new one is created only
            // the first time.
            if (NullSymComp == null)
                NullSymComp = new AnalogChannelVM();
            NullSymComp.LoadFromModel(mdl.NullSymComp);
            // Edits to the sequence channels, not the phase channels, are what trigger a recompute
            // here.
            NullSymComp.Changed += OnChanged;

            if (PositiveSymComp == null)
                PositiveSymComp = new AnalogChannelVM();
            PositiveSymComp.LoadFromModel(_mdl.PositiveSymComp);
            PositiveSymComp.Changed += OnChanged;

            if (NegativeSymComp == null)
                NegativeSymComp = new AnalogChannelVM();
            NegativeSymComp.LoadFromModel(_mdl.NegativeSymComp);
            NegativeSymComp.Changed += OnChanged;

            // The list order (positive, negative, zero) differs from the order the three are
            // loaded in.
            SymCompChannels = new List<AnalogChannelVM>() { PositiveSymComp, NegativeSymComp, NullSymComp };

            // Runs before the phase view models are built below, so they load the computed values.
            if (_mdl != null)
                _mdl.CalcChannelValues();

            // The phase view models are not subscribed to OnChanged, so editing them does not
            // trigger a recompute.
            foreach (AnalogChannel ch in _mdl.Channels)
            {
                AnalogChannelVM vm = new AnalogChannelVM();
                if (vm != null)
                {
                    vm.LoadFromModel(ch);
                    _channels.Add(vm);
                }
            }
        }

        /// <summary>
        /// установка значений аналоговых каналов.
        /// </summary>
        void SetChannelValues()
        {
            try
            {
                // If the view model list and the model list differ in length, positions could not
                // be paired, so nothing is copied.
                if (_channels == null || _mdl.Channels == null || _channels.Count != _mdl.Channels.Count)
                    return;

                for (int i = 0; i < _channels.Count; i++)
                {
                    _channels[i].Amp = _mdl.Channels[i].Amp;
                    _channels[i].RaisePropertyChanged("Amp");
                    // The model angle passes through Account.RtoG before it reaches the view
                    // model.
                    _channels[i].Angle = Account.RtoG(_mdl.Channels[i].Angle);
                    _channels[i].RaisePropertyChanged("Angle");
                }
            }
            catch (Exception ex)
            {
                // A failure partway through leaves earlier channels updated and later ones
                // unchanged; it is only logged.
                Logging.LogWriteException(ex);
            }
        }

        #endregion
    }
}
