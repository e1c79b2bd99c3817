/*
 * Combines two linked channels, IChanel and UChanel, into one virtual analog value whose Amp and
 * Angle form a phasor derived from both, and keeps the three consistent in both directions.
 * Writing Amp or Angle recomputes IChanel from UChanel. A change on either channel recomputes Amp
 * and Angle through the channel handlers, and Freq is shared by all three. The _block flag, set
 * and read under a SpinLock through SetLock, ReleaseLock and Lock, keeps these updates from
 * echoing back and forth. Min and Max changes on the assigned IAnalogInfo pull Amp, Angle and Freq
 * back inside those limits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Numerics;
using System.Threading;
using RetBase.NotifyPropertyChanged;
using RetBase.Sequencer;
using DalriRex.AnalogOutput.Base;
using QuaneDor.Info.Base;

namespace DalriRex.AnalogOutput.ViewModel
{
    internal class AnalogInfoToo : PropertyChangedBase, IVirtualAnalogChanel, IAnalogChanel
    {
        /// <summary>
        /// Starts as a do-nothing delegate that callers cannot remove, so after any mix of adds and
        /// removes the field still holds at least that delegate rather than null.
        /// </summary>
        EventHandler<ValueChangeEvent> _handler = (sender, e) => { return; };
        /// <summary>
        /// Guards only reads and writes of _block and is never held while channel updates run.
        /// SpinLock is a struct, so it must be used in place through this mutable field; a copy
        /// would not share its state.
        /// </summary>
        SpinLock _spinlock = new SpinLock();

        public AnalogInfoToo()
            : this(null)
        {

        }

        public AnalogInfoToo(object parent)
        {
        }

        public event EventHandler<ValueChangeEvent> ValueChange
        {
            // Lock-free add. It combines the new handler with a snapshot of _handler and publishes
            // the result with CompareExchange. If another thread replaced _handler in the
            // meantime, the returned value differs from the snapshot, and the loop retries from
            // that newer value.
            add
            {
                EventHandler<ValueChangeEvent> expected;
                EventHandler<ValueChangeEvent> current = this._handler;
                do
                {
                    expected = current;
                    EventHandler<ValueChangeEvent> updated = (EventHandler<ValueChangeEvent>)Delegate.Combine(expected, value);
                    current = Interlocked.CompareExchange<EventHandler<ValueChangeEvent>>(ref this._handler, updated, expected);
                }
                while (current != expected);
            }
            // Same retry loop using Delegate.Remove; removing a handler that was never added
            // leaves the delegate as it was.
            remove
            {
                EventHandler<ValueChangeEvent> expected;
                EventHandler<ValueChangeEvent> current = this._handler;
                do
                {
                    expected = current;
                    EventHandler<ValueChangeEvent> updated = (EventHandler<ValueChangeEvent>)Delegate.Remove(expected, value);
                    current = Interlocked.CompareExchange<EventHandler<ValueChangeEvent>>(ref this._handler, updated, expected);
                }
                while (current != expected);
            }
        }

        private SourceTypeEnum sourceType;
        public SourceTypeEnum SourceType
        {
            get { return sourceType; }
            set
            {
                if (sourceType != value)
                {
                    sourceType = value;
                    RaisePropertyChanged("SourceType");
                }
            }
        }

        private double dAmp;
        public double Amp
        {
            get { return dAmp; }
            // Stores the value and, unless Lock is set, recomputes IChanel so the pair matches
            // this phasor. For Current, IChanel becomes this phasor divided by UChanel, or zero
            // when UChanel.Amp is 0. For Voltage, it becomes UChanel divided by this phasor, or
            // zero when the new Amp is 0. PropertyChanged is raised even while locked.
            set
            {
                if (dAmp != value)
                {
                    dAmp = value;
                    if (!Lock)
                    {
                        // The flag is set before IChanel is written. When the channel's
                        // notification comes back through IChanel_PropertyChanged and
                        // GetAnalogInfoToo returns this object, the handler returns at once
                        // instead of rewriting Amp.
                        SetLock();
                        if (UChanel != null && IChanel != null)
                        {
                            // Complex.FromPolarCoordinates and Phase work in radians, so Angle and
                            // the channel angles are treated as radians here; Phase comes back
                            // between -π and π.
                            Complex n = Complex.One;
                            switch (SourceType)
                            {
                                // Example: with UChanel at 100 and angle 0 and this Angle at 0,
                                // setting Amp to 50 gives IChanel.Amp 0.5 and IChanel.Angle 0. Any
                                // SourceType other than Current or Voltage leaves IChanel
                                // untouched.
                                case QuaneDor.Info.Base.SourceTypeEnum.Current:
                                    if (UChanel.Amp != 0)
                                    {
                                        n = Complex.FromPolarCoordinates(value, Angle) / Complex.FromPolarCoordinates(UChanel.Amp, UChanel.Angle);
                                    }
                                    else
                                    {
                                        n = Complex.Zero;
                                    }
                                    IChanel.Amp = n.Magnitude;
                                    IChanel.Angle = n.Phase;
                                    break;
                                case QuaneDor.Info.Base.SourceTypeEnum.Voltage:
                                    if (value != 0)
                                    {
                                        n = Complex.FromPolarCoordinates(UChanel.Amp, UChanel.Angle) / Complex.FromPolarCoordinates(value, Angle);
                                    }
                                    else
                                    {
                                        n = Complex.Zero;
                                    }
                                    IChanel.Amp = n.Magnitude;
                                    IChanel.Angle = n.Phase;
                                    break;
                            }
                        }
                        ReleaseLock();
                    }
                    RaisePropertyChanged("Amp");
                }
            }
        }

        private double dAngle;
        public double Angle
        {
            get { return dAngle; }
            // Same recomputation as Amp, using the new angle with the stored Amp. It is skipped
            // entirely when UChanel.Amp is 0, and IChanel then keeps its previous value.
            set
            {
                if (dAngle != value)
                {
                    dAngle = value;
                    if (!Lock)
                    {
                        SetLock();
                        if (UChanel != null && IChanel != null && UChanel.Amp != 0)
                        {
                            Complex n = Complex.One;
                            switch (SourceType)
                            {
                                case QuaneDor.Info.Base.SourceTypeEnum.Current:
                                    if (UChanel.Amp != 0)
                                    {
                                        n = Complex.FromPolarCoordinates(Amp, value) / Complex.FromPolarCoordinates(UChanel.Amp, UChanel.Angle);
                                    }
                                    else
                                    {
                                        n = Complex.Zero;
                                    }
                                    IChanel.Amp = n.Magnitude;
                                    IChanel.Angle = n.Phase;
                                    break;
                                case QuaneDor.Info.Base.SourceTypeEnum.Voltage:
                                    if (Amp != 0)
                                    {
                                        n = Complex.FromPolarCoordinates(UChanel.Amp, UChanel.Angle) / Complex.FromPolarCoordinates(Amp, value);
                                    }
                                    else
                                    {
                                        n = Complex.Zero;
                                    }
                                    IChanel.Amp = n.Magnitude;
                                    IChanel.Angle = n.Phase;
                                    break;
                            }
                        }
                        ReleaseLock();
                    }
                    RaisePropertyChanged("Angle");
                }
            }
        }

        private double dFreq;
        public double Freq
        {
            get { return dFreq; }
            // Unless locked, copies the frequency to both channels, but only when both are
            // present.
            set
            {
                if (dFreq != value)
                {
                    dFreq = value;
                    if (!Lock)
                    {
                        SetLock();
                        if (UChanel != null && IChanel != null)
                        {
                            IChanel.Freq = value;
                            UChanel.Freq = value;
                        }
                        ReleaseLock();
                    }
                    RaisePropertyChanged("Freq");
                }
            }
        }

        public bool IsEnabled
        {
            // True only if every present channel is enabled. A missing channel counts as enabled,
            // so with neither channel set this stays true.
            get
            {
                bool isEnabled = true;
                if (IChanel != null)
                    isEnabled &= IChanel.IsEnabled;
                if (UChanel != null)
                    isEnabled &= UChanel.IsEnabled;
                return isEnabled;
            }
            // The change test uses the combined getter. Setting true while only one channel is
            // disabled therefore writes true to both present channels.
            set
            {
                if (IsEnabled != value)
                {
                    if (IChanel != null)
                        IChanel.IsEnabled = value;
                    if (UChanel != null)
                        UChanel.IsEnabled = value;
                    RaisePropertyChanged("IsEnabled");
                }
            }
        }

        private int index;
        public int Index
        {
            get { return index; }
            set
            {
                if (index != value)
                {
                    index = value;
                    RaisePropertyChanged("Index");
                }
            }
        }

        private int type;
        public int Type
        {
            get { return type; }
            set
            {
                if (type != value)
                {
                    type = value;
                    RaisePropertyChanged("Type");
                }
            }
        }

        private int phase;
        public int Phase
        {
            get { return phase; }
            set
            {
                if (phase != value)
                {
                    phase = value;
                    RaisePropertyChanged("Phase");
                }
            }
        }

        private string name;
        public string Name
        {
            get { return name; }
            set
            {
                if (name != value)
                {
                    name = value;
                    RaisePropertyChanged("Name");
                }
            }
        }

        private string identifier;
        public string Identifier
        {
            get { return identifier; }
            set
            {
                if (identifier != value)
                {
                    identifier = value;
                    RaisePropertyChanged("Identifier");
                }
            }
        }

        private IAnalogInfo _analogInfo;
        public IAnalogInfo AnalogInfo
        {
            get { return _analogInfo; }
            // Subscribes to whichever of the new IAnalogInfo's Magnitude, Phase and Freq objects
            // raise PropertyChanged; the handlers below use their Min and Max.
            set
            {
                if (_analogInfo != value)
                {
                    _analogInfo = value;
                    if (_analogInfo != null)
                    {
                        if (_analogInfo.Magnitude is INotifyPropertyChanged)
                            ((INotifyPropertyChanged)_analogInfo.Magnitude).PropertyChanged += AnalogInfoToo_Magnitude_PropertyChanged;
                        if (_analogInfo.Phase is INotifyPropertyChanged)
                            ((INotifyPropertyChanged)_analogInfo.Phase).PropertyChanged += AnalogInfoToo_Phase_PropertyChanged;
                        if (_analogInfo.Freq is INotifyPropertyChanged)
                            ((INotifyPropertyChanged)_analogInfo.Freq).PropertyChanged += AnalogInfoToo_Freq_PropertyChanged;
                    }
                    RaisePropertyChanged("AnalogInfo");
                }
            }
        }

        /// <summary>
        /// Pulls Amp inside the magnitude limits when one of them changes. A Max lowered below Amp
        /// sets Amp to Max, and a Min raised above Amp sets Amp to Min. For example, Amp 12 with
        /// Max changed to 10 gives Amp 10, and the Amp setter then updates IChanel. Other property
        /// names are ignored.
        /// </summary>
        void AnalogInfoToo_Magnitude_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            IAnalogData data = sender as IAnalogData;
            if (data == null)
                return;
            if (e.PropertyName.Equals("Max"))
            {
                if (data.Max < Amp)
                    Amp = data.Max;
            }
            else if (e.PropertyName.Equals("Min"))
            {
                if (data.Min > Amp)
                    Amp = data.Min;
            }
        }

        /// <summary>
        /// Same clamping for Angle against the Phase limits; the Angle setter then recomputes
        /// IChanel.
        /// </summary>
        void AnalogInfoToo_Phase_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            IAnalogData data = sender as IAnalogData;
            if (data == null)
                return;
            if (e.PropertyName.Equals("Max"))
            {
                if (data.Max < Angle)
                    Angle = data.Max;
            }
            else if (e.PropertyName.Equals("Min"))
            {
                if (data.Min > Angle)
                    Angle = data.Min;
            }
        }

        /// <summary>
        /// Same clamping for Freq, whose setter also passes the clamped value to both channels.
        /// </summary>
        void AnalogInfoToo_Freq_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            IAnalogData data = sender as IAnalogData;
            if (data == null)
                return;
            if (e.PropertyName.Equals("Max"))
            {
                if (data.Max < Freq)
                    Freq = data.Max;
            }
            else if (e.PropertyName.Equals("Min"))
            {
                if (data.Min > Freq)
                    Freq = data.Min;
            }
        }

        private IAnalogInfo parent;
        public IAnalogInfo Parent
        {
            get { return parent; }
            set
            {
                if (parent != value)
                {
                    parent = value;
                    RaisePropertyChanged("Parent");
                }
            }
        }

        private IVirtualAnalogChanel _iChanel;
        public IVirtualAnalogChanel IChanel
        {
            get { return _iChanel; }
            // Moves the PropertyChanged subscription from the old channel to the new one. The new
            // channel's Freq is copied into this object before subscribing. With both channels set
            // and Lock clear, the Freq setter also passes that value on to UChanel.
            set
            {
                if (_iChanel != value)
                {
                    if (_iChanel != null && _iChanel is INotifyPropertyChanged)
                        ((INotifyPropertyChanged)_iChanel).PropertyChanged -= IChanel_PropertyChanged;
                    _iChanel = value;
                    Freq = _iChanel.Freq;
                    if (_iChanel is INotifyPropertyChanged)
                        ((INotifyPropertyChanged)_iChanel).PropertyChanged += IChanel_PropertyChanged;
                    RaisePropertyChanged("IChanel");
                }
            }
        }

        private IVirtualAnalogChanel _uChanel;
        public IVirtualAnalogChanel UChanel
        {
            get { return _uChanel; }
            // Same handover as IChanel; here the copied Freq is passed on to IChanel when both
            // channels are set.
            set
            {
                if (_uChanel != value)
                {
                    if (_uChanel != null && _uChanel is INotifyPropertyChanged)
                        ((INotifyPropertyChanged)_uChanel).PropertyChanged -= UChanel_PropertyChanged;
                    _uChanel = value;
                    Freq = _uChanel.Freq;
                    if (_uChanel is INotifyPropertyChanged)
                        ((INotifyPropertyChanged)_uChanel).PropertyChanged += UChanel_PropertyChanged;
                    RaisePropertyChanged("UChanel");
                }
            }
        }

        /// <summary>
        /// The lock checked and set here belongs to the AnalogInfoToo that the sending channel
        /// returns from GetAnalogInfoToo. While that lock is set the notification is ignored, which
        /// stops writes made by the Amp, Angle or Freq setters from feeding back.
        /// </summary>
        void IChanel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            IVirtualAnalogChanel chanel = sender as IVirtualAnalogChanel;
            if (chanel == null)
                return;

            AnalogInfoToo aipp = ((IVirtualAnalogChanel)sender).GetAnalogInfoToo();
            if (aipp == null) return;
            if (aipp.Lock)
                return;

            aipp.SetLock();
            // A frequency change is copied into Freq and on to UChanel. The lock is released
            // inside this branch because the branch returns early.
            if (e.PropertyName.Equals("Freq"))
            {
                Freq = chanel.Freq;
                if (UChanel != null)
                    UChanel.Freq = Freq;
                aipp.ReleaseLock();
                return;
            }
            else if (e.PropertyName.Equals("Amp") || e.PropertyName.Equals("Angle"))
            {
                if (IChanel != null && UChanel != null)
                {
                    // Current: Amp and Angle become IChanel times UChanel. Voltage: they become
                    // UChanel divided by IChanel, with a NaN magnitude or phase stored as 0. For
                    // example, Voltage with UChanel at 100 and angle 0 and IChanel at 2 and angle
                    // 0 gives Amp 50 and Angle 0. When aipp is this object, its lock is set, so
                    // the Amp and Angle setters store these values without rewriting IChanel.
                    switch (aipp.SourceType)
                    {
                        case QuaneDor.Info.Base.SourceTypeEnum.Current:
                            Complex n = Complex.FromPolarCoordinates(IChanel.Amp, IChanel.Angle) * Complex.FromPolarCoordinates(UChanel.Amp, UChanel.Angle);
                            Amp = n.Magnitude;
                            Angle = n.Phase;
                            break;
                        case QuaneDor.Info.Base.SourceTypeEnum.Voltage:
                            Complex n2 = Complex.FromPolarCoordinates(UChanel.Amp, UChanel.Angle) / Complex.FromPolarCoordinates(IChanel.Amp, IChanel.Angle);
                            Amp = double.IsNaN(n2.Magnitude) ? 0 : n2.Magnitude;
                            Angle = double.IsNaN(n2.Phase) ? 0 : n2.Phase;
                            break;
                    }
                }
            }
            // Reached for any property name other than Freq, so every normal return after SetLock
            // clears the lock again.
            aipp.ReleaseLock();
        }

        /// <summary>
        /// Mirror of IChanel_PropertyChanged for UChanel. A frequency change is passed on to
        /// IChanel, and Amp or Angle changes use the same Current and Voltage formulas and the same
        /// lock handling.
        /// </summary>
        void UChanel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            IVirtualAnalogChanel chanel = sender as IVirtualAnalogChanel;
            if (chanel == null)
                return;

            AnalogInfoToo aipp = ((IVirtualAnalogChanel)sender).GetAnalogInfoToo();
            if (aipp == null) return;
            if (aipp.Lock)
                return;

            aipp.SetLock();
            if (e.PropertyName.Equals("Freq"))
            {
                Freq = chanel.Freq;
                if (IChanel != null)
                    IChanel.Freq = Freq;
                aipp.ReleaseLock();
                return;
            }
            else if (e.PropertyName.Equals("Amp") || e.PropertyName.Equals("Angle"))
            {
                if (IChanel != null && UChanel != null)
                {
                    switch (aipp.SourceType)
                    {
                        case QuaneDor.Info.Base.SourceTypeEnum.Current:
                            Complex n = Complex.FromPolarCoordinates(IChanel.Amp, IChanel.Angle) * Complex.FromPolarCoordinates(UChanel.Amp, UChanel.Angle);
                            Amp = n.Magnitude;
                            Angle = n.Phase;
                            break;
                        case QuaneDor.Info.Base.SourceTypeEnum.Voltage:
                            Complex n2 = Complex.FromPolarCoordinates(UChanel.Amp, UChanel.Angle) / Complex.FromPolarCoordinates(IChanel.Amp, IChanel.Angle);
                            Amp = double.IsNaN(n2.Magnitude) ? 0 : n2.Magnitude;
                            Angle = double.IsNaN(n2.Phase) ? 0 : n2.Phase;
                            break;
                    }
                }
            }
            aipp.ReleaseLock();
        }

        /// <summary>
        /// Sets _block under the spin lock and exits at once; the flag, not the SpinLock, is what
        /// stays set until ReleaseLock. Calls do not nest: one ReleaseLock clears the flag however
        /// many SetLock calls came before it.
        /// </summary>
        public void SetLock()
        {
            bool lockTaken = false;
            _spinlock.Enter(ref lockTaken);
            if (!lockTaken) return;
            _block = true;
            _spinlock.Exit();
        }

        /// <summary>
        /// Clears _block under the spin lock, letting the setters and channel handlers propagate
        /// changes again.
        /// </summary>
        public void ReleaseLock()
        {
            bool lockTaken = false;
            _spinlock.Enter(ref lockTaken);
            if (!lockTaken) return;
            _block = false;
            _spinlock.Exit();
        }

        private bool _block = false;
        /// <summary>
        /// Reads _block under the spin lock and reports false if the lock was not taken.
        /// </summary>
        public bool Lock
        {
            get
            {
                bool b = false;
                _spinlock.Enter(ref b);
                if (!b)
                    return false;
                b = _block;
                _spinlock.Exit();
                return b;
            }
        }

    }
}
