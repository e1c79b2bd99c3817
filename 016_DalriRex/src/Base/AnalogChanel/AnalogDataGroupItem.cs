/*
 * Holds one analog item's settings for data binding: a name, a source type, the data and channel
 * it is bound to, step sizes, and a measure value for each of six source types. MeasureValue is a
 * single view onto those six values, chosen by SourceType. Changing SourceType loads the stored
 * value for the new type into MeasureValue. Writing MeasureValue stores it back into the current
 * type's field, and writing a per-type field that matches the current type forwards it into
 * MeasureValue. The equality guards in each setter stop this two-way copying after one round.
 */
using System;
using System.Net.Sockets;
using System.Windows;

using RetBase.Tools;
using RetBase.NotifyPropertyChanged;
using QuaneDor.Info.Base;
using RetBase.Sequencer;
using QuaneDor.Info;

namespace DalriRex.Base.AnalogChanel
{
	public class AnalogDataGroupItem : PropertyChangedBase
	{
		#region =======================变量定义=========================
		private string _name;
		private SourceTypeEnum _sourceType;
		private IAnalogData _data;
		private IAnalogChanel _analogChanel;
		private double _measureValue = 1;
		/// <summary>
		/// Every per-type value starts at 1; the constructor then changes the phase one to Math.PI
		/// / 180.
		/// </summary>
		private double _current_MeasureValue = 1;
		private double _voltage_MeasureValue = 1;
		private double _power_MeasureValue = 1;
		private double _impendance_MeasureValue = 1;
		private double _phase_MeasureValue = 1;
		private double _freq_MeasureValue = 1;
		private string _measureString;
		private double _stepAmp;
		private double _stepAngle;
		private double _stepFreq;
		private object _measureItemsSource;
		private int _fixedPoint = 3;
		#endregion

		#region =========================属性============================
		public string Name
		{
			get { return _name; }
			set
			{
				if (_name != value)
				{
					_name = value;
					RaisePropertyChanged("Name");
				}
			}
		}

		public SourceTypeEnum SourceType
		{
			get { return _sourceType; }
			set
			{
				if (_sourceType != value)
				{
					_sourceType = value;
					RaisePropertyChanged("SourceType");
					// The switch has no default, so for a SourceType outside these six cases
					// MeasureValue keeps its previous value. The write-back into the field just
					// read is ignored as unchanged.
					switch (value)
					{
						case SourceTypeEnum.Current:
							MeasureValue = _current_MeasureValue;
							break;
						case SourceTypeEnum.Voltage:
							MeasureValue = _voltage_MeasureValue;
							break;
						case SourceTypeEnum.Phase:
							MeasureValue = _phase_MeasureValue;
							break;
						case SourceTypeEnum.Freq:
							MeasureValue = _freq_MeasureValue;
							break;
						case SourceTypeEnum.Power:
							MeasureValue = _power_MeasureValue;
							break;
						case SourceTypeEnum.Impedance:
							MeasureValue = _impendance_MeasureValue;
							break;
					}
				}
			}
		}

		/// <summary>
		/// Virtual so a derived class can replace it; the guard compares references, so assigning
		/// the same object again raises nothing.
		/// </summary>
		public virtual IAnalogData Data
		{
			get { return _data; }
			set
			{
				if (_data != value)
				{
					_data = value;
					RaisePropertyChanged("Data");
				}
			}
		}

		public virtual IAnalogChanel AnalogChanel
		{
			get { return _analogChanel; }
			set
			{
				if (_analogChanel != value)
				{
					_analogChanel = value;
					RaisePropertyChanged("AnalogChanel");
				}
			}
		}

		[NoMagic]
		public double MeasureValue
		{
			get
			{
				return _measureValue;
			}
			set
			{
				// Changes smaller than GlobalConstants.epsilon are dropped. The exact-equality
				// test catches equal infinities, where the subtraction gives NaN and the first
				// test fails.
				if (Math.Abs(_measureValue - value) < GlobalConstants.epsilon || _measureValue == value)
					return;
				// NaN resets the value to 1 without raising MeasureValue and without touching any
				// per-type field.
				if (double.IsNaN(value))
				{
					_measureValue = 1;
					return;
				}
				_measureValue = value;
				RaisePropertyChanged("MeasureValue");

				// Mirrors the value into the current type's field; that setter calls back into
				// MeasureValue, which returns at once because the value is now equal.
				switch (SourceType)
				{
					case SourceTypeEnum.Current:
						Current_MeasureValue = value;
						break;
					case SourceTypeEnum.Voltage:
						Voltage_MeasureValue = value;
						break;
					case SourceTypeEnum.Phase:
						Phase_MeasureValue = value;
						break;
					case SourceTypeEnum.Freq:
						Freq_MeasureValue = value;
						break;
					case SourceTypeEnum.Power:
						Power_MeasureValue = value;
						break;
					case SourceTypeEnum.Impedance:
						Impedance_MeasureValue = value;
						break;
				}
			}
		}

