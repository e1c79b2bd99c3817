/*
 * Four view-models fill a ZConstValuesVM base from four typed models using one shared pattern.
 * LoadFromModel builds a ZConstVM per ZList entry, routes its FaultTypeChanged and Changed events
 * to the base handlers, gathers every entry's channels into one flat list and finishes with the
 * base ResetChannelValues. IsActiveOnePhaseFault ends up true if any entry reports an active
 * one-phase fault. Reading GetMdl refills the model's ZList from the entry VMs in order, which
 * syncs the model with them.
 */
namespace Sequencer.ViewModel
{
	using System.Collections.Generic;
	using System.Linq;
	using Sequencer.Model;

	/// <summary>
	/// Sequencer.ZIConstValues view-модель
	/// </summary>
	public class ZIConstValuesVM : ZConstValuesVM
	{
		/// <summary>
		/// Typed reference to the same object that LoadFromModel also stores in the base _mdl.
		/// </summary>
		private ZIConstValues _mdl;

		public ZIConstValuesVM()
		{
		}

		#region Public properties

		public ZIConstValues Mdl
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
		/// Reading has a side effect: the model's ZList is cleared and refilled from each entry
		/// VM's GetMdl in _zList order. LoadFromModel must have run first.
		/// </summary>
		public ZIConstValues GetMdl 
		{
			get
			{
				_mdl.ZList.Clear();
				foreach (ZConstVM vm in _zList)
				{
					_mdl.ZList.Add(vm.GetMdl);
				}

				return _mdl;
			}
		}
		#endregion Public properties

		#region Public methods

		/// <summary>
		/// The flag is reset first so a reload starts from false; both model fields get the same
		/// object, and the lists are recreated, dropping entries from any earlier load.
		/// </summary>
		public void LoadFromModel(ZIConstValues mdl)
		{
			IsActiveOnePhaseFault = false;
			_mdl = mdl;
			base._mdl = mdl;
			_channels = new List<AnalogChannelVM>();
			_zList = new List<ZConstVM>();

			ZConstVM vm;
			// Cast throws InvalidCastException at the first entry that is not a ZIConst, stopping
			// the load partway through.
			foreach (ZIConst zmdl in mdl.ZList.Cast<ZIConst>())
			{
				vm = new ZConstVM();
				if(vm != null)
				{
					vm.LoadFromModel(zmdl);
					if (vm.IsActiveOnePhaseFault)
					{
						IsActiveOnePhaseFault = true;
					}
					vm.FaultTypeChanged += OnFaultTypeChanged;
					vm.Changed += OnChanged;
					_zList.Add(vm);
					// Channels are appended entry by entry, so the flat list follows ZList order.
					_channels.AddRange(vm.Channels);
				}
			}

			// Runs once after all entries exist, so the base sees the complete channel list.
			ResetChannelValues();                  
		}
		#endregion Public methods
	}

	/// <summary>
	/// Sequencer.ZPerIConstValues view-model
	/// </summary>
	public class ZPerIConstValuesVM : ZConstValuesVM
	{
		private ZPerIConstValues _mdl;

		public ZPerIConstValuesVM()
		{
		}

		#region Public properties

		public ZPerIConstValues Mdl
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

		public ZPerIConstValues GetMdl 
		{
			get
			{
				// Same refill on read as ZIConstValuesVM.GetMdl, here for the ZPerIConst entries.
				_mdl.ZList.Clear();
				foreach (ZConstVM vm in _zList)
				{
					_mdl.ZList.Add(vm.GetMdl);
				}

				return _mdl;
			}
		}
		#endregion Public properties

		#region Public methods

