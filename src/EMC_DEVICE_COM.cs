/*
 * Wraps a serial connection for a device. Every received byte passes through ProcessByte, which
 * echoes it into a character monitor queue and then routes it to a bounded auto-report queue or a
 * read queue, depending on myConnectionState. After each successful connect,
 * DetermineConnectionState listens for one second: any unsolicited byte marks the device as
 * AUTOREPORT, silence marks it INTERACTIVE. Writes are logged into the same monitor queue before
 * sending, and can be paced byte by byte with inter_character_delay. Blocking reads poll the
 * connection themselves until a byte is queued or a timeout passes, and the command/response and
 * bootloader upload methods are built on these primitives.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO.Ports;
using System.IO;

namespace WELRATRA
{
	public class EMC_DEVICE_COM : EMC_DEVICE
	{
		/// <summary>
		/// State codes stored in myConnectionState; ProcessByte uses them to decide which queue a
		/// received byte goes to.
		/// </summary>
		public const int UNKNOWN = 0;		//not yet determined
		public const int BOOTLOADER = 1;	//bootloader
		public const int INTERACTIVE = 2;	//interactive device monitor
		public const int AUTOREPORT = 3;	//auto polled

		/// <summary>
		/// Limit for myAutoQueue: with 1000, only the 1000 most recent auto-report bytes are kept.
		/// </summary>
		public int MaxAutoQueueLength = 1000;
		/// <summary>
		/// Created by the first Connect call and reused afterwards, including after Disconnect, so
		/// its event handlers are attached only once.
		/// </summary>
		protected MELLENEX.SerialConnection myConnection = null;
		protected Queue<byte> myAutoQueue = null;
		protected Queue<byte> myReadQueue = null;
		protected Queue<char> myMonitorQueue = null;

		/// <summary>
		/// True when the next received byte must start a new "RX:" line in the monitor; AddTxLog
		/// sets it and the first received byte clears it.
		/// </summary>
		protected bool monitorRxHeader = true; 
		/// <summary>
		/// Selects how ProcessByte echoes received bytes: as raw characters when true, as hex pairs
		/// when false.
		/// </summary>
		public bool protocol_is_text_based = false;

		/// <summary>
		/// Only SetConnectionState checks these two flags; DetermineConnectionState and
		/// SendBootLoaderFile set the state directly.
		/// </summary>
		public bool supports_bootloader = false;
		public bool supports_auto_reporting = false;

		public int myConnectionState = UNKNOWN;

		/// <summary>
		/// When nonzero, every write is split into single bytes, each flushed and followed by Wait
		/// with this value.
		/// </summary>
		public UInt32 inter_character_delay = 0;

		public EMC_DEVICE_COM()
			: base()
		{
			myConnection = null;
			myReadQueue = new Queue<byte>();
			myAutoQueue = new Queue<byte>();
			myMonitorQueue = new Queue<char>();
			supports_bootloader = false;
			supports_auto_reporting = false;
			myConnectionState = UNKNOWN;
			monitorRxHeader = true;
			protocol_is_text_based = false;
			inter_character_delay = 0;
		}

		/// <summary>
		/// Returns seven slots, and slot 2 is left null, so callers must tolerate null entries.
		/// </summary>
		public override Widget_EMC[] GetWidgets()
		{
			Widget_EMC[] widgets = new Widget_EMC[7];
			for (int i = 0; i < widgets.Length; i++) { widgets[i] = null; }
			widgets[0] = new Widget_Powers();
			widgets[1] = new Widget_Energies();
			widgets[3] = new Widget_SCALE();
			widgets[4] = new Widget_Direct();
			widgets[5] = GetProtocolWidget();
			widgets[6] = new Widget_SerialPortMonitor();
			return widgets;
		}

		public override bool IsOpen
		{
			get
			{
				if (myConnection == null) return false;
				return myConnection.IsOpen;
			}
		}

		public override void Connect(string PortName, int Baud)
		{
			if (myConnection == null)
			{
				myConnection = new MELLENEX.SerialConnection();
				myConnection.ReadTimeout = 1;	//so Read don't fucking hang!! you must use ReadExisting()!
				//put opened event here
				myConnection.Opened += new EventHandler(myiOpened);
				myConnection.DataReceived += new SerialDataReceivedEventHandler(serialDataReceived);
				myConnection.SetID(myID);
			}
			// If the connect call throws, the port is disconnected and the method returns without
			// running state detection, so myID and the state keep their old values.
			try { myConnection.Connect(PortName, Baud); }
			catch { myConnection.Disconnect(); return; }

			// Rebuilt only after a successful connect, from the runtime type name and the port
			// name.
			myID = GetType().ToString() + ":" + myConnection.GetPortName();
			// Blocks the caller for roughly 1.5 seconds: a 500 ms wait plus up to a 1000 ms
			// listening window.
			DetermineConnectionState();
		}

		/// <summary>
		/// Follows the same sequence as Connect(PortName, Baud), passing only the port name to the
		/// connection.
		/// </summary>
		public override void Connect(string PortName)
		{
			if (myConnection == null)
			{
				myConnection = new MELLENEX.SerialConnection();
				myConnection.ReadTimeout = 1;	//so Read don't fucking hang!! you must use ReadExisting()!
				//put opened event here
				myConnection.Opened += new EventHandler(myiOpened);
				myConnection.DataReceived += new SerialDataReceivedEventHandler(serialDataReceived);
				myConnection.SetID(myID);
			}
			try{ myConnection.Connect(PortName); }
			catch { myConnection.Disconnect(); return; }

			myID = GetType().ToString() + ":" + myConnection.GetPortName();
			DetermineConnectionState();			
		}

		/// <summary>
		/// Follows the same sequence as Connect(PortName, Baud), passing only the baud rate.
		/// </summary>
		public override void Connect(int Baud)
		{
			if (myConnection == null)
			{
				myConnection = new MELLENEX.SerialConnection();
				myConnection.ReadTimeout = 1;	//so Read don't fucking hang!! you must use ReadExisting()!
				//put opened event here
				myConnection.Opened += new EventHandler(myiOpened);
				myConnection.DataReceived += new SerialDataReceivedEventHandler(serialDataReceived);
				myConnection.SetID(myID);
			}
			try{ myConnection.Connect(Baud); }
			catch { myConnection.Disconnect(); return; }

			myID = GetType().ToString() + ":" + myConnection.GetPortName();
			DetermineConnectionState();
		}

		/// <summary>
		/// Follows the same sequence as Connect(PortName, Baud), with no port arguments.
		/// </summary>
		public override void Connect()
		{
			if (myConnection == null)
			{
				myConnection = new MELLENEX.SerialConnection();
				myConnection.ReadTimeout = 1;	//so Read don't fucking hang!! you must use ReadExisting()!
				//put opened event here
				myConnection.Opened += new EventHandler(myiOpened);
				myConnection.DataReceived += new SerialDataReceivedEventHandler(serialDataReceived);
				myConnection.SetID(myID);
			}
			try { myConnection.Connect(); }
			catch { myConnection.Disconnect(); return; }

			myID = GetType().ToString() + ":" + myConnection.GetPortName();
			DetermineConnectionState();
		}

		/// <summary>
		/// Closes the port but keeps the connection object, then tells the owning form that the
		/// device closed.
		/// </summary>
		public override void Disconnect()
		{
			if (myConnection != null)
			{
				myConnection.Disconnect();
			}
			if (myForm != null)
			{
				((FORM_EMC_DEVICE)myForm).myDeviceClosed();
			}
		}

		public override string GetConnectionStatus()
		{
			if (myConnection != null)
			{
				return myConnection.GetConnectionStatus();
			}
			else
			{
				return "DISCONNECTED";
			}
		}

		public override void SetID(string lID)
		{
			myID = lID;
			if (myConnection != null)
			{ 
				myConnection.SetID(myID);
			}
		}

		/// <summary>
		/// Returns null until the first Connect call creates the connection.
		/// </summary>
		public MELLENEX.SerialConnection GetConnection()
		{
			try
			{
				return myConnection;
			}
			catch { return null; }
		}


		public virtual void serialDataReceived(object sender, EventArgs e)
		{
			CheckConnectionForData();
		}

		/// <summary>
		/// Drains all waiting bytes into ProcessByte. It is called from the DataReceived event and
		/// also directly by the polling readers, so the lock on myConnection keeps the two paths
		/// from reading the port at the same time.
		/// </summary>
		public void CheckConnectionForData()
		{
			try
			{
				if ( IsOpen == false )
					return;

				lock (myConnection)
				{
					int linchar = -1;
					// The loop ends only when ReadByte returns a negative value; an exception
					// leaves through the outer catch, dropping the rest of that read.
					while ((linchar = myConnection.ReadByte()) >= 0)
					{
						ProcessByte((byte)linchar);
					}
				}
			}
			catch { }	//possible when app is shutting down
		}	//CheckConnectionForData


		/// <summary>
		/// Every received byte is logged to the monitor queue first, then routed by state:
		/// AUTOREPORT keeps a bounded rolling buffer, INTERACTIVE and BOOTLOADER feed the read
		/// queue, and UNKNOWN is switched to AUTOREPORT and the byte is dropped.
		/// </summary>
		virtual protected void ProcessByte(byte ldata)
		{
			try
			{
				lock (myMonitorQueue)
				{
					string ltext = "";
					if (protocol_is_text_based)
					{
						// ltext is empty at this point, so only the header is added. In text mode,
						// bytes 0x41 then 0x42 produce "\r\nRX:A" followed by "B".
						ltext = monitorRxHeader ? "\r\nRX:"+ltext : "";
						monitorRxHeader = false;

						ltext += (char)ldata;
					}
					else
					{
						ltext = monitorRxHeader ? "\r\nRX:0x"+ltext : "";
						monitorRxHeader = false;
						// "{0,2:X2}" always gives two uppercase digits plus a space, so in hex
						// mode bytes 0x41 then 0x0A produce "\r\nRX:0x41 " followed by "0A ".
						ltext += string.Format("{0,2:X2} ",ldata);
					}

					foreach (char ic in ltext)
					{
						myMonitorQueue.Enqueue(ic);
					}
					// The whole monitor backlog is discarded, not trimmed, once it passes 1024
					// characters.
					if (myMonitorQueue.Count>1024 )
						myMonitorQueue.Clear();
				}
			}
			catch { }

			if (myConnectionState == AUTOREPORT)
			{
				lock (myAutoQueue)
				{
					myAutoQueue.Enqueue(ldata);
					// Drops the oldest bytes first, so the queue keeps a rolling window of the
					// newest data.
					while (myAutoQueue.Count > MaxAutoQueueLength)
					{
						//discard if getting bigger than user may want..this is for status display
						myAutoQueue.Dequeue();
					}
				}
			}
			else if (myConnectionState == INTERACTIVE || myConnectionState == BOOTLOADER)
			{
				lock (myReadQueue)
				{
					myReadQueue.Enqueue(ldata);
				}
			}
			else
				myConnectionState = AUTOREPORT;
		}

		/// <summary>
		/// lock(this) is also taken by SendCommandGetResponse, so detection and a command exchange
		/// never overlap. The first 500 ms is a busy wait that spins the CPU.
		/// </summary>
		public virtual int DetermineConnectionState()
		{
			lock (this)
			{
				DateTime leltime1 = DateTime.Now;
				DateTime leltime2;
				TimeSpan lspan;
				do
				{
					leltime2 = DateTime.Now;
					lspan = leltime2.Subtract(leltime1);
				} while (lspan.TotalMilliseconds < 500);
				ClearConnection();
				// Set only after the drain, so bytes that arrived during the wait count as stale
				// and are not taken as auto-report evidence. On a fresh instance that drain may
				// already have switched UNKNOWN to AUTOREPORT.
				myConnectionState = UNKNOWN;
				leltime1 = DateTime.Now;
				// Each pass drains the port. The first byte seen in the UNKNOWN state makes
				// ProcessByte switch to AUTOREPORT, which ends the window early.
				while ((DateTime.Now.Subtract(leltime1)).TotalMilliseconds < 1000)
				{
					try { CheckConnectionForData(); }
					catch { }
					if (myConnectionState == AUTOREPORT) break;
				}
				try
				{
					// Empties both queues so the byte that triggered detection, and anything after
					// it, never reaches a reader.
					ClearConnection();
					ClearConnectionAuto();
				}
				catch { }
				if (myConnectionState == AUTOREPORT) return (myConnectionState);
				myConnectionState = INTERACTIVE;
				return (myConnectionState);
			}
		}

		/// <summary>
		/// Refuses AUTOREPORT or BOOTLOADER when unsupported and returns the unchanged state. For
		/// example, asking for BOOTLOADER with supports_bootloader false returns the current state.
		/// Any other integer is stored as given.
		/// </summary>
		public virtual int SetConnectionState(int lConnectionState)
		{
			if ((supports_auto_reporting == false) && (lConnectionState == AUTOREPORT)) { return (this.GetConnectionState()); }
			if ((supports_bootloader == false) && (lConnectionState == BOOTLOADER)) { return (this.GetConnectionState()); }
			myConnectionState = lConnectionState;
			return (this.GetConnectionState());
		}

		public virtual int GetConnectionState()
		{
			return (myConnectionState);
		}

		public virtual bool AddTxLog(string llog)
		{
			try
			{
				lock(myMonitorQueue)
				{
					// Every TX entry starts its own line, and resetting monitorRxHeader makes the
					// next received byte open a fresh "RX:" line.
					string ltext = "\r\nTX:" + llog;
					foreach (char ic in ltext)
					{
						myMonitorQueue.Enqueue(ic);
					}
					monitorRxHeader = true;
					// Clears at 1024 or more characters, the same limit as the receive side (Count
					// > 1024 there).
					if (myMonitorQueue.Count > 1023)
						myMonitorQueue.Clear();
				}
				return true;
			}
			catch { return false; }
		}

		public virtual bool AddTxLog(byte value)
		{
			try
			{
				if (IsOpen == false) { return (false); }
				// For example, 0x0A is logged as "TX:0x0A ".
				AddTxLog("0x" + string.Format("{0,2:X2} ", value));
				return true;
			}
			catch { return (false); }
		}
		public virtual bool AddTxLog(byte[] cmd, int cmd_len)
		{
			return AddTxLog(cmd, 0, cmd_len);
		}
		public virtual bool AddTxLog(byte[] cmd, int offset, int cmd_len)
		{
			try
			{
				if (IsOpen == false) { return (false); }
				string ltext = "0x";
				for (int i = 0; i < cmd_len; i++)
					ltext += string.Format("{0,2:X2} ", cmd[offset + i]);
				AddTxLog(ltext);
				return true;
			}
			catch { return (false); }
		}

		public virtual bool WriteByte(byte value)
		{
			try
			{
				if (IsOpen == false) { return (false); }

				// The bytes are logged before the write, so a write that fails still appears in
				// the monitor.
				AddTxLog(value);
				return WriteByte_NoLog(value);
			}
			catch { return (false); }
		}
		public virtual bool WriteByte_NoLog(byte value)
		{
			try
			{
				if (IsOpen == false) { return (false); }
				myConnection.WriteByte(value);
				myConnection.Flush();
				this.Wait((int)this.inter_character_delay);
				return true;
			}
			catch { return (false); }
		}


		public virtual bool Write(byte[] cmd, int cmd_len)
		{
			return Write(cmd, 0, cmd_len);
		}
		public virtual bool Write_NoLog(byte[] cmd, int cmd_len)
		{
			return Write_NoLog(cmd, 0, cmd_len);
		}
		public virtual bool Write(byte[] cmd, int offset, int cmd_len)
		{
			try
			{
				if (IsOpen == false) { return (false); }

				AddTxLog(cmd, offset, cmd_len);
				return Write_NoLog(cmd, offset, cmd_len);
			}
			catch { return (false); }
		}
		public virtual bool Write_NoLog(byte[] cmd, int offset, int cmd_len)
		{
			try
			{
				if (IsOpen == false) { return (false); }
				// With no delay, the whole block goes to the connection in one call; otherwise it
				// is sent one byte per flush and wait.
				if (this.inter_character_delay == 0)
				{
					myConnection.Write(cmd, offset, cmd_len);
				}
				else
				{
					for (int i = 0; i < cmd_len; i++)
					{
						myConnection.WriteByte(cmd[offset + i]);
						myConnection.Flush();
						this.Wait((int)this.inter_character_delay);
					}
				}
				return true;
			}
			catch { return (false); }
		}
		public virtual bool Write(string cmd)
		{
			try
			{
				if (IsOpen == false) { return (false); }

				AddTxLog(cmd);
				return Write_NoLog(cmd);
			}
			catch { return (false); }
		}
		public virtual bool Write_NoLog(string cmd)
		{
			try
			{
				if (IsOpen == false) { return (false); }
				if (this.inter_character_delay == 0)
				{
					myConnection.Write(cmd);
				}
				else
				{
					for (int i = 0; i < cmd.Length; i++)
					{
						// The cast keeps only the low 8 bits of each char. The zero-delay path
						// instead passes the string to the connection's own Write.
						myConnection.WriteByte((byte)cmd[i]);
						myConnection.Flush();
						this.Wait((int)this.inter_character_delay);
					}
				}

				return true;
			}
			catch { return (false); }
		}

		public virtual int ReadChar()
		{
			return this.ReadByte();
		}
		public virtual int ReadByte()
		{
			if (IsOpen == false)
				return (-1);
			int ldata = -1;
			DateTime ltime1 = DateTime.Now;
			// Polls until a byte reaches the read queue or response_delay_max milliseconds pass.
			// Bytes are only queued in INTERACTIVE and BOOTLOADER states, so in other states this
			// always waits out the full timeout and returns -1.
			while ((DateTime.Now.Subtract(ltime1)).TotalMilliseconds < response_delay_max)
			{
				try
				{
					// Polls the port itself, so a reply is picked up even when the DataReceived
					// event has not run. The loop has no sleep.
					this.CheckConnectionForData();

					lock (myReadQueue)
					{
						if (myReadQueue.Count > 0)
						{
							ldata = myReadQueue.Dequeue();
							break;
						}
					}
				}
				catch { }
			}
			return (ldata);
		}

		/// <summary>
		/// Returns how many bytes were stored. Each byte may wait up to response_delay_max, so
		/// asking for 4 bytes when only 2 arrive returns 2 after one full timeout.
		/// </summary>
		public virtual int Read(byte[] lbuf, int offset, int count)
		{
			int istinread = 0, ldata = 0;
			for (istinread = 0; istinread < count; istinread++)
			{
				if (istinread >= lbuf.Length) { break; }
				if ((ldata = this.ReadByte()) < 0) { break; }
				lbuf[offset + istinread] = (byte)ldata;
			}
			return (istinread);
		}
		/// <summary>
		/// Does not poll the port; it sees only bytes already moved into the read queue by the
		/// event handler or another reader.
		/// </summary>
		public virtual int ReadExistingByte()
		{
			try
			{
				lock (myReadQueue)
				{
					if (myReadQueue.Count > 0)
					{
						return (myReadQueue.Dequeue());
					}
				}

				return (-1);
			}
			catch { return (-1); }
		}

		public virtual int ReadExisting(byte[] lbuf, int offset, int count)
		{
			int istinread = 0, ldata = 0;
			for (istinread = 0; istinread < count; istinread++)
			{
				if (istinread >= lbuf.Length) { break; }
				if ((ldata = this.ReadExistingByte()) < 0) { break; }
				lbuf[offset + istinread] = (byte)ldata;
			}
			return (istinread);
		}


		/// <summary>
		/// Pending port bytes are routed first and then dropped. In AUTOREPORT they land in
		/// myAutoQueue, which this method leaves intact.
		/// </summary>
		public void ClearConnection()
		{
			try
			{
				CheckConnectionForData();	//prompts serialDataReceived()

				lock (myReadQueue)
				{
					myReadQueue.Clear();
				}
			}
			catch { }
		}

		/// <summary>
		/// Dequeue on an empty queue throws, and the catch retries, so this spins until a byte is
		/// available or about one second passes, then returns -1.
		/// </summary>
		public virtual int ReadByteAuto()
		{
			DateTime ltime5 = DateTime.Now;
			int ldata = -1;
			while ((DateTime.Now.Subtract(ltime5)).Seconds < 1)
			{
				try
				{
					CheckConnectionForData();
					lock (myAutoQueue)
					{
						ldata = myAutoQueue.Dequeue();
					}
				}
				catch { continue; }
				break;
			}
			return (ldata);
		}

		public virtual int ReadAuto(byte[] lbuf, int offset, int count)
		{
			int istinread = 0, ldata = 0;
			for (istinread = 0; istinread < count; istinread++)
			{
				if (istinread >= lbuf.Length) { break; }
				if ((ldata = this.ReadByteAuto()) < 0) { break; }
				lbuf[offset + istinread] = (byte)ldata;
			}
			return (istinread);
		}
		public virtual int ReadExistingByteAuto()
		{
			try
			{
				lock (myAutoQueue)
				{
					if (myAutoQueue.Count > 0)
					{
						return (myAutoQueue.Dequeue());
					}
					else
						return (-1);
				}
			}
			catch { return (-1); }
		}

		public virtual int ReadExistingAuto(byte[] lbuf, int offset, int count)
		{
			int istinread = 0, ldata = 0;
			for (istinread = 0; istinread < count; istinread++)
			{
				if (istinread >= lbuf.Length) { break; }
				if ((ldata = this.ReadExistingByteAuto()) < 0) { break; }
				lbuf[offset + istinread] = (byte)ldata;
			}
			return (istinread);
		}

		/// <summary>
		/// Reads up to 256 bytes as unseparated hex with one newline, e.g. 0x12, 0xAB gives
		/// "12AB\n". With nothing queued it returns an empty string.
		/// </summary>
		public virtual string ReadExistingLineAuto()
		{
			byte[] lbuf = new byte[256];
			int index = ReadExistingAuto(lbuf, 0, lbuf.Length);
			string data = "";
			for (int i = 0; i < index; i++)
			{
				data += string.Format("{0:X2}", lbuf[i]);
			}
			if (index > 0) { data += "\n"; }
			return data;
		}
		/// <summary>
		/// Unlike ClearConnection, this method has no try block of its own.
		/// </summary>
		public void ClearConnectionAuto()
		{
			CheckConnectionForData();	//prompts serialDataReceived()
			lock (myAutoQueue)
			{
				myAutoQueue.Clear();
			}
		}

		/// <summary>
		/// Returns text up to and including the first '\n'. Because headers start with "\r\n", a
		/// queue holding "\r\nRX:A" yields "\r\n" on one call and "RX:A" on the next.
		/// </summary>
		public virtual string ReadExistingLineMonitor()
		{
			string llineread = "";
			//taking mutexes should be safe
			try
			{
				lock (myMonitorQueue)
				{
					while (myMonitorQueue.Count > 0)
					{
						char ldata = myMonitorQueue.Dequeue();
						llineread += ldata;
						if (ldata == '\n') { break; }
					}
				}
			}
			catch { }

			return (llineread);
		}

		public virtual string ReadExistingMonitor()
		{
			string llineread = "";
			//taking mutexes should be safe
			try
			{
				lock (myMonitorQueue)
				{
					while (myMonitorQueue.Count > 0)
					{
						llineread += myMonitorQueue.Dequeue();
					}
				}
			}
			catch { }

			return (llineread);
		}


		/// <summary>
		/// Received bytes are still routed to the read or auto queue as usual; only the monitor
		/// text is cleared.
		/// </summary>
		public void ClearConnectionMonitor()
		{
			try
			{
				CheckConnectionForData();	//prompts serialDataReceived()

				lock (myMonitorQueue)
				{
					myMonitorQueue.Clear();
				}
			}
			catch { }
		}


		/// <summary>
		/// Sends each line as a hex record. The first record after the start or after a restart
		/// gets a 60000 ms response window; later records get 1000 ms. A failed record rewinds to
		/// the start of the file and sends it again; when the same record fails again, the upload
		/// stops and returns false. Otherwise the result is that of the last record.
		/// </summary>
		public virtual bool SendBootLoaderFile(System.IO.StreamReader lfile)
		{
			if (lfile != null)
			{
				try
				{
					if (lfile.BaseStream.CanRead)
					{
						// Set directly, so supports_bootloader is not consulted here.
						myConnectionState = BOOTLOADER;
						int ldoneboot = 0, lfailedat = -1;
						lfile.BaseStream.Position = 0;
						bool lflashok = false;
						while (!lfile.EndOfStream)
						{
							String line = lfile.ReadLine();
							if (ldoneboot == 0) { response_delay_max = 60000; }
							lflashok = this.SendHexRecord(line);
							// Set after every record, so after an upload response_delay_max is
							// left at 1000 whatever it was before.
							response_delay_max = 1000;
							if (lflashok == true) { ldoneboot++; }
							else if (ldoneboot == lfailedat) { return (false); }
							else { lfailedat = ldoneboot; ldoneboot = 0; lfile.BaseStream.Position = 0; lfile.DiscardBufferedData(); }
						}
						// An empty file never enters the loop and returns false.
						return (lflashok);
					}
				}
				catch { response_delay_max = 1000; }
			}
			return (false);
		}
		public virtual bool SendHexRecord(string line)
		{
			#region Send Record
			if (line[0] != ':') { return false; }
			// Intel HEX checksum: 0 minus the sum of all record bytes, modulo 256. For
			// ":01001000AB44", 0x01+0x10+0x00+0x00+0xAB is 0xBC, and 0x100-0xBC is 0x44, which
			// matches.
			Byte lchecksum = 0, ltotbytes = 0;
			try
			{
				ltotbytes = Convert.ToByte(line.Substring(1, 2), 16);
				lchecksum -= ltotbytes;
			}
			catch { return false; }
			// One colon plus 2 count, 4 address, 2 type and 2 checksum digits makes 11, so any
			// trailing character rejects the line.
			if (line.Length != 11 + (ltotbytes * 2)) { return false; }
			ushort llowaddress = 0;
			try
			{
				llowaddress = Convert.ToUInt16(line.Substring(3, 4), 16);
				lchecksum -= (byte)(llowaddress & 0x00ff);
				lchecksum -= (byte)((llowaddress >> 8) & 0x00ff);
			}
			catch { return false; }
			Byte lrecordtype = 0;
			try
			{
				lrecordtype = Convert.ToByte(line.Substring(7, 2), 16);
				lchecksum -= lrecordtype;
			}
			catch { return false; }
			byte[] lrecorddata = new byte[ltotbytes];
			int ltotread;
			for (ltotread = 0; ltotread < ltotbytes; ltotread++)
			{
				try
				{
					lrecorddata[ltotread] = Convert.ToByte(line.Substring(9 + (2 * ltotread), 2), 16);
					lchecksum -= lrecorddata[ltotread];
				}
				catch { return false; }
			}
			Byte lESV = 0;
			try
			{
				lESV = Convert.ToByte(line.Substring(9 + (2 * ltotbytes), 2), 16);
				if (lchecksum != lESV) { return false; }
			}
			catch { return false; }
			#endregion
			// The whole line is cleared and resent for as long as the device answers 'F'. A
			// timeout, 'R' or any unknown reply returns false; only 'P' returns true.
			int ldataread = 0x46 /*F*/;
			while (ldataread == 0x46)
			{
				this.ClearConnection();
				// Write logs the record to the monitor before sending it.
				this.Write(line);
				ldataread = this.ReadByte();
				if (ldataread < 0)
				{
					response_delay_max = 1000;
					return false;
				}
			}
			if (ldataread == 0x52/*R*/)
			{
				return false;
			}

			if (ldataread == 0x50/*P*/) { return true; }
			return false;
		}

		/// <summary>
		/// The same array carries the command and then the reply: len bytes are sent, and up to
		/// cmd.Length bytes are read back, with len set to the count received. For example, an
		/// 8-byte array with len 3 sends 3 bytes and then reads up to 8.
		/// </summary>
		public override bool SendCommandGetResponse(ref byte[] cmd, ref int len)
		{
			try
			{
				lock (this)
				{
					this.ClearConnection();
					if (this.SendCommand(cmd, len) == true)
					{
						return this.GetResponse(ref cmd, ref len);
					}
				}
				return false;
			}
			catch { return false; }
		}

		/* WARNING!!! LEAVE THIS PUBLIC SINCE OTHER THREAD MAY USE THIS.
		 * FOR BASIC TESTERS, SERIAL PORTS ARE MORE THAN ENOUGH RESOURCES......*/
		public override bool SendCommand(byte[] cmd, int len)
		{
			try
			{
				// A zero length succeeds without writing anything. Exceptions are recorded in the
				// last_error fields instead of being thrown.
				if (len == 0) { return (true); }
				if (len < 0) { return (false); }
				if (IsOpen == true)
				{
					return Write(cmd, len);
				}
				return false;
			}
			catch (Exception e)
			{
				last_error_text = System.Reflection.MethodBase.GetCurrentMethod().Name + "Exception:" + e.Message;
				last_error_exc = e;
				last_error_time = System.DateTime.Now;
				return false;
			}
		}

		/* WARNING!!! LEAVE THIS PUBLIC SINCE OTHER THREAD MAY USE THIS.
		 * FOR BASIC TESTERS, SERIAL PORTS ARE MORE THAN ENOUGH RESOURCES......*/
		public override bool GetResponse(ref byte[] cmd, ref int len)
		{
			//cmd buffer must be allocated to expected size
			len = 0;  //0 indicates the the datastrem did not give a response, e.g. a timeout occurred, line broken, etc.
			// Returns true even after a timeout; only len shows how much arrived. For example,
			// expecting 8 bytes and receiving 5 gives true with len 5, while a closed port gives
			// false with len 0.
			int cmd_len = cmd.Length;
			int chartemp = 0;
			//iteratively fill buffer
			if (IsOpen == false) 
			{ 
				last_error_text = System.Reflection.MethodBase.GetCurrentMethod().Name + "Device Not Open";
				last_error_exc = null;
				last_error_time = System.DateTime.Now;
				return (false); 
			}
			try
			{
				for (; len < cmd_len; )
				{
					if ((chartemp = this.ReadByte()) == -1) { break; } //operation timed out
					cmd[len++] = (byte)chartemp;
				}
			}
			catch (Exception e)
			{
				last_error_text = System.Reflection.MethodBase.GetCurrentMethod().Name + "Exception:" + e.Message;
				last_error_exc = e;
				last_error_time = System.DateTime.Now;
				return false;
			}
			return (true);
		}
	
	}
}
