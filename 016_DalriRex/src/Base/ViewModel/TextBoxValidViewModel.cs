/*
 * Bindable view model for a TextBoxValid's numeric settings: Value, MinValue, MaxValue, StepValue,
 * KValue and a TextBoxValid.SpinButton value. Each setter stores its value and raises a change
 * notification only when it differs. No setter checks one value against another, so Value may lie
 * outside MinValue and MaxValue. All start at their type defaults.
 */
using DranoVan.Windows.Base;
using DranoVan.Windows.Controls;

namespace DalriRex.Base.ViewModel
{
	public class TextBoxValidViewModel : ViewModelBase
	{
		private TextBoxValid.SpinButton _spinButton;
		public TextBoxValid.SpinButton SpinButton
		{
			get { return _spinButton; }
			set 
			{
				if (_spinButton != value)
				{
					_spinButton = value;
					RaisePropertyChanged("SpinButton");
				}
			}
		}

		private double _value;
		public double Value
		{
			get { return _value; }
			set 
			{
				// Uses exact double comparison, so any difference, however small, raises Value;
				// NaN never equals itself, so assigning it raises a notification every time.
				if (_value != value)
				{
					_value = value;
					RaisePropertyChanged("Value");
				}
			}
		}

		private double _minValue;
		public double MinValue
		{
			get { return _minValue; }
			set 
			{
				if (_minValue != value)
				{
					_minValue = value;
					RaisePropertyChanged("MinValue");
				}
			}
		}

		private double _maxValue;
		public double MaxValue
		{
			get { return _maxValue; }
			set 
			{
				if (_maxValue != value)
				{
					_maxValue = value;
					RaisePropertyChanged("MaxValue");
				}
			}
		}

		private double _stepValue;
		public double StepValue
		{
			get { return _stepValue; }
			set 
			{
				if (_stepValue != value)
				{
					_stepValue = value;
					RaisePropertyChanged("StepValue");
				}
			}
		}

		private double _kValue;
		public double KValue
		{
			get { return _kValue; }
			set 
			{
				if (_kValue != value)
				{
					_kValue = value;
					RaisePropertyChanged("KValue");
				}
			}
		}
	}
}