		public void LoadFromModel(ZPerIConstValues mdl)
		{
			// Same load sequence as ZIConstValuesVM, with ZPerIConstValues as the model.
			IsActiveOnePhaseFault = false;
			_mdl = mdl;
			base._mdl = mdl;
			_channels = new List<AnalogChannelVM>();
			_zList = new List<ZConstVM>();

			ZConstVM vm;
			// Cast throws at the first entry that is not a ZPerIConst.
			foreach (ZPerIConst zmdl in mdl.ZList.Cast<ZPerIConst>())
			{
				vm = new ZConstVM();
				if(vm != null)
				{
					vm.LoadFromModel(zmdl);
					if (vm.IsActiveOnePhaseFault)
					{
						IsActiveOnePhaseFault = true;
					}
					vm.FaultTypeChanged += OnFaultTypeChanged;
					vm.Changed += OnChanged;
					_zList.Add(vm);
					_channels.AddRange(vm.Channels);
				}
			}

			ResetChannelValues();                  
		}
		#endregion Public methods
	}

	/// <summary>
	/// Sequencer.ZPerUConstValues view-model
	/// </summary>
	public class ZPerUConstValuesVM : ZConstValuesVM
	{
		private ZPerUConstValues _mdl;

		public ZPerUConstValuesVM()
		{
		}

		#region Public properties

		public ZPerUConstValues Mdl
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

		public ZPerUConstValues GetMdl 
		{
			get
			{
				// Same refill on read as the other variants; reading GetMdl rewrites the model's
				// ZList.
				_mdl.ZList.Clear();
				foreach (ZConstVM vm in _zList)
				{
					_mdl.ZList.Add(vm.GetMdl);
				}

				return _mdl;
			}
		}
		#endregion Public properties

		#region Public methods

		public void LoadFromModel(ZPerUConstValues mdl)
		{
			IsActiveOnePhaseFault = false;
			_mdl = mdl;
			base._mdl = mdl;
			_channels = new List<AnalogChannelVM>();
			_zList = new List<ZConstVM>();

			ZConstVM vm;
			// Cast throws at the first entry that is not a ZPerUConst.
			foreach (ZPerUConst zmdl in mdl.ZList.Cast<ZPerUConst>())
			{
				vm = new ZConstVM();
				if(vm != null)
				{
					vm.LoadFromModel(zmdl);
					if (vm.IsActiveOnePhaseFault)
					{
						IsActiveOnePhaseFault = true;
					}
					vm.FaultTypeChanged += OnFaultTypeChanged;
					vm.Changed += OnChanged;
					_zList.Add(vm);
					_channels.AddRange(vm.Channels);
				}
			}

			ResetChannelValues();                  
		}
		#endregion Public methods
	}

	/// <summary>
	/// Sequencer.ZUConstValues view-model
	/// </summary>
	public class ZUConstValuesVM : ZConstValuesVM
	{
		private ZUConstValues _mdl;

		public ZUConstValuesVM()
		{
		}

		#region Public properties

		public ZUConstValues Mdl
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

		public ZUConstValues GetMdl 
		{
			get
			{
				// Same refill on read; the model's ZList is rebuilt from the entry VMs each time
				// it is read.
				_mdl.ZList.Clear();
				foreach (ZConstVM vm in _zList)
				{
					_mdl.ZList.Add(vm.GetMdl);
				}
				return _mdl;
			}
		}
		#endregion Public properties

		#region Public methods

		public void LoadFromModel(ZUConstValues mdl)
		{
			IsActiveOnePhaseFault = false;
			_mdl = mdl;
			base._mdl = mdl;
			_channels = new List<AnalogChannelVM>();
			_zList = new List<ZConstVM>();

			ZConstVM vm;
			// Cast throws at the first entry that is not a ZUConst.
			foreach (ZUConst zmdl in mdl.ZList.Cast<ZUConst>())
			{
				vm = new ZConstVM();
				if(vm != null)
				{
					vm.LoadFromModel(zmdl);
					if (vm.IsActiveOnePhaseFault)
					{
						IsActiveOnePhaseFault = true;
					}
					vm.FaultTypeChanged += OnFaultTypeChanged;
					vm.Changed += OnChanged;
					_zList.Add(vm);
					_channels.AddRange(vm.Channels);
				}
			}

		    // Runs after the flat channel list is complete, as in the other three variants.
		    ResetChannelValues();                  
		}
		#endregion Public methods
	}
}
