/*
 * Holds one sequencer analog channel's settings as observable properties: amplitude, angle,
 * frequency, phase, type, index, name, identifier and an enabled flag. Every setter stores the
 * value and raises a change notification only when it differs from the stored one, so listeners
 * hear about real changes and not repeated assignments. No property depends on another, so they
 * can be set in any order.
 */
using RetBase.NotifyPropertyChanged;
using RetBase.Sequencer;
using System;

namespace QuaneDor.Info.Base
{
    public class SequencerAnalogChanel : PropertyChangedBase, IAnalogChanel
    {
        /// <summary>
        /// Fields start at their defaults until a setter runs: 0 for numbers, false for the flag
        /// and null for the strings.
        /// </summary>
        private double _Amp;
        public double Amp
        {
            get
            {
                return this._Amp;
            }
            set
            {
                // The comparison on doubles is exact: 1.0 then 1.0000001 raises a notification,
                // and because NaN never equals itself, assigning NaN again raises it every time.
                if (this._Amp != value)
                {
                    this._Amp = value;
                    // The string passed must match the property name exactly, or listeners
                    // watching Amp will not see the change; the same holds for each setter below.
                    this.RaisePropertyChanged("Amp");
                }
            }
        }

        private bool _IsEnabled;
        public bool IsEnabled
        {
            get
            {
                return this._IsEnabled;
            }
            set
            {
                if (this._IsEnabled != value)
                {
                    this._IsEnabled = value;
                    this.RaisePropertyChanged("IsEnabled");
                }
            }
        }

        private int _Index;

        public int Index
        {
            get
            {
                return this._Index;
            }
            set
            {
                if (this._Index != value)
                {
                    this._Index = value;
                    this.RaisePropertyChanged("Index");
                }
            }
        }

        private double _Angle;
        public double Angle
        {
            get
            {
                return this._Angle;
            }
            set
            {
                if (this._Angle != value)
                {
                    this._Angle = value;
                    this.RaisePropertyChanged("Angle");
                }
            }
        }

        private double _Freq;
        public double Freq
        {
            get
            {
                return this._Freq;
            }
            set
            {
                if (this._Freq != value)
                {
                    this._Freq = value;
                    this.RaisePropertyChanged("Freq");
                }
            }

        }
        /// <summary>
        /// Phase is an int, unlike the double Angle, so fractional values cannot be stored here.
        /// </summary>
        private int _Phase;

        public int Phase
        {
            get
            {
                return this._Phase;
            }
            set
            {
                if (this._Phase != value)
                {
                    this._Phase = value;
                    this.RaisePropertyChanged("Phase");
                }
            }
        }

        private int _Type;
        public int Type
        {
            get
            {
                return this._Type;
            }
            set
            {
                if (this._Type != value)
                {
                    this._Type = value;
                    this.RaisePropertyChanged("Type");
                }
            }
        }

        private string _Name;
        public string Name
        {
            get
            {
                return this._Name;
            }
            set
            {
                // String != compares content, not reference, so assigning an equal string built
                // elsewhere raises nothing, while going from null to an empty string does raise.
                if (this._Name != value)
                {
                    this._Name = value;
                    this.RaisePropertyChanged("Name");
                }
            }
        }
        private string _Identifier;
        public string Identifier
        {
            get
            {
                return this._Identifier;
            }
            set
            {
                if (this._Identifier != value)
                {
                    this._Identifier = value;
                    this.RaisePropertyChanged("Identifier");
                }
            }
        }
    }
}
