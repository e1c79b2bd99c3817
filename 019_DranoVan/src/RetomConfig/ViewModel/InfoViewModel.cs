/*
 * Wraps an info model for data binding. Assigning a different Model marks the view model changed
 * and raises notifications for Model and for every collection property below. Each of those
 * getters reads straight from whichever model is current, so bindings refresh when the model is
 * replaced.
 */
using System.Collections.ObjectModel;
using RetBase.NotifyPropertyChanged;
using QuaneDor.Info;
using QuaneDor.Info.Base;

namespace DranoVan.RetomConfig.ViewModel
{
	public class InfoViewModel : PropertyChangedBase
	{
		private QuaneDor.Info.Model.InfoModel _model;

		private bool _isChanged;

		public QuaneDor.Info.Model.InfoModel Model
		{
			get
			{
				return _model;
			}
			set
			{
				if (_model != value)
				{
					_model = value;
					// Only this line sets IsChanged, and always to true, because its setter is
					// private and no member here clears it.
					IsChanged = true;
					RaisePropertyChanged("Model");
					// These strings must match the property names exactly, because bindings look
					// them up by name, so a missed rename leaves that binding stale.
					RaisePropertyChanged("VirtualAnalogOutputChanels");
					RaisePropertyChanged("VirtualAnalogInputChanels");
					RaisePropertyChanged("VirtualDigitalInputs");
					RaisePropertyChanged("VirtualDigitalOutputs");
					RaisePropertyChanged("VirtualAuxDCChanels");
					RaisePropertyChanged("WorkingRetoms");
				}
			}
		}

		/// <summary>
		/// Информация была изменена (при добавлении и корректировке ретомов)
		/// </summary>
		public bool IsChanged
		{
			get
			{
				return _isChanged;
			}
			private set
			{
				if (_isChanged != value)
				{
					_isChanged = value;
					RaisePropertyChanged("IsChanged");
				}
			}
		}

		public ObservableCollectionEx<AnalogOutputInfo> VirtualAnalogOutputChanels
		{
			get
			{
				// Casting through object makes the conversion a runtime check, which throws
				// InvalidCastException unless the model's collection really has this type. A null
				// Model throws here too.
				return (ObservableCollectionEx<AnalogOutputInfo>)(object)Model.VirtualAnalogOutputChanels;
			}
		}

		public ObservableCollectionEx<AnalogInputInfo> VirtualAnalogInputChanels
		{
			get
			{
				return (ObservableCollectionEx<AnalogInputInfo>)(object)Model.VirtualAnalogInputChanels;
			}
		}

		public ObservableCollectionEx<DigitalInputInfo> VirtualDigitalInputs
		{
			get
			{
				return (ObservableCollectionEx<DigitalInputInfo>)(object)Model.VirtualDigitalInputs;
			}
		}

		public ObservableCollectionEx<DigitalOutputInfo> VirtualDigitalOutputs
		{
			get
			{
				return (ObservableCollectionEx<DigitalOutputInfo>)(object)Model.VirtualDigitalOutputs;
			}
		}

		public ObservableCollectionEx<AnalogOutputInfo> VirtualAuxDCChanels
		{
			get
			{
				return (ObservableCollectionEx<AnalogOutputInfo>)(object)Model.VirtualAuxDCChanels;
			}
		}

		public RetomCollection WorkingRetoms
		{
			get
			{
				return (RetomCollection)(object)Model.WorkingRetoms;
			}
		}

		public ObservableCollection<Retom> AssociatedRetoms
		{
			get
			{
				return null;
			}
		}
	}
}
