/*
 * Wraps one AnalogChannel model for binding: most properties read and write the model directly and
 * raise PropertyChanged only when the value really changes, while RMSValue, MaxPeakValue and
 * IsValid live only in this view model. Edits to Amp, Angle and Freq also fire OnChanged, so an
 * owner subscribed to Changed (as IndependetValuesVM is) hears of them; the other setters only
 * notify the view. The model comes either as a new object built by the constructor or as the
 * caller's instance through LoadFromModel, and the model-backed members need one of these first.
 * Amp and Angle remember their last set value so SetPredAmp and SetPredAngle can restore it.
 */
using System;
using System.Linq;

using QuaneDor;
using QuaneDor.Info;
using QuaneDor.Info.Base;

using Sequencer.Model;
using Sequencer.Helpers;
using Sequencer.Core;


namespace Sequencer.ViewModel
{
    /// <summary>
    /// ViewModel для аналоговой величины
    /// </summary>
    public class AnalogChannelVM : BaseVM, RetBase.Sequencer.IAnalogChanel
    {
        #region Fields
        /// <summary>
        /// Model that the model-backed properties read and write; it is null after the
        /// parameterless constructor until LoadFromModel or Mdl supplies one.
        /// </summary>
        AnalogChannel _mdl;
        /// <summary>
        /// Last amplitude set through the Amp setter, restored by SetPredAmp.
        /// </summary>
        double _predAmp;
        /// <summary>
        /// Last angle set through the Angle setter, held in the unit the Angle property exposes
        /// (after Account.RtoG), not in the model's unit.
        /// </summary>
        double _predAngle;
        #endregion Fields

        #region CTOR
        /// <summary>
        /// Gives the view-only readings a starting state; the model stays null, so members that
        /// read _mdl throw until a model is loaded.
        /// </summary>
        public AnalogChannelVM()
        {
            RMSValue = 0;
            MaxPeakValue = 0;
            IsValid = true;
        }
        public AnalogChannelVM(AnalogChannel chan)
        {
            // Wraps a new AnalogChannel built from chan rather than chan itself.
            _mdl = new AnalogChannel(chan);
            // Parent comes from the channel info's parent; a missing ChInfo leaves Parent null,
            // and ToString then prints an empty parent name.
            Parent = _mdl == null || _mdl.ChInfo == null ? null : _mdl.ChInfo.Parent;
            RMSValue = 0;
            MaxPeakValue = 0;
            IsValid = true;
        }
        #endregion CTOR

        #region  Properties
        public AnalogChannel Mdl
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
        public AnalogChannel GetMdl
        {
            get { return _mdl; }
        }
        public bool IsEnabled
        {
            get { return _mdl.IsEnabled; }
            set
            {
                if (this.IsEnabled != value)
                {
                    _mdl.IsEnabled = value;
                    RaisePropertyChanged("IsEnabled");
                }
            }
        }
        public int Index
        {
            get { return _mdl.Index; }
            set
            {
                if (Index != value)
                {
                    _mdl.Index = value;
                    RaisePropertyChanged("Index");
                }
            }
        }
        /// <summary>
        /// Амплитуда выхода
        /// </summary>
        public double Amp
        {
            get { return _mdl.Amp; }
            set
            {
                if (Amp != value)
                {
                    _mdl.Amp = value;
                    // OnChanged runs after the model is updated and before PropertyChanged, so
                    // Changed subscribers already see the new amplitude; the value is then saved
                    // for SetPredAmp.
                    OnChanged(this, null);
                    _predAmp = value;
                    RaisePropertyChanged("Amp");
                }
            }
        }
        /// <summary>
        /// Restores the saved amplitude when the model's amplitude was changed outside this setter.
        /// It goes through the Amp setter, so OnChanged fires too. Example: Amp set to 5, model
        /// changed directly to 7, then SetPredAmp writes 5 back.
        /// </summary>
        public void SetPredAmp()
        {
            if (_mdl.Amp == _predAmp) return;
            Amp = _predAmp;
            RaisePropertyChanged("Amp");
        }
        /// <summary>
        /// Фаза выхода
        /// </summary>
        public double Angle
        {
            // The model keeps the angle in the unit Account.GtoR yields; the property converts it
            // with Account.RtoG, so both the comparison and the input use the exposed unit.
            get { return Account.RtoG(_mdl.Angle); }
            set
            {
                if (Angle != value)
                {
                    _mdl.Angle = Account.GtoR(value);
                    OnChanged(this, null);
                    _predAngle = value;
                    RaisePropertyChanged("Angle");
                }
            }
        }
        /// <summary>
        /// Converts the saved angle back with Account.GtoR and writes it straight into the model;
        /// unlike SetPredAmp it bypasses the setter, so no OnChanged is raised.
        /// </summary>
        public void SetPredAngle()
        {
            if (Angle == _predAngle) return;
            _mdl.Angle = Account.GtoR(_predAngle);
            RaisePropertyChanged("Angle");
        }