		public double Current_MeasureValue
		{
			get
			{
				return _current_MeasureValue;
			}
			set
			{
				// Example: with Current selected, setting 2.5 stores it, raises
				// Current_MeasureValue, and sets MeasureValue to 2.5, whose write-back of 2.5 is
				// stopped here by the != test. A NaN passes both checks and is kept here, while
				// MeasureValue turns it into 1.
				if (_current_MeasureValue != value)
				{
					if (Math.Abs(_current_MeasureValue - value) < GlobalConstants.epsilon)
						return;
					_current_MeasureValue = value;
					RaisePropertyChanged("Current_MeasureValue");
					if (SourceType == SourceTypeEnum.Current)
						MeasureValue = value;
				}
			}
		}

		public double Voltage_MeasureValue
		{
			get
			{
				return _voltage_MeasureValue;
			}
			set
			{
				if (_voltage_MeasureValue != value)
				{
					if (Math.Abs(_voltage_MeasureValue - value) < GlobalConstants.epsilon)
						return;
					_voltage_MeasureValue = value;
					RaisePropertyChanged("Voltage_MeasureValue");
					if (SourceType == SourceTypeEnum.Voltage)
						MeasureValue = value;
				}
			}
		}

		public double Power_MeasureValue
		{
			get
			{
				return _power_MeasureValue;
			}
			set
			{
				if (_power_MeasureValue != value)
				{
					if (Math.Abs(_power_MeasureValue - value) < GlobalConstants.epsilon)
						return;
					_power_MeasureValue = value;
					RaisePropertyChanged("Power_MeasureValue");
					if (SourceType == SourceTypeEnum.Power)
						MeasureValue = value;
				}
			}
		}

		public double Impedance_MeasureValue
		{
			get
			{
				return _impendance_MeasureValue;
			}
			set
			{
				if (_impendance_MeasureValue != value)
				{
					if (Math.Abs(_impendance_MeasureValue - value) < GlobalConstants.epsilon)
						return;
					_impendance_MeasureValue = value;
					RaisePropertyChanged("Impedance_MeasureValue");
					if (SourceType == SourceTypeEnum.Impedance)
						MeasureValue = value;
				}
			}
		}

		/// <summary>
		/// Starts at Math.PI / 180 from the constructor rather than 1, unlike the other five.
		/// </summary>
		public double Phase_MeasureValue
		{
			get
			{
				return _phase_MeasureValue;
			}
			set
			{
				if (_phase_MeasureValue != value)
				{
					if (Math.Abs(_phase_MeasureValue - value) < GlobalConstants.epsilon)
						return;
					_phase_MeasureValue = value;
					RaisePropertyChanged("Phase_MeasureValue");
					if (SourceType == SourceTypeEnum.Phase)
						MeasureValue = value;
				}
			}
		}

		public double Freq_MeasureValue
		{
			get
			{
				return _freq_MeasureValue;
			}
			set
			{
				if (_freq_MeasureValue != value)
				{
					if (Math.Abs(_freq_MeasureValue - value) < GlobalConstants.epsilon)
						return;
					_freq_MeasureValue = value;
					RaisePropertyChanged("Freq_MeasureValue");
					if (SourceType == SourceTypeEnum.Freq)
						MeasureValue = value;
				}
			}
		}

		public string MeasureString
		{
			get { return _measureString; }
			set
			{
				if (_measureString != value)
				{
					_measureString = value;
					RaisePropertyChanged("MeasureString");
				}
			}
		}

		public double StepAmp
		{
			get { return _stepAmp; }
			set
			{
				if (_stepAmp != value)
				{
					_stepAmp = value;
					RaisePropertyChanged("StepAmp");
				}
			}
		}

		public double StepAngle
		{
			get { return _stepAngle; }
			set
			{
				if (_stepAngle != value)
				{
					_stepAngle = value;
					RaisePropertyChanged("StepAngle");
				}
			}
		}

		public double StepFreq
		{
			get { return _stepFreq; }
			set
			{
				if (_stepFreq != value)
				{
					_stepFreq = value;
					RaisePropertyChanged("StepFreq");
				}
			}
		}

		public object MeasureItemsSource
		{
			get { return _measureItemsSource; }
			set
			{
				if (_measureItemsSource != value)
				{
					_measureItemsSource = value;
					RaisePropertyChanged("MeasureItemsSource");
				}
			}
		}

		/// <summary>
		/// Backed by _fixedPoint, default 3; the notification uses the property's own spelling,
		/// FixedPont, which bindings must match.
		/// </summary>
		public int FixedPont
		{
			get { return _fixedPoint; }
			set
			{
				if (_fixedPoint != value)
				{
					_fixedPoint = value;
					RaisePropertyChanged("FixedPont");
				}
			}
		}
		#endregion

		#region ========================构造=============================
		/// <summary>
		/// Step properties go through their setters and raise notifications, while the phase and
		/// measure fields are written directly and raise none. SourceType stays at its enum
		/// default, so no per-type value is loaded into MeasureValue here.
		/// </summary>
		public AnalogDataGroupItem()
		{
			StepAmp = 1;
			// Math.PI / 180 is one degree expressed in radians.
			StepAngle = Math.PI / 180;
			StepFreq = 1;
			_phase_MeasureValue = Math.PI / 180;
			_measureValue = 1;			
		}
		#endregion
	}
}
