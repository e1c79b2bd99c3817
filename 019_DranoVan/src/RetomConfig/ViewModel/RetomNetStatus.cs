/*
 * Holds the results of a ping-style network test and the device's network settings as bindable
 * properties, each setter raising a change notification only when the value differs. Round-trip
 * samples are folded into a running average through RoundtripTimeAvrg, and Packets marks the test
 * complete once it reaches PacketsCount. The remaining properties are stored values for saving.
 */
using System.Net;
using System.Net.NetworkInformation;

using RetBase.NotifyPropertyChanged;

using QuaneDor.Info;

namespace DranoVan.RetomConfig.ViewModel
{
	[Magic]
	public class RetomNetStatus : PropertyChangedBase
	{
		/// <summary>
		/// _roundtripTimeAvrg and _count together form the running mean; _count is the number of
		/// samples folded in so far and is never reset here.
		/// </summary>
		private long _roundtripTimeAvrg = 0;
		/// <summary>
		/// Highest sample seen by the RoundtripTimeAvrg setter; it only decides when that setter
		/// notifies, and RoundtripTimeMax reads _roundtripTimeMaximum instead.
		/// </summary>
		private long _roundtripTimeMax = 0;
		private int _packets = 0;
		/// <summary>
		/// Number of packets after which Packets marks the test complete; 10 unless PacketsCount
		/// changes it.
		/// </summary>
		private int _packets_count = 10;

		private int _count = 0;
		private IPStatus _status;
		private CommunicationNetStatus _castomNetStatus;
		private long _roundtripTimeMaximum;
		private int _successPackets;
		private bool _isTestComplited;

		private IPAddress _ip = null;
		private IPAddress _net = null;
		private IPAddress _gw = null;
		private string _host = null;
		private string _mac = null;
		private bool? _isAssociated = null;


		private Retom _retom;

		public IPStatus Status
		{
			get { return _status; }
			set
			{
				if (_status != value)
				{
					_status = value;
					RaisePropertyChanged("Status");
				}
			}
		}

		public CommunicationNetStatus CastomNetStatus
		{
			get { return _castomNetStatus; }
			set
			{
				if (_castomNetStatus != value)
				{
					_castomNetStatus = value;
					RaisePropertyChanged("CastomNetStatus");
				}
			}
		}

		public long RoundtripTimeAvrg
		{
			get { return _roundtripTimeAvrg; }
			set
			{
				if (_roundtripTimeAvrg != value)
				{
					// The value assigned is one new sample, not an average: with average 10 over 1
					// sample, assigning 21 gives (10*1+21)/2 = 15 in integer division and _count
					// becomes 2. A sample equal to the current average is skipped and not counted.
					_roundtripTimeAvrg = ((_roundtripTimeAvrg * _count) + value) / ++_count;

					if(value > _roundtripTimeMax)	// если было получено макс значение
					{
						_roundtripTimeMax = value;
						// Listeners hear of a new average only when the sample is also a new
						// maximum, so other updates stay silent.
						RaisePropertyChanged("RoundtripTimeAvrg"); // уведомляем интерфейс
					}
				}
			}
		}

		public long RoundtripTimeMax
		{
			get { return _roundtripTimeMaximum; }
			set
			{
				if (_roundtripTimeMaximum != value)
				{
					_roundtripTimeMaximum = value;
					RaisePropertyChanged("RoundtripTimeMax");
				}
			}
		}

		public int Packets
		{
			get { return _packets; }
			set
			{
				if (_packets != value)
				{
					_packets = value;

					// Reaching the target sets IsTestComplited before Packets notifies; any other
					// count changes the field without a notification.
					if(_packets == _packets_count) // По окончанию проверки
					{
						IsTestComplited = true;
						RaisePropertyChanged("Packets");
					}
				}
			}
		}
		public int PacketsCount
		{
			get { return _packets_count; }
			internal set
			{
				if (_packets_count != value)
				{
					_packets_count = value;
					RaisePropertyChanged("PacketsCount");
				}
			}
		}


		public int SuccessPackets
		{
			get { return _successPackets; }
			set
			{
				if (_successPackets != value)
				{
					_successPackets = value;
					RaisePropertyChanged("SuccessPackets");
				}
			}
		}

		// Данные для сохранения//

		public bool IsTestComplited
		{
			get { return _isTestComplited; }
			internal set
			{
				if (_isTestComplited != value)
				{
					_isTestComplited = value;
					RaisePropertyChanged("IsTestComplited");
				}
			}
		}

		public IPAddress NET_IPAddress
		{
			get { return _ip; }
			set
			{
				// IPAddress does not overload !=, so this compares references and a new instance
				// holding the same address still notifies.
				if (_ip != value)
				{
					_ip = value;
					RaisePropertyChanged("NET_IPAddress");
				}
			}
		}

		public IPAddress NET_Netmask
		{
			get { return _net; }
			set
			{
				if (_net != value)
				{
					_net = value;
					RaisePropertyChanged("NET_Netmask");
				}
			}
		}

		public IPAddress NET_IPGateway
		{
			get { return _gw; }
			set
			{
				if (_gw != value)
				{
					_gw = value;
					RaisePropertyChanged("NET_IPGateway");
				}
			}
		}

		public string NET_HostName
		{
			get { return _host; }
			set
			{
				if (_host != value)
				{
					_host = value;
					RaisePropertyChanged("NET_HostName");
				}
			}
		}

		public string NET_HWAddress
		{
			get { return _mac; }
			set
			{
				if (_mac != value)
				{
					_mac = value;
					RaisePropertyChanged("NET_HWAddress");
				}
			}
		}

		public bool? IsAssociated
		{
			get { return _isAssociated; }
			set
			{
				if (_isAssociated != value)
				{
					_isAssociated = value;
					RaisePropertyChanged("IsAssociated");
				}
			}
		}

		public Retom Retom
		{
			get { return _retom; }
			set
			{
				if (_retom != value)
				{
					_retom = value;
					RaisePropertyChanged("Retom");
				}
			}
		}
	}	// класс RetomNetStatus
}
