/*
 * Holds the export settings as change-notifying properties so a WPF window can bind to them. The
 * constructor fills in defaults. Each setter stores the value and raises PropertyChanged only when
 * the value differs. IsAscii and IsBinary share one field, so changing either one notifies both.
 */
using System;
using System.ComponentModel;

 
namespace ComtradeLib
{
    internal class ExportParams : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing when no handler is attached. Otherwise it passes this object and the given
        /// property name to every subscriber.
        /// </summary>
        void RaisePropertyChanged(string propertyName = "")
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public ExportParams()
        {
            SetDefaultValues();
        }

        /// <summary>
        /// Equivalent to calling the constructor, so the result also starts with the defaults.
        /// </summary>
        public static ExportParams CreateNewParams()
        {
            return new ExportParams();
        }

        void SetDefaultValues()
        {
            // The path is built by joining the user's roaming application-data folder with a
            // Comtrade subfolder and file name, giving something like
            // ...\AppData\Roaming\Comtrade\Comtr1.cfg.
            _fileName = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Comtrade\Comtr1.cfg";
            _isAscii = true;
            _sampleRate = 5000;
            _maxTime = 1.0;
            _startTime = 0.0;
            // StopTime starts equal to MaxTime, so the default window runs from 0.0 to 1.0.
            _stopTime = _maxTime;
        }

        string _fileName;
        public string FileName
        {
            get { return _fileName; }
            set
            {
                // Skipping equal values keeps bindings from being notified when nothing changed.
                if (value != _fileName)
                {
                    _fileName = value;
                    RaisePropertyChanged("FileName");
                }
            }
        }

        bool _isAscii;
        public bool IsAscii
        {
            get { return _isAscii; }
            set
            {
                if (value != _isAscii)
                {
                    _isAscii = value;
                    RaisePropertyChanged("IsAscii");
                    // IsBinary is derived from the same field, so its bindings need a notification
                    // too.
                    RaisePropertyChanged("IsBinary");
                }
            }
        }

        public bool IsBinary
        {
            get { return !_isAscii; }
            set
            {
                // Comparing against !_isAscii compares against the current IsBinary. For example,
                // with _isAscii true, setting IsBinary to true passes the check and stores
                // _isAscii as false.
                if (value != !_isAscii)
                {
                    _isAscii = !value;
                    RaisePropertyChanged("IsBinary");
                    RaisePropertyChanged("IsAscii");
                }
            }
        }

        double _sampleRate;
        public double SampleRate
        {
            get { return _sampleRate; }
            set
            {
                // This is an exact double comparison, so any nonzero difference counts as a
                // change.
                if (value != _sampleRate)
                {
                    _sampleRate = value;
                    RaisePropertyChanged("SampleRate");
                }
            }
        }

        double _maxTime;
        public double MaxTime
        {
            get { return _maxTime; }
            set
            {
                if (value != _maxTime)
                {
                    _maxTime = value;
                    RaisePropertyChanged("MaxTime");
                }
            }
        }

        double _startTime;
        public double StartTime
        {
            get { return _startTime; }
            set
            {
                if (value != _startTime)
                {
                    _startTime = value;
                    RaisePropertyChanged("StartTime");
                }
            }
        }

        double _stopTime;
        public double StopTime
        {
            get { return _stopTime; }
            set
            {
                if (value != _stopTime)
                {
                    _stopTime = value;
                    RaisePropertyChanged("StopTime");
                }
            }
        }
    }
}
