/*
 * Wraps an analog-channel model for data binding. Amp, Angle, Freq, Name and Identifier are read
 * from and written to the model. IsEnabled and Index live only in the view model and are never
 * passed to the model. Every setter compares with the current value first and raises
 * PropertyChanged only when it differs. Phase and Type are written through the model cast to
 * VectorViewItem, and a fresh VectorViewItem backs the view model when none is supplied.
 */
using RetBase.NotifyPropertyChanged;
using RetBase.Sequencer;
using DalriRex.VectorView.Model;
using System;

namespace DalriRex.VectorView.ViewModel
{
    public class VectorViewItemVM: PropertyChangedBase, IAnalogChanel
    {
        /// <summary>
        /// A null or omitted model is replaced by a new VectorViewItem, so _model is never null
        /// after construction.
        /// </summary>
        public VectorViewItemVM( IAnalogChanel model = null)
        {
            if(model == null)
                _model = new VectorViewItem();
            else
                _model = model;
        }

        private IAnalogChanel _model;


       public bool IsEnabled
       {
           get { return _isEnabled; }
           set
           {
               if(_isEnabled!=value)
               {
                   _isEnabled = value;
                   RaisePropertyChanged("IsEnabled");
               }
           }
       }
       /// <summary>
       /// A new item starts disabled, and Index starts at 0.
       /// </summary>
       private bool _isEnabled = false;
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
       private int _index;

        public double Amp
        {
            get { return _model.Amp; }
            set
            {
                // The check reads through the getter, so it compares against the model's present
                // value rather than a cached copy.
                if (Amp != value)
                {
                    _model.Amp = value;
                    RaisePropertyChanged("Amp");
                }
            }
        }

        public double Angle
        {
            get { return _model.Angle; }
            set
            {
                if (Angle != value)
                {
                    _model.Angle = value;
                    RaisePropertyChanged("Angle");
                }
            }
        }

        public double Freq
        {
            get { return _model.Freq; }
            set
            {
                if (Freq != value)
                {
                    _model.Freq = value;
                    RaisePropertyChanged("Freq");
                }
            }
        }

        public int Phase
        {
            get { return _model.Phase; }
            set
            {
                // Reading goes through the interface, but writing goes through the VectorViewItem
                // cast.
                if (Phase != value)
                {
                    (_model as VectorViewItem).Phase = value;
                    RaisePropertyChanged("Phase");
                }
            }
        }

        public int Type
        {
            get { return _model.Type; }
            set
            {
                if (Type != value)
                {
                    (_model as VectorViewItem).Type = value;
                    RaisePropertyChanged("Type");
                }
            }
        }

        public string Name
        {
            get { return _model.Name; }
            set
            {
                if (Name != value)
                {
                    _model.Name = value;
                    RaisePropertyChanged("Name");
                }
            }
        }

        public string Identifier
        {
            get { return _model.Identifier; }
            set
            {
                if (Identifier != value)
                {
                    _model.Identifier = value;
                    RaisePropertyChanged("Identifier");
                }
            }
        }
    }
}