        /// <summary>
        /// Частота выхода
        /// </summary>
        public double Freq
        {
            get { return _mdl.Freq; }
            set
            {
                if (Freq != value)
                {
                    _mdl.Freq = value;
                    OnChanged(this, null);
                    RaisePropertyChanged("Freq");
                }
            }
        }
        /// <summary>
        /// Канал быстродействия для фазы
        /// </summary>
        public int Phase
        {
            get { return _mdl.Phase; }
            set
            {
                if (Phase != value)
                {
                    // Changes to Phase, Type, Name, Identifier, Index and IsEnabled reach only the
                    // view; none raises OnChanged.
                    _mdl.Phase = value;
                    RaisePropertyChanged("Phase");
                }
            }
        }
        /// <summary>
        /// Тип выходного сигнала (напр/тока)
        /// </summary>
        public int Type
        {
            get { return _mdl.Type; }
            set
            {
                if (Type != value)
                {
                    _mdl.Type = value;
                    RaisePropertyChanged("Type");
                }
            }
        }
        public string Name
        {
            get { return _mdl.Name; }
            set
            {
                if (this.Name != value)
                {
                    _mdl.Name = value;
                    RaisePropertyChanged("Name");
                }
            }
        }
        public string Identifier
        {
            get { return _mdl.Identifier; }
            set
            {
                if (this.Identifier != value)
                {
                    _mdl.Identifier = value;
                    RaisePropertyChanged("Identifier");
                }
            }
        }
        public double Max
        {
            get { return _mdl.AmpMax; }
        }
        public double Increment
        {
            // Type 0 takes Constants.cstIincrement; any other Type value takes
            // Constants.cstUincrement.
            get { return _mdl.Type == 0 ? Constants.cstIincrement : Constants.cstUincrement; }
        }
        double rms;
        public double RMSValue
        {
            get { return rms; }
            set
            {
                if (rms != value)
                {
                    rms = value;
                    RaisePropertyChanged("RMSValue");
                }
            }
        }
        double peak;
        public double MaxPeakValue
        {
            get { return peak; }
            set
            {
                if (peak != value)
                {
                    peak = value;
                    RaisePropertyChanged("MaxPeakValue");
                }
            }
        }
        bool valid;
        public bool IsValid
        {
            get { return valid; }
            set
            {
                if (valid != value)
                {
                    valid = value;
                    RaisePropertyChanged("IsValid");
                }
            }
        }
        #endregion  Properties

        #region Methods
        /// <summary>
        /// Keeps the given instance itself, so later edits write straight into mdl; Parent is
        /// recomputed as in the constructor. Raises no PropertyChanged, so the caller has to
        /// refresh the view.
        /// </summary>
        public void LoadFromModel(AnalogChannel mdl)
        {
            _mdl = mdl;
            Parent = _mdl == null || _mdl.ChInfo == null ? null : _mdl.ChInfo.Parent;
        }
        /// <summary>
        /// Declared with new, so it is used only when called through an AnalogChannelVM-typed
        /// reference; Angle appears in the exposed unit, and the parent's Name appears only when
        /// Parent is an IAnalogInfo.
        /// </summary>
        public new string ToString()
        {
            IAnalogInfo parentInfo = Parent as IAnalogInfo;
            return string.Format("Indx={0},Name={1},Type={2},Phase={3},DataType={4},Amp={5:0.00}, Angle={6:0.00}, Freq={7:0.00}, Parent={8}",
                this.Index, this.Name, this.Type, this.Phase, _mdl.DataType, this.Amp, this.Angle, this.Freq, parentInfo == null ? null : parentInfo.Name);
        }
        #endregion Methods
    }
}
