/*
 * A modal dialog that finds devices on the local network over UDP and lets the user pick one or
 * bind it to this computer. A 1-second timer sends an 8-byte probe on every even tick, and a
 * receive thread reads the replies. Replies that pass the header, tag and length checks are added
 * to the grid on the UI thread, one row per MAC. ActiveDev maps the selected row back to its
 * parsed device. The association button stops the search, sends a command to the chosen device,
 * then starts a new search.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Net.Sockets;
using System.Net;
using System.Drawing;
using System.Windows.Forms;
using System.Net.NetworkInformation;
using System.IO.Ports;
using System.Threading;


namespace IECForm
{
	public class DlgFinder : Form
	{
		/// <summary>
		/// Set to an empty Ret61850Params when a search starts, or to the device picked for
		/// association; a found device whose MAC matches it becomes the current grid row.
		/// </summary>
		private Ret61850Params			activeDev = null;
		/// <summary>
		/// MACs of this computer's adapters, passed in by the caller; a device counts as associated
		/// when its CompMAC is in this list.
		/// </summary>
		private List<PhysicalAddress>	compMACs;

        
        private ThreadClass			receiveThread;
		private AutoResetEvent			evReceiveDone = new AutoResetEvent(false);
		
		
		/// <summary>
		/// Outgoing probe: bytes 0-5 are a fixed header and bytes 6-7 stay random, acting as a tag
		/// that valid replies must echo.
		/// </summary>
		private volatile byte[]			m_bufferSend	= new byte[8];
		/// <summary>
		/// Replaced by each datagram read in ReceiveMessage and read on the UI thread by
		/// AddNewDevice.
		/// </summary>
		private volatile byte[]			m_bufferReceive = new byte[1024];
		
		private UdpClient 				_udpFinder;
        private List<UdpClient>      	_udpFinders = null;
		/// <summary>
		/// Parsed devices, kept in the same order as the grid rows.
		/// </summary>
		private ArrayList 				m_arrListDevs;
		
		/// <summary>
		/// Holds the progress bar value, the remaining-time text and the device numbering for the
		/// current search.
		/// </summary>
		private int	_nFinderIndex;
		private int	_nTimerCounter;
		private int	_nDevCount;
		
		private bool			m_boStartFind;
		private string			m_strPredText;
		private	System.Windows.Forms.Timer	m_SearchTimer;

		private System.ComponentModel.IContainer components = null;
		private Button buttonFind;
		private Button buttonOk;
		private Button buttonCancel;
		private DataGridView dataGridView1;
		private StatusStrip statusStrip;
		private ToolStripProgressBar toolStripProgressBar1;
		private ToolStripStatusLabel toolTimeRemain;
		private Button buttonAssotiation;
		private ToolStripStatusLabel toolDeviceCount;
		private DataGridViewTextBoxColumn ColumnPos;
		private DataGridViewTextBoxColumn ColumnIP;
		private DataGridViewTextBoxColumn ColumnMAC;
		private DataGridViewTextBoxColumn ColumnVer;
		private DataGridViewTextBoxColumn ColumnNumber;
		private DataGridViewTextBoxColumn ColumnAssociation;
		private DataGridViewTextBoxColumn ColumnStatus;
		private DataGridViewTextBoxColumn ColumnNapatech;

		/// <summary>
		/// The socket is supplied by the caller, and all probes, replies and association commands
		/// go through it.
		/// </summary>
		public DlgFinder(UdpClient client, List<PhysicalAddress> MAC)
		{
			InitializeComponent();
			_udpFinder = client;
			m_arrListDevs = new ArrayList();
			m_boStartFind = false;
            compMACs = MAC;
		}

		~DlgFinder()
		{
		}


		void OnStartFind(object sender, EventArgs e)
		{
			if(m_boStartFind == false)
				StartFind();
			else
				StopFind();
		}

		/// <summary>
		/// Finds the stored device whose MAC equals the MAC text in column 2 of the selected row;
		/// returns null if no row is selected or nothing matches.
		/// </summary>
		public Ret61850Params ActiveDev
		{
			get
			{
                if (dataGridView1.CurrentRow != null)
                {
                    foreach (Ret61850Params dev in m_arrListDevs)
                    {
                        if (dev.DeviceMAC.Equals(PhysicalAddress.Parse(dataGridView1.CurrentRow.Cells[2].Value.ToString())))
                            return dev;
                    }
                }
				return null;
			}
		}



		void OnOk(object sender, EventArgs e)
		{
			if(m_boStartFind)
				StopFind();

			DialogResult = DialogResult.OK;
			Close();
		}

		void OnCancel(object sender, EventArgs e)
		{
			if(m_boStartFind)
				StopFind();

			DialogResult = DialogResult.Cancel;
			Close();
		}

		void ClearTable()
		{
			m_arrListDevs.Clear();
			dataGridView1.Rows.Clear();
			this.Refresh();
		}

		/// <summary>
		/// Fills all 8 bytes with random values, then overwrites bytes 0-5, so only bytes 6-7 keep
		/// a new random tag for each search.
		/// </summary>
		private void SetFindRETDataArry()
		{
			Random r = new Random();
            r.NextBytes(m_bufferSend);
			m_bufferSend[0] = 0x0a;
			m_bufferSend[1] = 0x01;
			m_bufferSend[2] = 0x00;
			m_bufferSend[3] = 0x04;
			m_bufferSend[4] = m_bufferSend[5] = 0x00;
		} 

		/// <summary>
		/// Returns false for a null or empty list, and also if Contains throws.
		/// </summary>
		public static bool IsAssotiation(PhysicalAddress MAC1, List<PhysicalAddress> MAC2)
		{
			try
			{
				if (MAC2 == null || MAC2.Count == 0) return false;
				return MAC2.Contains(MAC1);
			}
			catch { return false; }
		}

		/// <summary>
		/// Runs on the UI thread through SetNewData; it checks a reply and, if it is new, adds a
		/// grid row and a stored device.
		/// </summary>
		private void AddNewDevice()
		{
			try
			{
				// Accepts only datagrams longer than 32 bytes whose first two bytes are 11 and 1.
				if ((m_bufferReceive.Length > 32) && (m_bufferReceive[0] == 11) && (m_bufferReceive[1] == 1))
				{
					// Where the reply puts the echoed tag depends on byte 4 being 0xF0: then it is
					// in the last two bytes, otherwise in bytes 6-7. Replies to an older probe are
					// dropped.
					bool braw = (m_bufferReceive[4] == 0xF0);

                    if (braw)
                    {
                        int pos = m_bufferReceive.Length;
                        if ((m_bufferSend[6] != m_bufferReceive[pos - 2]) || (m_bufferSend[7] != m_bufferReceive[pos - 1])) return;
                    }
                    else
                        if ((m_bufferSend[6] != m_bufferReceive[6]) || (m_bufferSend[7] != m_bufferReceive[7])) return;

					bool bexist = true;

                    byte[] arr = new byte[m_bufferReceive.Length];

					m_bufferReceive.CopyTo(arr,0);

                    // Bytes 2-3 are reversed before BitConverter, so they are read high byte
                    // first: 0x00 0x20 gives 32, which matches only a 36-byte datagram, since the
                    // 4 header bytes are not counted.
                    byte[] bts = new byte[2];
                    Array.Copy(arr, 2, bts, 0, 2);
                    bts = bts.Reverse().ToArray();
					UInt16 length = BitConverter.ToUInt16(bts, 0);

                    if (!(length + 4 == arr.Length))
                    {
                        receiveThread.Resume();
                        return;
                    }

                    buttonAssotiation.Enabled = true;

                    Ret61850Params dev = new Ret61850Params(arr,braw);
					string sMAC = dev.GetMACstr();
					// Compares MACs as strings in column 2; bexist stays true only when no row
					// already holds this MAC, so repeat replies add nothing.
					foreach (DataGridViewRow row in dataGridView1.Rows)
					{
						if( row.Cells[2].Value.ToString() == sMAC)
						{
							bexist = false;
							break;
						}
					}
					
					if ( bexist)
					{
						string sStatus = dev.DeviceStatus > 7 ? "занят" : "свободен";
						const string strYES = "да", strNO = "нет";
						bool assotiated = IsAssotiation(dev.CompMAC,compMACs);
						string sAss = assotiated ? strYES : strNO;
						string strNapatech;
						switch (dev.NapatechStatus)
						{
							case 0: strNapatech = strNO; break;
							case 1: strNapatech = "захват"; break;
							case 2: strNapatech = "обычный"; break;
							default: strNapatech = strNO; break;
						}
						m_arrListDevs.Add(dev);
						dataGridView1.Rows.Add(new object[]{++_nDevCount, dev.IPAddress,
												dev.GetMACstr(),dev.Version, dev.Number, 
												sAss, sStatus, strNapatech
												 });
                        if (activeDev != null)
                        {
                            if (activeDev.DeviceMAC.Equals(dev.DeviceMAC))
                                dataGridView1.CurrentCell = dataGridView1[0, dataGridView1.Rows.Count - 1];
                        }

                        // Red text marks the association cell (ColumnCount-3, index 5 of the 8
                        // columns) if the device is not associated, and the status cell (index 6)
                        // if Status is above 2.
                        DataGridViewCellStyle style = new DataGridViewCellStyle();
                        style.ForeColor = Color.Red;
                        if (!assotiated)
                        {
                            DataGridViewCell cell = dataGridView1.Rows[dataGridView1.RowCount - 1].Cells[dataGridView1.ColumnCount - 3];
                            cell.Style = style;
                        }
                        if (dev.Status > 2)
                        {
                            DataGridViewCell cell1 = dataGridView1.Rows[dataGridView1.RowCount - 1].Cells[dataGridView1.ColumnCount - 2];
                            cell1.Style = style;
                        }
						toolDeviceCount.Text = "Найдено устройств:" + m_arrListDevs.Count;
					}
				}
			}
			catch( Exception)
            {
                receiveThread.Resume();
            }
		}

		/// <summary>
		/// Replies arrive on the receive thread, so grid updates are marshalled with Invoke when
		/// needed.
		/// </summary>
		private void SetNewData()
		{
			if (dataGridView1.InvokeRequired)
				dataGridView1.Invoke(new System.Action(()=>{ AddNewDevice();}));
			else
				AddNewDevice();
		}

		/// <summary>
		/// Only datagrams whose first two bytes give 0x0B01 go on to AddNewDevice; all others are
		/// ignored.
		/// </summary>
		private bool AnslyseReceiveData()
		{
			// выделяем версию 
			if (NtoHConverter.ToUint16(m_bufferReceive, 0) == 0x0B01) // ответ на передачу тестовых данных
			{
				SetNewData();
				return true;
			}
			return false;
		}

		// ********** Прием *****************************
		public  void ReceiveMessage()
		{
			// Waits up to 1 s for the event, blocks on one datagram, then drains the queued ones.
			// The event is set again on success and on failure, so the next wait is not held up.
			try
			{
				evReceiveDone.WaitOne(1000);
				IPEndPoint remoteIP = new IPEndPoint(IPAddress.Any, 0);
				m_bufferReceive = _udpFinder.Receive(ref remoteIP);
				AnslyseReceiveData();

				while (_udpFinder.Available > 0)
				{
					m_bufferReceive = _udpFinder.Receive(ref remoteIP);
					AnslyseReceiveData();
				}
				evReceiveDone.Set();
			}
			catch 
			{
				evReceiveDone.Set();
			}
		}


		/// <summary>
		/// Resets the table and the counters, picks a new tag, and sets the event before starting a
		/// new receive thread and the timer.
		/// </summary>
		void StartFind()
		{
			activeDev = new Ret61850Params();
			ClearTable();
			SetFindRETDataArry();
			_nTimerCounter = 0;
			_nDevCount = 0;
			toolStripProgressBar1.Enabled = true;
			toolTimeRemain.Text = "Осталось:10 c";
			toolTimeRemain.Enabled = true;
			toolTimeRemain.Visible = true;
			toolDeviceCount.Text = "Найдено устройств:0";
			toolDeviceCount.Enabled = true;
			toolDeviceCount.Visible = true;
			
			m_strPredText = buttonFind.Text;
			buttonFind.Text = "Стоп";
			buttonFind.BackColor = Color.LightCoral;
			m_boStartFind = true;
			evReceiveDone.Set();
            receiveThread = new ThreadClass(ReceiveMessage);
            receiveThread.Start();
			m_SearchTimer.Start();

		}

		/// <summary>
		/// Restores the button text saved by StartFind and suspends the receive thread; the thread
		/// is only stopped when the form closes.
		/// </summary>
		void StopFind()
		{
			m_SearchTimer.Stop();
			toolStripProgressBar1.Value = 0;
			toolStripProgressBar1.Enabled = false;
			toolTimeRemain.Enabled = false;
			toolDeviceCount.Enabled = false;
			buttonFind.Text = m_strPredText;
			buttonFind.BackColor = SystemColors.Control;
			m_boStartFind = false;
            receiveThread.Suspend();
		}

		/// <summary>
		/// Ticks once per second. Probes go out on ticks 0, 2, 4, 6, 8 and 10 (six in all). The
		/// counter reaches 11 after the 11th tick and the 12th tick stops the search. Each tick
		/// moves the progress bar by 10, and the text counts down 11 minus the counter: 10 s after
		/// the first tick.
		/// </summary>
		void OnSearchTimer(object sender, EventArgs e)
		{
			try
			{
				if(_nTimerCounter > 10)
				{
					StopFind();
					return;
				}
				// отправляем и инкриментим значения для слежения 
                if (_nTimerCounter % 2 == 0)
                {
                    _udpFinder.Send(m_bufferSend, m_bufferSend.Length, new IPEndPoint(Constants.FindAddress, Constants.Ret61950FindPort));
                }
				_nTimerCounter++;
				toolStripProgressBar1.Increment(10);
				toolTimeRemain.Text = String.Format("Осталось:{0:D} c", 11 - _nTimerCounter < 0 ? 0 : 11 - _nTimerCounter);
			}
			catch
			{
			}
		}
		void OnStopSearch(object sender, EventArgs e)
		{
			StopFind();
		}
		
		/// <summary>
		/// Errors from stopping the thread are swallowed so that closing always goes ahead.
		/// </summary>
		void OnFormClosing(object sender, FormClosingEventArgs e)
		{
            
			try
			{
                if(receiveThread != null)
                    receiveThread.Stop();
			}
			catch
			{
			}
			
		}


		/// <summary>
		/// The steps run in order: same subnet, not already associated, Status not above 2, then
		/// the user confirms. The search is stopped before the 10-byte command is sent to the
		/// device port, then restarted so the table shows the new association state.
		/// </summary>
		void OnSendAssotiationMessage(object sender, EventArgs e)
		{
			activeDev = ActiveDev;
			if(activeDev == null) return;
			
			if (!NetworkUtils.IsSameSubnet(activeDev.IPAddress, activeDev.SubNetMask))
			{
				MessageBox.Show("Выбранное устройство не находится в одной подсети с компьютером."
					+ " Для привязки переведите устройства в одну подсеть",
					"Внимание!",MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
				return;
			}
			

			if (IsAssotiation(activeDev.CompMAC, compMACs))
			{
				MessageBox.Show("Выбранное устройство уже привязано к данному компьютеру.",
					"Внимание!",MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
				return;
			}

			if (activeDev.Status > 2)
			{
				MessageBox.Show("Выбранное устройство не может быть привязано к данному компьютеру, "+
					"потому что используется другим компьютером",
					   "Внимание!",MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
				return;
			}

			if (MessageBox.Show("Для привязки устройства к компьютеру нажмите кнопку \"Привязка\""+
				" на задней панели прибора, а затем кнопку \"Да\".","Привязать РЕТОМ-61850 к компьютеру?",
				MessageBoxButtons.YesNo,
				MessageBoxIcon.Asterisk) == DialogResult.Yes)
			{
				
				// приостанавливаем поиск
				if (m_boStartFind) StopFind();
				
				// отправим команду  
				byte[] SendData = new byte[]{0x0A, 0x02, 0x00, 0x06, 0x00, 0x00, 0, 0, 0, 0};
				
				if (activeDev != null)
				{
                    _udpFinder.Send(SendData , SendData.Length, new IPEndPoint(activeDev.IPAddress, Constants.Ret61950Port));
					StartFind();
				}
				
				
			}

		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Column order sets the indexes used elsewhere: MAC is column 2, association and status
		/// are the third and second from the end.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			DataGridViewCellStyle alternatingCellStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle headerCellStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle defaultCellStyle = new DataGridViewCellStyle();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DlgFinder));
			this.m_SearchTimer = new System.Windows.Forms.Timer(this.components);
			this.buttonFind = new Button();
			this.buttonOk = new Button();
			this.buttonCancel = new Button();
			this.dataGridView1 = new DataGridView();
			this.statusStrip = new StatusStrip();
			this.toolStripProgressBar1 = new ToolStripProgressBar();
			this.toolTimeRemain = new ToolStripStatusLabel();
			this.toolDeviceCount = new ToolStripStatusLabel();
			this.buttonAssotiation = new Button();
			this.ColumnPos = new DataGridViewTextBoxColumn();
			this.ColumnIP = new DataGridViewTextBoxColumn();
			this.ColumnMAC = new DataGridViewTextBoxColumn();
			this.ColumnVer = new DataGridViewTextBoxColumn();
			this.ColumnNumber = new DataGridViewTextBoxColumn();
			this.ColumnAssociation = new DataGridViewTextBoxColumn();
			this.ColumnStatus = new DataGridViewTextBoxColumn();
			this.ColumnNapatech = new DataGridViewTextBoxColumn();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
			this.statusStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_SearchTimer
			// 
			this.m_SearchTimer.Interval = 1000;
			this.m_SearchTimer.Tick += new EventHandler(this.OnSearchTimer);
			// 
			// buttonFind
			// 
			this.buttonFind.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.buttonFind.Location = new Point(0, 205);
			this.buttonFind.Name = "buttonFind";
			this.buttonFind.Size = new Size(114, 23);
			this.buttonFind.TabIndex = 0;
			this.buttonFind.Text = "Поиск";
			this.buttonFind.UseVisualStyleBackColor = true;
			this.buttonFind.Click += new EventHandler(this.OnStartFind);
			// 
			// buttonOk
			// 
			this.buttonOk.Anchor = AnchorStyles.Bottom;
			this.buttonOk.Location = new Point(336, 205);
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Size = new Size(114, 23);
			this.buttonOk.TabIndex = 4;
			this.buttonOk.Text = "Ok";
			this.buttonOk.UseVisualStyleBackColor = true;
			this.buttonOk.Click += new EventHandler(this.OnOk);
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = AnchorStyles.Bottom;
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.Location = new Point(450, 205);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new Size(114, 23);
			this.buttonCancel.TabIndex = 5;
			this.buttonCancel.Text = "Отмена";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new EventHandler(this.OnCancel);
			// 
			// dataGridView1
			// 
			this.dataGridView1.AllowUserToAddRows = false;
			this.dataGridView1.AllowUserToDeleteRows = false;
			this.dataGridView1.AllowUserToResizeRows = false;
			alternatingCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
			alternatingCellStyle.BackColor = Color.FromArgb(207, 214, 224);
			alternatingCellStyle.Font = new Font("Courier New", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
			this.dataGridView1.AlternatingRowsDefaultCellStyle = alternatingCellStyle;
			this.dataGridView1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
			this.dataGridView1.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
			this.dataGridView1.BackgroundColor = Color.LightGray;
			this.dataGridView1.ClipboardCopyMode = DataGridViewClipboardCopyMode.Disable;
			this.dataGridView1.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
			headerCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
			headerCellStyle.BackColor = Color.FromArgb(51, 153, 152);
			headerCellStyle.Font = new Font("Courier New", 9.75F, FontStyle.Bold | FontStyle.Italic, GraphicsUnit.Point, ((byte)(204)));
			headerCellStyle.ForeColor = SystemColors.HighlightText;
			headerCellStyle.SelectionBackColor = SystemColors.Highlight;
			headerCellStyle.SelectionForeColor = SystemColors.HighlightText;
			headerCellStyle.WrapMode = DataGridViewTriState.True;
			this.dataGridView1.ColumnHeadersDefaultCellStyle = headerCellStyle;
			this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridView1.Columns.AddRange(new DataGridViewColumn[] {
				this.ColumnPos,
				this.ColumnIP,
				this.ColumnMAC,
				this.ColumnVer,
				this.ColumnNumber,
				this.ColumnAssociation,
				this.ColumnStatus,
				this.ColumnNapatech});
			defaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
			defaultCellStyle.BackColor = Color.FromArgb(232, 240, 251);
			defaultCellStyle.Font = new Font("Courier New", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
			defaultCellStyle.ForeColor = SystemColors.ControlText;
			defaultCellStyle.SelectionBackColor = SystemColors.Highlight;
			defaultCellStyle.SelectionForeColor = SystemColors.HighlightText;
			defaultCellStyle.WrapMode = DataGridViewTriState.False;
			this.dataGridView1.DefaultCellStyle = defaultCellStyle;
			this.dataGridView1.Location = new Point(0, 0);
			this.dataGridView1.MultiSelect = false;
			this.dataGridView1.Name = "dataGridView1";
			this.dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			this.dataGridView1.Size = new Size(902, 199);
			this.dataGridView1.TabIndex = 6;
			// 
			// statusStrip
			// 
			this.statusStrip.Items.AddRange(new ToolStripItem[] {
				this.toolStripProgressBar1,
				this.toolTimeRemain,
				this.toolDeviceCount});
			this.statusStrip.Location = new Point(0, 235);
			this.statusStrip.Name = "statusStrip";
			this.statusStrip.Size = new Size(902, 22);
			this.statusStrip.TabIndex = 7;
			this.statusStrip.Text = "statusStrip1";
			// 
			// toolStripProgressBar1
			// 
			this.toolStripProgressBar1.Name = "toolStripProgressBar1";
			this.toolStripProgressBar1.Size = new Size(300, 16);
			// 
			// toolTimeRemain
			// 
			this.toolTimeRemain.BorderSides = ToolStripStatusLabelBorderSides.All;
			this.toolTimeRemain.DisplayStyle = ToolStripItemDisplayStyle.Text;
			this.toolTimeRemain.Name = "toolTimeRemain";
			this.toolTimeRemain.Size = new Size(4, 17);
			this.toolTimeRemain.Visible = false;
			// 
			// toolDeviceCount
			// 
			this.toolDeviceCount.BorderSides = ToolStripStatusLabelBorderSides.All;
			this.toolDeviceCount.DisplayStyle = ToolStripItemDisplayStyle.Text;
			this.toolDeviceCount.Name = "toolDeviceCount";
			this.toolDeviceCount.Size = new Size(4, 17);
			this.toolDeviceCount.Visible = false;
			// 
			// buttonAssotiation
			// 
			this.buttonAssotiation.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.buttonAssotiation.Enabled = false;
			this.buttonAssotiation.Location = new Point(116, 205);
			this.buttonAssotiation.Name = "buttonAssotiation";
			this.buttonAssotiation.Size = new Size(114, 23);
			this.buttonAssotiation.TabIndex = 8;
			this.buttonAssotiation.Text = "Привязка";
			this.buttonAssotiation.UseVisualStyleBackColor = true;
			this.buttonAssotiation.Click += new EventHandler(this.OnSendAssotiationMessage);
			// 
			// ColumnPos
			// 
			this.ColumnPos.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
			this.ColumnPos.HeaderText = "№";
			this.ColumnPos.Name = "ColumnPos";
			this.ColumnPos.Width = 40;
			// 
			// ColumnIP
			// 
			this.ColumnIP.HeaderText = "Ip адрес";
			this.ColumnIP.Name = "ColumnIP";
			// 
			// ColumnMAC
			// 
			this.ColumnMAC.FillWeight = 150F;
			this.ColumnMAC.HeaderText = "MAC адрес";
			this.ColumnMAC.Name = "ColumnMAC";
			// 
			// ColumnVer
			// 
			this.ColumnVer.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
			this.ColumnVer.HeaderText = "Версия ПО";
			this.ColumnVer.Name = "ColumnVer";
			this.ColumnVer.Width = 123;
			// 
			// ColumnNumber
			// 
			this.ColumnNumber.HeaderText = "Серийный №";
			this.ColumnNumber.Name = "ColumnNumber";
			// 
			// ColumnAssociation
			// 
			this.ColumnAssociation.HeaderText = "Привязка";
			this.ColumnAssociation.Name = "ColumnAssociation";
			this.ColumnAssociation.ToolTipText = "Привязано ли устройство к данному компьютеру";
			// 
			// ColumnStatus
			// 
			this.ColumnStatus.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
			this.ColumnStatus.HeaderText = "Состояние";
			this.ColumnStatus.Name = "ColumnStatus";
			this.ColumnStatus.Width = 104;
			// 
			// ColumnNapatech
			// 
			this.ColumnNapatech.HeaderText = "Плата захвата";
			this.ColumnNapatech.Name = "ColumnNapatech";
			this.ColumnNapatech.ToolTipText = "Режим платы точного временного захвата";
			// 
			// DlgFinder
			// 
			this.AcceptButton = this.buttonOk;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new Size(902, 257);
			this.Controls.Add(this.buttonAssotiation);
			this.Controls.Add(this.statusStrip);
			this.Controls.Add(this.dataGridView1);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOk);
			this.Controls.Add(this.buttonFind);
			this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new Size(740, 270);
			this.Name = "DlgFinder";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Выбор РЕТОМ-61850";
			this.FormClosing += new FormClosingEventHandler(this.OnFormClosing);
			((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
			this.statusStrip.ResumeLayout(false);
			this.statusStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
