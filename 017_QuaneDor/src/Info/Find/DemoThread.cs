/*
 * Simulates discovery replies from a fixed static table of devices. A DemoThread instance adds
 * itself to a shared listener list when StartListening runs, then loops on a thread-pool thread.
 * SendFindPackets gives every registered listener a callback and signals it. The loop answers by
 * invoking that callback once for each network entry, passing a reply text built by
 * RetomDemoSyncStruct.ToString. StopListening ends the loop and unregisters the instance, while
 * SetAssocciate rewrites the associated MAC of matching entries using GetMAC. Calls to the methods
 * marked Conditional("DEBUG") are dropped from builds that do not define DEBUG.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;

namespace QuaneDor.Info.Find
{
	internal class DemoThread
	{
		/// <summary>
		/// One simulated device; entries of the shared table are of this type and SetAssocciate
		/// changes them in place.
		/// </summary>
		internal class RetomDemoSyncStruct
		{
			public RetomFind.FindInterfacesEnum Interface
			{
				get;
				set;
			}

			public string AssociateMAC
			{
				get;
				set;
			}

			public int SerialNumber
			{
				get;
				set;
			}

			public int RetomType
			{
				get;
				set;
			}

			public IPAddress IPaddress
			{
				get;
				set;
			}

			public IPAddress Netmask
			{
				get;
				set;
			}

			public IPAddress Gateway
			{
				get;
				set;
			}

			public bool IsFree
			{
				get;
				set;
			}

			public string RetomMAC
			{
				get;
				set;
			}

			/// <summary>
			/// Reduces RetomType to the start of its ten-wide band (51–60 give 51, 61–70 give 61,
			/// 71–80 give 71, anything else gives 0), so type 54 is reported as 51. It is declared
			/// without override, so it is chosen only through a RetomDemoSyncStruct-typed
			/// reference, as RetomList and the listener loop use it.
			/// </summary>
			public string ToString()
			{
				int typeBase = 0;
				if (this.RetomType >= 51 && this.RetomType < 61)
				{
					typeBase = 51;
				}
				else
				{
					if (this.RetomType >= 61 && this.RetomType < 71)
					{
						typeBase = 61;
					}
					else
					{
						if (this.RetomType >= 71 && this.RetomType < 81)
						{
							typeBase = 71;
						}
					}
				}
				if (this.Interface == RetomFind.FindInterfacesEnum.USB)
				{
					string format = "<Root><Retoms><Retom Number=\"{0}\" USB=\"N{1}-{0}\" Status=\"OK\" RetomType=\"{1}\" FWver=\"USB Link - Northwind(tm)\" /></Retoms></Root>";
					// Example: serial 1 with type 51 gives Number="1" USB="N51-1" RetomType="51".
					return string.Format(format, this.SerialNumber.ToString(), typeBase.ToString());
				}
				// Null MAC and address fields fall back to fixed defaults; the argument at index 5
				// is the gateway and the one at index 4 is the netmask, so gwip precedes sm in the
				// text.
				return string.Format("DCM-01 mac:{0} mac_assoc:{1} ret_type:Retom-{2} fw:1.0.4 m_sip:{3} gwip:{5} sm:{4} ID:{6} state:{7}", new object[]
				{
					(this.RetomMAC != null) ? this.RetomMAC.ToString() : "00:00:00:00:00:00",
					(this.AssociateMAC != null) ? this.AssociateMAC.ToString() : "00:00:00:00:00:00",
					typeBase.ToString(),
					(this.IPaddress != null) ? this.IPaddress.ToString() : "192.168.0.2",
					(this.Netmask != null) ? this.Netmask.ToString() : "255.255.255.0",
					(this.Gateway != null) ? this.Gateway.ToString() : "0.0.0.0",
					this.SerialNumber.ToString(),
					this.IsFree ? "free" : "busy"
				});
			}
		}

		/// <summary>
		/// Shared simulated device table, filled once by the static constructor and read by every
		/// listener.
		/// </summary>
		private static IList<DemoThread.RetomDemoSyncStruct> _demoRetoms;

		/// <summary>
		/// Listeners currently started; SendFindPackets signals each one in this list.
		/// </summary>
		private static IList<DemoThread> _demoListenerThreads;

		/// <summary>
		/// Guarded by _listeningLock; keeps StartListening from queueing a second loop for the same
		/// instance.
		/// </summary>
		private bool _isListeningRunning;

		/// <summary>
		/// Set by SendFindPackets before signalling and cleared by StopListening; the loop copies
		/// it before use.
		/// </summary>
		private Action<IPEndPoint, IPEndPoint, string> _asyncFindAction;

		private IPEndPoint _ipLocalEndPoint;

		/// <summary>
		/// Auto-reset, so several signals that arrive before a wait collapse into one round of
		/// replies.
		/// </summary>
		private AutoResetEvent _startFindEvent = new AutoResetEvent(false);

		private AutoResetEvent _stopDemoThreadEvent = new AutoResetEvent(false);

		private object _listeningLock = new object();

		/// <summary>
		/// Lazily projects the table through each entry's ToString, so every enumeration rebuilds
		/// the strings and reflects later SetAssocciate changes.
		/// </summary>
		public static IEnumerable<string> RetomList
		{
			get
			{
				return from x in DemoThread._demoRetoms
				select x.ToString();
			}
		}

		static DemoThread()
		{
			DemoThread._demoRetoms = null;
			DemoThread._demoListenerThreads = new List<DemoThread>();
			// Six entries: two USB (types 51 and 61) and four network (52, 54, 62, 71); the
			// listener loop answers only for the network ones.
			DemoThread._demoRetoms = new List<DemoThread.RetomDemoSyncStruct>
			{
				new DemoThread.RetomDemoSyncStruct
				{
					Interface = RetomFind.FindInterfacesEnum.USB,
					IsFree = true,
					RetomType = 51,
					SerialNumber = 1
				},
				new DemoThread.RetomDemoSyncStruct
				{
					Interface = RetomFind.FindInterfacesEnum.Network,
					AssociateMAC = "00:00:00:00:00:00",
					RetomMAC = "00:1F:C6:CA:0F:9D",
					IsFree = true,
					RetomType = 52,
					SerialNumber = 3001,
					IPaddress = IPAddress.Parse("192.168.0.2"),
					Netmask = IPAddress.Parse("255.255.255.0")
				},
				new DemoThread.RetomDemoSyncStruct
				{
					Interface = RetomFind.FindInterfacesEnum.Network,
					AssociateMAC = "00:00:00:00:00:00",
					RetomMAC = "00:1F:C6:CA:0F:9D",
					IsFree = true,
					RetomType = 54,
					SerialNumber = 4001,
					IPaddress = IPAddress.Parse("192.168.50.14"),
					Netmask = IPAddress.Parse("255.255.255.0")
				},
				new DemoThread.RetomDemoSyncStruct
				{
					Interface = RetomFind.FindInterfacesEnum.USB,
					AssociateMAC = "00:00:00:00:00:00",
					RetomMAC = "00:1F:C6:CA:0F:9D",
					IsFree = true,
					RetomType = 61,
					SerialNumber = 1
				},
				new DemoThread.RetomDemoSyncStruct
				{
					Interface = RetomFind.FindInterfacesEnum.Network,
					AssociateMAC = "00:01:02:03:04:05",
					RetomMAC = "00:1F:C6:CA:0F:9D",
					IsFree = true,
					RetomType = 62,
					SerialNumber = 2001,
					IPaddress = IPAddress.Parse("192.168.50.14"),
					Netmask = IPAddress.Parse("255.255.255.0")
				},
				new DemoThread.RetomDemoSyncStruct
				{
					Interface = RetomFind.FindInterfacesEnum.Network,
					AssociateMAC = "00:00:00:00:00:00",
					RetomMAC = "00:1F:C6:CA:0F:9D",
					IsFree = true,
					RetomType = 71,
					SerialNumber = 1,
					IPaddress = IPAddress.Parse("192.168.0.2"),
					Netmask = IPAddress.Parse("255.255.255.0")
				}
			};
		}

		[Conditional("DEBUG"), DebuggerStepThrough]
		public static void SendFindPackets(Action<IPEndPoint, IPEndPoint, string> asyncFindAction)
		{
			if (DemoThread._demoListenerThreads != null)
			{
				foreach (DemoThread listener in DemoThread._demoListenerThreads)
				{
					// The callback is stored before Set so the loop woken by the signal reads the
					// new callback.
					listener._asyncFindAction = asyncFindAction;
					listener._startFindEvent.Set();
				}
			}
		}

		[Conditional("DEBUG"), DebuggerStepThrough]
		public void StartListening(IPEndPoint ipLocalEndPoint, int millisecondsTimeout)
		{
			lock (this._listeningLock)
			{
				// A second call while running returns here, so one instance never runs two loops.
				if (!this._isListeningRunning)
				{
					this._isListeningRunning = true;
					this._ipLocalEndPoint = ipLocalEndPoint;
					DemoThread._demoListenerThreads.Add(this);
				}
				else
				{
					return;
				}
			}
			// Clears a stop signal left from an earlier StopListening that no loop consumed;
			// otherwise the new loop would exit at once.
			this._stopDemoThreadEvent.Reset();
			ThreadPool.QueueUserWorkItem(delegate
			{
				while (true)
				{
					// Index 0 is the stop event, and when both events are set WaitAny reports the
					// lowest index, so stopping wins. On timeout it returns
					// WaitHandle.WaitTimeout, which matches neither branch, so the loop simply
					// waits again.
					int signaledIndex = WaitHandle.WaitAny(new WaitHandle[]
					{
						this._stopDemoThreadEvent,
						this._startFindEvent
					}, millisecondsTimeout);
					if (signaledIndex == 0)
					{
						return;
					}
					if (signaledIndex == 1)
					{
						Random random = new Random();
						// Delays 1 to 9 ms, because the upper bound of Random.Next is exclusive.
						Thread.Sleep(random.Next(1, 10));
						// Local copy, so StopListening clearing the field between the null check
						// and the calls cannot lead to a null invocation.
						Action<IPEndPoint, IPEndPoint, string> asyncFindAction = this._asyncFindAction;
						if (asyncFindAction != null)
						{
							foreach (DemoThread.RetomDemoSyncStruct demoRetom in 
								from x in DemoThread._demoRetoms
								where x.Interface == RetomFind.FindInterfacesEnum.Network
								select x)
							{
								// Each reply names the listener's local endpoint and the device
								// address at port 27300; with the default table this makes four
								// calls per signal.
								asyncFindAction(ipLocalEndPoint, new IPEndPoint(demoRetom.IPaddress, 27300), demoRetom.ToString());
							}
						}
					}
				}
			});
		}

		[Conditional("DEBUG"), DebuggerStepThrough]
		public void StopListening()
		{
			// The stop event is set before the lock is taken; the loop exits at its next wait.
			this._stopDemoThreadEvent.Set();
			lock (this._listeningLock)
			{
				this._isListeningRunning = false;
				this._asyncFindAction = null;
				DemoThread._demoListenerThreads.Remove(this);
			}
		}

		/// <summary>
		/// Returns false for any argument; the argument is not read.
		/// </summary>
		public static bool IfDebug(Retom retom)
		{
			return false;
		}

		[Conditional("DEBUG")]
		public static void SetAssocciate(Retom retom)
		{
			if (DemoThread._demoRetoms == null)
			{
				return;
			}
			// Matches on both the type (the enum cast to int) and the serial number; for example,
			// type 62 with serial 2001 matches one entry. The query is deferred, so Count and the
			// loop below each enumerate it.
			IEnumerable<DemoThread.RetomDemoSyncStruct> matchingRetoms = 
				from x in DemoThread._demoRetoms
				where x.RetomType == (int)retom.Type && x.SerialNumber == retom.RetomSN
				select x;
			if (matchingRetoms == null || matchingRetoms.Count<DemoThread.RetomDemoSyncStruct>() == 0)
			{
				return;
			}
			foreach (DemoThread.RetomDemoSyncStruct demoRetom in matchingRetoms)
			{
				// Every match gets the same MAC, which is all zeros when GetMAC finds no
				// qualifying adapter.
				demoRetom.AssociateMAC = DemoThread.GetMAC(retom);
			}
		}

		/// <summary>
		/// Looks for the local adapter whose IPv4 unicast address equals both a host address and
		/// the first address from RetomFind.GetNetworkInterfaces for the device's address and mask.
		/// Host addresses that pass IsInSameSubnet are tried first, then all host IPv4 addresses. A
		/// zero MAC is returned when GetNetworkInterfaces yields nothing or no adapter matches; an
		/// exception is thrown when the host has no IPv4 address.
		/// </summary>
		private static string GetMAC(Retom retom)
		{
			IList<UnicastIPAddressInformation> networkInterfaces = RetomFind.GetNetworkInterfaces(retom.Communication.NET_IPAddress, retom.Communication.NET_Netmask);
			if (networkInterfaces.Count > 0)
			{
				IEnumerable<IPAddress> hostAddresses = 
					from i in Dns.GetHostAddresses(Dns.GetHostName())
					where i.AddressFamily == AddressFamily.InterNetwork
					select i;
				if (hostAddresses == null || hostAddresses.Count<IPAddress>() == 0)
				{
					throw new Exception("Не найдены сетевые интерфейсы.");
				}
				IEnumerable<IPAddress> sameSubnetAddresses = 
					from x in hostAddresses
					where x.IsInSameSubnet(retom.Communication.NET_IPAddress, retom.Communication.NET_Netmask)
					select x;
				foreach (IPAddress address in sameSubnetAddresses)
				{
					foreach (NetworkInterface networkInterface in NetworkInterface.GetAllNetworkInterfaces())
					{
						IPInterfaceProperties iPProperties = networkInterface.GetIPProperties();
						foreach (UnicastIPAddressInformation unicastAddress in iPProperties.UnicastAddresses)
						{
							if (unicastAddress.Address.AddressFamily == AddressFamily.InterNetwork && unicastAddress.Address.Equals(address) && unicastAddress.Address.Equals(networkInterfaces.First<UnicastIPAddressInformation>().Address))
							{
								// Writes each byte as two uppercase hex digits joined by colons;
								// for example, bytes 0, 31 and 198 give "00:1F:C6".
								return string.Join(":", (
									from z in networkInterface.GetPhysicalAddress().GetAddressBytes()
									select z.ToString("X2")).ToArray<string>());
							}
						}
					}
				}
				foreach (IPAddress address in hostAddresses)
				{
					foreach (NetworkInterface networkInterface in NetworkInterface.GetAllNetworkInterfaces())
					{
						IPInterfaceProperties iPProperties = networkInterface.GetIPProperties();
						foreach (UnicastIPAddressInformation unicastAddress in iPProperties.UnicastAddresses)
						{
							if (unicastAddress.Address.AddressFamily == AddressFamily.InterNetwork && unicastAddress.Address.Equals(address) && unicastAddress.Address.Equals(networkInterfaces.First<UnicastIPAddressInformation>().Address))
							{
								return string.Join(":", (
									from z in networkInterface.GetPhysicalAddress().GetAddressBytes()
									select z.ToString("X2")).ToArray<string>());
							}
						}
					}
				}
			}
			return "00:00:00:00:00:00";
		}
	}
}
