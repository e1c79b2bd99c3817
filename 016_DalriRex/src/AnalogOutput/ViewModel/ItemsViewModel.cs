/*
 * Holds one group of analog output channels with its source mode and fault type, and keeps these
 * settings consistent across all live groups. Each instance registers itself in a static
 * dictionary, and two groups count as related when their ItemsSource collections share at least
 * one element. Changing ShortCircuit pushes the new fault onto conflicting related groups through
 * a worker pool and refreshes their fault lists. ShortCircuitList narrows the offered faults for
 * calibration and phase-correction groups. AnalogChanels is rebuilt through a converter when the
 * source, the source type or a channel's Phase changes, and ResetValues returns every registered
 * group's outputs to zero amplitude at nominal frequency.
 */
namespace DalriRex.AnalogOutput.ViewModel
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;

	using System.Windows;
	using System.Collections.Specialized;
	using RetBase.Sequencer;
	using DranoVan.Windows.Base;
	using DalriRex.AnalogOutput.Base;
	using DalriRex.AnalogOutput.Converters;
	using QuaneDor.Info.Base;
	using RetBase.Threading;
	using RetBase.Tools;
	using System.ComponentModel;
	using System.Windows.Threading;
	using System.Windows.Controls;
	using System.Numerics;
	using System.Threading;

	public class ItemsViewModel : ViewModelBase
	{
		/// <summary>
		/// Registry of every constructed instance and its current fault type. The ShortCircuit
		/// setter keeps each value in step, and the overlap queries, ShortCircuitList and
		/// ResetValues read it.
		/// </summary>
		private static readonly Dictionary<ItemsViewModel, ShortCircuitEnum> _shortCircuitDictionary = new Dictionary<ItemsViewModel, ShortCircuitEnum>();
		/// <summary>
		/// Every ShortCircuitEnum value. This is the full candidate set handed to the selector
		/// converter, which filters it against the group's channels.
		/// </summary>
		private static readonly IEnumerable<ShortCircuitEnum> _shortCircuitList = Enum.GetValues(typeof(ShortCircuitEnum)).Cast<ShortCircuitEnum>();

		internal static Dictionary<ItemsViewModel, ShortCircuitEnum> ShortCircuitDictionary
		{
			get { return _shortCircuitDictionary; }
		}

		private ShortCircuitEnum _shortCircuit;

		public ShortCircuitEnum ShortCircuit
		{
			get { return _shortCircuit; }
			set
			{

				if (_shortCircuit != value)
				{
					_shortCircuit = value;
					// The dictionary entry is updated before propagation so that the overlap
					// queries below already see this group's new fault.
					_shortCircuitDictionary[this] = this._shortCircuit;

					// Propagation runs only when this group has a source and the call comes from
					// the main thread. Otherwise only the local state, the linked items and the
					// notifications change.
					if (ItemsSource != null && GlobalConstants.IsMainThread())
					{
						AutoResetEvent complite = new AutoResetEvent(false);
						CalculateSingleThreadPool.Instance.QueueUserTask(new UserTask(() =>
						{
							// Related groups are the other registered instances whose ItemsSource
							// shares an element with this one. The query is lazy, so it re-reads
							// the dictionary each time it is enumerated.
							var items = from x in _shortCircuitDictionary
										where x.Key != this
											&& x.Key.ItemsSource != null
											&& x.Key.ItemsSource.Intersect(ItemsSource).Count() > 0
										select x;

							// Choosing Singl never forces a fault onto other groups. It only
							// refreshes their lists further down.
							if (value != ShortCircuitEnum.Singl)
							{

								// A conflict is a related group holding a different phase fault.
								// For example, if this group is set to AB, a related group on CA
								// conflicts, but one on Singl, Symmetrical or AB does not.
								var shortCircuits = from x in items
													where
														x.Value != ShortCircuitEnum.Singl
														&& x.Value != ShortCircuitEnum.Symmetrical
														&& x.Value != value
														&& x.Key != this
													select x;

								if (shortCircuits.Count() > 0)
								{
									// A calibration group leaves phase-correction groups alone.
									// Conflicting groups of another type take the new fault, and
									// conflicting groups of the same calibration type fall back to
									// Singl.
									if (SourceType == SourceTypeEnum.ImpendanceAutoCalibrovka)
									{
										var power_shortCircuit = from x in shortCircuits
																 where
																	 x.Key.SourceType != SourceTypeEnum.PowerPhaseCorrection
																 select x;

										if (power_shortCircuit.Count() > 0)
										{
											// ToArray takes a snapshot of the matches before the
											// nested setters write back into the dictionary that
											// the query reads. Each nested setter also runs the
											// full setter logic for that group.
											foreach (var item in power_shortCircuit.ToArray())
											{
												if (item.Key.SourceType != SourceType)
													item.Key.ShortCircuit = value;
												else
													item.Key.ShortCircuit = ShortCircuitEnum.Singl;
											}
										}
									}

									// This mirrors the calibration rule above, with the roles of
									// the two types swapped.
									if (SourceType == SourceTypeEnum.PowerPhaseCorrection)
									{
										var power_shortCircuit = from x in shortCircuits
																 where
																	 x.Key.SourceType != SourceTypeEnum.ImpendanceAutoCalibrovka
																 select x;
										if (power_shortCircuit.Count() > 0)
										{
											foreach (var item in power_shortCircuit.ToArray())
											{
												if (item.Key.SourceType != SourceType)
													item.Key.ShortCircuit = value;
												else
													item.Key.ShortCircuit = ShortCircuitEnum.Singl;
											}
										}
									}

									// Impedance and Power groups force their fault
									// type onto every conflicting overlapping group, whatever that
									// group's source type.
									if (SourceType == SourceTypeEnum.Impedance || SourceType == SourceTypeEnum.Power)
									{
										foreach (var item in shortCircuits.ToArray())
										{
											item.Key.ShortCircuit = value;
										}
									}

								}

							}

							// Related groups re-query ShortCircuitList because the allowed faults
							// depend on this group's new value.
							if (items.Count() > 0)
							{
								foreach (var item in items)
								{
									item.Key.RaisePropertyChanged("ShortCircuitList");
								}
							}

						}), (ts) => complite.Set());
						// This blocks the calling thread for up to one second. The result of the
						// wait is ignored, so after a timeout the setter continues while the task
						// may still be running.
						complite.WaitOne(1000);
					}

					// Linked impedance and power items always carry the same fault as the group.
					if (_impendanceItem != null)
						_impendanceItem.ShortCircuit = this._shortCircuit;
					if (_powerItem != null)
						_powerItem.ShortCircuit = this._shortCircuit;

					RaisePropertyChanged("ShortCircuit");
					RaisePropertyChanged("ShortCircuitList");
				}
			}
		}

		private IEnumerable<object> _itemsSource;
		private IEnumerable<IAnalogChanel> _analogChanels;
		private AnalogItemsConverter _converterChanels = new AnalogItemsConverter();
		private AnalogItemsTypeSelectorConverter _converterItems = new AnalogItemsTypeSelectorConverter();
		private AnalogItemsToImpendanceConverter _converter_Impendance = new AnalogItemsToImpendanceConverter();
		private ShortCircuitSelectorItemsConverter _converterShortCircuitSelector = new ShortCircuitSelectorItemsConverter();


		public IEnumerable<object> ItemsSource
		{
			get { return _itemsSource; }
			set
			{
				if (_itemsSource != value)
				{
					// The handler moves from the old collection to the new one, so a replaced
					// source no longer triggers resets.
					if (_itemsSource is INotifyCollectionChanged)
						((INotifyCollectionChanged)_itemsSource).CollectionChanged -= new NotifyCollectionChangedEventHandler(ItemsViewModel_CollectionChanged);

					_itemsSource = value;
					RaisePropertyChanged("ItemsSource");

					if (_itemsSource is INotifyCollectionChanged)
						((INotifyCollectionChanged)_itemsSource).CollectionChanged += new NotifyCollectionChangedEventHandler(ItemsViewModel_CollectionChanged);

					// The channels are rebuilt only if they were already built. Otherwise the lazy
					// getter builds them from the new source on first read.
					if (_analogChanels != null)
						AnalogChanels = _converterChanels.Convert(new object[] { ItemsSource, SourceType }, typeof(IList<AnalogItem>), null);

					if (_analogItems != null)
						_analogItems = _converterItems.Convert(new object[] { AnalogChanels, SourceType, ShortCircuit }, typeof(IList<AnalogItem>), null);

					RaisePropertyChanged("ShortCircuitList");
					RaisePropertyChanged("AnalogChanels");
					RaisePropertyChanged("AnalogItems");
					RaisePropertyChanged("Impendance");

				}
			}
		}




		/// <summary>
		/// A change to the source's contents rebuilds the channels and selects the first allowed
		/// fault. It then resets the outputs of all registered groups, not only this one.
		/// </summary>
		void ItemsViewModel_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			AnalogChanels = _converterChanels.Convert(new object[] { ItemsSource, SourceType }, typeof(IList<AnalogItem>), null);
			// First throws InvalidOperationException if the converter yields an empty list.
			ShortCircuit = ShortCircuitList.First();
			ResetValues();

		}

		public IEnumerable<IAnalogChanel> AnalogChanels
		{
			get
			{

				// The channels are built lazily from the source and the source type. Each channel
				// that raises PropertyChanged is subscribed so that a Phase change can regroup the
				// list.
				if (_analogChanels == null)
				{
					_analogChanels = _converterChanels.Convert(new object[] { ItemsSource, SourceType }, typeof(IList<AnalogItem>), null);
					if (_analogChanels != null)
						foreach (var item in _analogChanels)
						{
							if (item is INotifyPropertyChanged)
								((INotifyPropertyChanged)item).PropertyChanged += new PropertyChangedEventHandler(ItemsViewModel_PropertyChanged);

						}
				}

				return _analogChanels;
			}
			// The setter detaches the handlers from the old channels and their collection before
			// it attaches them to the new ones. This keeps a discarded list from calling back into
			// this instance.
			private set
			{
				if (_analogChanels != value)
				{
					if (_analogChanels != null)
					{
						foreach (var item in _analogChanels)
						{
							if (item is INotifyPropertyChanged)
								((INotifyPropertyChanged)item).PropertyChanged -= new PropertyChangedEventHandler(ItemsViewModel_PropertyChanged);

						}
						if (_analogChanels is INotifyCollectionChanged)
							((INotifyCollectionChanged)_analogChanels).CollectionChanged -= new NotifyCollectionChangedEventHandler(ItemsViewModel_CollectionChanged1);
					}
					_analogChanels = value;

					if (_analogChanels != null)
					{
						foreach (var item in _analogChanels)
						{
							if (item is INotifyPropertyChanged)
								((INotifyPropertyChanged)item).PropertyChanged += new PropertyChangedEventHandler(ItemsViewModel_PropertyChanged);
						}
						if (_analogChanels is INotifyCollectionChanged)
							((INotifyCollectionChanged)_analogChanels).CollectionChanged += new NotifyCollectionChangedEventHandler(ItemsViewModel_CollectionChanged1);
					}

					RaisePropertyChanged("AnalogChanels");

				}
			}
		}

		void ItemsViewModel_CollectionChanged1(object sender, NotifyCollectionChangedEventArgs e)
		{
		}

		/// <summary>
		/// A channel's Phase change can alter how the converter distributes channels, so the whole
		/// list is rebuilt through the private setter.
		/// </summary>
		void ItemsViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{

			if (e.PropertyName.Equals("Phase"))
			{
				AnalogChanels = _converterChanels.Convert(new object[] { ItemsSource, SourceType }, typeof(IList<AnalogItem>), null);
			}
		}

		private IEnumerable<AnalogItem> _analogItems;
		public IEnumerable<AnalogItem> AnalogItems
		{
			get
			{
				return _analogItems;
			}
		}
		private SourceTypeEnum _sourceType;
		public SourceTypeEnum SourceType
		{
			get { return _sourceType; }
			set
			{
				if (_sourceType != value)
				{
					_sourceType = value;
					RaisePropertyChanged("SourceType");

					// The channels are rebuilt before the Impedance and Power branches below,
					// which hand the new list to their items.
					AnalogChanels = _converterChanels.Convert(new object[] { ItemsSource, SourceType }, typeof(IList<AnalogItem>), null);

					RaisePropertyChanged("ShortCircuitList");
					RaisePropertyChanged("AnalogChanels");
					RaisePropertyChanged("AnalogItems");
					RaisePropertyChanged("Impendance");

					// When a linked item already exists it keeps its identity and is only rebound
					// to the new channel list, so bindings to Impendance stay valid.
					if (value == SourceTypeEnum.Impedance)
					{
						// The Impedance and Power modes require a phase fault, so
						// Singl and Symmetrical are replaced by AN.
						if (ShortCircuit == ShortCircuitEnum.Singl || ShortCircuit == ShortCircuitEnum.Symmetrical)
						{
							ShortCircuit = ShortCircuitEnum.AN;
						}

						// An item that already exists is bound to the new channel list.
						if (_impendanceItem == null)
							_impendanceItem = new ImpendanceItem(AnalogChanels);
						else
							_impendanceItem.SetChanels(AnalogChanels);

						// The item receives the fault only after the correction above, so the item
						// never holds Singl or Symmetrical in this mode.
						_impendanceItem.ShortCircuit = ShortCircuit;
					}

					// This follows the same sequence as the Impedance branch, applied to the power
					// item.
					if (value == SourceTypeEnum.Power)
					{
						if (ShortCircuit == ShortCircuitEnum.Singl || ShortCircuit == ShortCircuitEnum.Symmetrical)
						{
							ShortCircuit = ShortCircuitEnum.AN;
						}

						if (_powerItem == null)
							_powerItem = new PowerItem(AnalogChanels);
						else
							_powerItem.SetChanels(AnalogChanels);
						_powerItem.ShortCircuit = ShortCircuit;
					}

				}
			}
		}

		private ImpendanceItem _impendanceItem;
		public ImpendanceItem Impendance
		{
			get
			{
				// The impedance item is created on first read from the current channels, even when
				// the source type is not Impedance.
				if (_impendanceItem == null)
					_impendanceItem = new ImpendanceItem(AnalogChanels);
				return _impendanceItem;
			}
		}

		private PowerItem _powerItem;
		public PowerItem Power
		{
			get
			{
				// The power item is created lazily in the same way, so any read of Power returns
				// an object.
				if (_powerItem == null)
					_powerItem = new PowerItem(AnalogChanels);

				return _powerItem;
			}
		}

		public IEnumerable<ShortCircuitEnum> ShortCircuitList
		{
			get
			{
				// This query finds related groups that are not calibration or phase-correction
				// groups and hold a fault other than Singl.
				var hasSelectedShortcuits = from x in ShortCircuitDictionary
											where x.Value != ShortCircuitEnum.Singl
												&& x.Key != this
												&& x.Key.ItemsSource != null
												&& ItemsSource != null
												&& x.Key.ItemsSource.Intersect(ItemsSource).Count() > 0
												&& x.Key.SourceType != SourceTypeEnum.ImpendanceAutoCalibrovka
												&& x.Key.SourceType != SourceTypeEnum.PowerPhaseCorrection
											select x;

				// A calibration or phase-correction group that overlaps such a group is offered
				// only Singl, taken from the converter's output. In every other case it gets the
				// converter's full filtered list.
				if (SourceType == SourceTypeEnum.ImpendanceAutoCalibrovka || SourceType == SourceTypeEnum.PowerPhaseCorrection)
				{
					if (hasSelectedShortcuits.Count() > 0)
					{
						var all = _converterShortCircuitSelector.Convert(
							new object[] { _shortCircuitList, AnalogChanels }, typeof(IEnumerable<ShortCircuitEnum>), null) as IEnumerable<ShortCircuitEnum>;

						return all.Where(x => x == ShortCircuitEnum.Singl);
					}
				}

				return _converterShortCircuitSelector.Convert(
					new object[] { _shortCircuitList, AnalogChanels }, typeof(IEnumerable<ShortCircuitEnum>), null);
			}
		}

		public ItemsViewModel()
		{
			// Every instance is registered with the default fault value at construction, so other
			// groups see it before any fault is chosen.
			_shortCircuitDictionary.Add(this, ShortCircuit);
		}

		private void ResetList()
		{

		}

		public String ToString()
		{
			// The format is, for example, "ItemsViewModel SourceType='Power' ShortCircuit='AN'
			// ItemsCount='3'", or ItemsCount='null' when there is no source.
			return String.Format("{0} SourceType='{1}' ShortCircuit='{2}' ItemsCount='{3}'",
				GetType().Name, SourceType, ShortCircuit, ItemsSource != null ? ItemsSource.Count().ToString() : "null"
			);
		}

		public override object Parent
		{
			get
			{
				return base.Parent;
			}
		}

		private bool _is_saved;
		private ShortCircuitEnum _saved_short_circuit = default(ShortCircuitEnum);
		private SourceTypeEnum _saved_source_type = default(SourceTypeEnum);
		/// <summary>
		/// On unload the handler saves the mode and fault, then parks the group on Singl and None.
		/// Setting Singl first means no fault is pushed onto related groups while the mode is
		/// cleared.
		/// </summary>
		private void ItemsViewModel_Unloaded(object sender, RoutedEventArgs e)
		{
			_is_saved = true;
			_saved_short_circuit = this.ShortCircuit;
			_saved_source_type = this.SourceType;

			ShortCircuit = ShortCircuitEnum.Singl;
			SourceType = SourceTypeEnum.None;
		}

		/// <summary>
		/// The fault is restored before the source type. _is_saved is never cleared, so every later
		/// load reapplies the last saved pair.
		/// </summary>
		private void ItemsViewModel_Loaded(object sender, RoutedEventArgs e)
		{
			if (_is_saved)
			{
				ShortCircuit = _saved_short_circuit;
				SourceType = _saved_source_type;
			}
		}

		/// <summary>
		/// This resets outputs for all registered groups, not for a single instance. It returns
		/// early when none exist.
		/// </summary>
		public static void ResetValues()
		{
			if (ShortCircuitDictionary == null || ShortCircuitDictionary.Count == 0)
				return;

			var powers = ShortCircuitDictionary.Keys.Where(x => x.SourceType == SourceTypeEnum.Power);

			var impendances = ShortCircuitDictionary.Keys.Where(x => x.SourceType == SourceTypeEnum.Impedance);

			// A calibration or phase-correction group is reset channel by channel only if it
			// shares no element with any Power or Impedance group. The powers and impendances
			// queries are lazy and are re-evaluated for each candidate.
			var tests = ShortCircuitDictionary.Keys.Where(
				x =>
				{
					if (x.SourceType == SourceTypeEnum.ImpendanceAutoCalibrovka
					 || x.SourceType == SourceTypeEnum.PowerPhaseCorrection)
					{

						// A group with no ItemsSource counts as sharing no channel.
						return
							(
							!powers.Any(p => p.ItemsSource != null && x.ItemsSource != null && p.ItemsSource.Intersect(x.ItemsSource).Count() > 0)
							&&
							!impendances.Any(i => i.ItemsSource != null && x.ItemsSource != null && i.ItemsSource.Intersect(x.ItemsSource).Count() > 0)
							);
					}

					return false;
				}
				);

			foreach (var item in powers)
			{
				// Reading Power creates the item if it does not exist, so this check always
				// passes.
				if (item.Power != null)
				{
					if (item.Power.Current != null)
					{
						item.Power.Current.Magnitude.Value = 0.0f;
						item.Power.Current.Phase.Value = 0.0f;
						item.Power.Current.Freq.Value = GlobalConstants.Freq;
					}

					if (item.Power.Voltage != null)
					{
						item.Power.Voltage.Phase.Value = 0.0f;
						// The voltage phase is zeroed directly and then passed through
						// ResetVoltagePhase. The frequency is restored afterwards.
						item.Power.ResetVoltagePhase();
						item.Power.Voltage.Freq.Value = GlobalConstants.Freq;
					}

					if (item.Power.Magnitude != null)
						item.Power.Magnitude.Value = 0.0f;

					if (item.Power.Phase != null)
						item.Power.Phase.Value = 0.0f;
				}
			}

			foreach (var item in impendances)
			{
				// Impedance groups are reset field by field in the same way as the power groups
				// above.
				if (item.Impendance != null)
				{
					if (item.Impendance.Current != null)
					{
						item.Impendance.Current.Magnitude.Value = 0.0f;
						item.Impendance.Current.Phase.Value = 0.0f;
						item.Impendance.Current.Freq.Value = GlobalConstants.Freq;
					}

					if (item.Impendance.Voltage != null)
					{
						item.Impendance.Voltage.Phase.Value = 0.0f;
						item.Impendance.ResetVoltagePhase();
						item.Impendance.Voltage.Freq.Value = GlobalConstants.Freq;
					}

					if (item.Impendance.Magnitude != null)
						item.Impendance.Magnitude.Value = 0.0f;

					if (item.Impendance.Phase != null)
						item.Impendance.Phase.Value = 0.0f;
				}
			}

			foreach (var item in tests)
			{
				if (item.AnalogChanels != null)
				{
					// The reset angles depend on the group's fault type. A channel that implements
					// IAnalogChanelResetValue resets itself instead, and otherwise amplitude drops
					// to zero and frequency returns to GlobalConstants.Freq.
					switch (item.ShortCircuit)
					{
						case ShortCircuitEnum.Singl:
						case ShortCircuitEnum.Symmetrical:
							foreach (var Chanel in item.AnalogChanels)
							{
								if (Chanel is IAnalogChanelResetValue)
									((IAnalogChanelResetValue)Chanel).ResetValue();
								else
								{
									Chanel.Amp = 0.0d;
									Chanel.Angle = 0.0d;
									Chanel.Freq = GlobalConstants.Freq;
								}
							}
							break;

						// These faults restore a balanced set by Phase index: 0 and 3 get 0, 1
						// gets -2π/3 (about -2.094 rad), and 2 gets +2π/3. A channel with any
						// other Phase index keeps its angle.
						case DalriRex.AnalogOutput.Base.ShortCircuitEnum.AN:
						case DalriRex.AnalogOutput.Base.ShortCircuitEnum.BN:
						case DalriRex.AnalogOutput.Base.ShortCircuitEnum.CN:
						case DalriRex.AnalogOutput.Base.ShortCircuitEnum.ABC:
							foreach (var Chanel in item.AnalogChanels)
							{
								if (Chanel is IAnalogChanelResetValue)
									((IAnalogChanelResetValue)Chanel).ResetValue();
								else
								{
									Chanel.Amp = 0.0d;
									switch (Chanel.Phase)
									{
										case 0:
										case 3:
											Chanel.Angle = 0.0d;
											break;
										case 1:
											Chanel.Angle = -Math.PI * 2 / 3;
											break;
										case 2:
											Chanel.Angle = +Math.PI * 2 / 3;
											break;
									}
									Chanel.Freq = GlobalConstants.Freq;
								}
							}
							break;

						// For AB, indices 0 and 1 get -π/2, index 2 gets +π/2, and index 3 gets 0.
						case DalriRex.AnalogOutput.Base.ShortCircuitEnum.AB:
							foreach (var Chanel in item.AnalogChanels)
							{
								if (Chanel is IAnalogChanelResetValue)
									((IAnalogChanelResetValue)Chanel).ResetValue();
								else
								{
									Chanel.Amp = 0.0d;
									switch (Chanel.Phase)
									{
										case 0:
										case 1:
											Chanel.Angle = -Math.PI / 2;
											break;
										case 2:
											Chanel.Angle = +Math.PI / 2;
											break;
										case 3:
											Chanel.Angle = 0;
											break;
									}
									Chanel.Freq = GlobalConstants.Freq;
								}
							}
							break;

						// For BC, index 0 gets +π/2, indices 1 and 2 get -π/2, and index 3 gets 0.
						case DalriRex.AnalogOutput.Base.ShortCircuitEnum.BC:
							foreach (var Chanel in item.AnalogChanels)
							{
								if (Chanel is IAnalogChanelResetValue)
									((IAnalogChanelResetValue)Chanel).ResetValue();
								else
								{
									Chanel.Amp = 0.0d;
									switch (Chanel.Phase)
									{
										case 0:
											Chanel.Angle = +Math.PI / 2;
											break;
										case 1:
										case 2:
											Chanel.Angle = -Math.PI / 2;
											break;
										case 3:
											Chanel.Angle = 0;
											break;
									}
									Chanel.Freq = GlobalConstants.Freq;
								}
							}
							break;

						// For CA, indices 0 and 2 get -π/2, index 1 gets +π/2, and index 3 gets 0.
						case DalriRex.AnalogOutput.Base.ShortCircuitEnum.CA:
							foreach (var Chanel in item.AnalogChanels)
							{
								if (Chanel is IAnalogChanelResetValue)
									((IAnalogChanelResetValue)Chanel).ResetValue();
								else
								{
									Chanel.Amp = 0.0d;
									switch (Chanel.Phase)
									{
										case 0:
										case 2:
											Chanel.Angle = -Math.PI / 2;
											break;
										case 1:
											Chanel.Angle = +Math.PI / 2;
											break;
										case 3:
											Chanel.Angle = 0;
											break;
									}
									Chanel.Freq = GlobalConstants.Freq;
								}
							}
							break;

						// Any fault not listed above gets the same zero-angle reset as Singl and
						// Symmetrical.
						default:
							foreach (var Chanel in item.AnalogChanels)
							{
								if (Chanel is IAnalogChanelResetValue)
									((IAnalogChanelResetValue)Chanel).ResetValue();
								else
								{
									Chanel.Amp = 0.0d;
									Chanel.Angle = 0.0d;
									Chanel.Freq = GlobalConstants.Freq;
								}
							}
							break;
					}
				}
			}
		}
	}
}
