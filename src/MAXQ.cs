/*
 * Drives a device over a serial connection with short text commands, reading characters back until
 * a '>' prompt ends each reply. Register reads send a hex address with ')' or '[' in front and a
 * suffix that selects hex ('$') or decimal ('?') parsing of the reply's second line; writes send
 * '=' and a value and wait only for the prompt. Every public operation can also be written to one
 * shared writer, either as plain call lines or wrapped in a compilable class whose RunScript
 * method replays them against this object. The many measurement getters look up a per-phase
 * address in tables a subclass fills in InitAddresses, then read that address twice, once raw and
 * once decimal. Connect must run before any traffic; until then register and send calls only log
 * and return false, zero or an empty string.
 */
using System;
using System.Windows.Forms;
using System.IO.Ports;
using System.Globalization;

using WELREVEX_BASE;

namespace WELRATRA
{
	/// <summary>
	/// Subclasses fill the address tables by overriding InitAddresses. The three Send methods and
	/// the two ref int wrappers are the only non-virtual methods, and the wrappers call the virtual
	/// uint overloads, so overriding those changes both.
	/// </summary>
	public class MAXQ
	{	 
		/// <summary>
		/// Created on the first Connect call and then kept, even across Disconnect, so later
		/// Connect calls reuse it and the Opened handler is attached only once. While it is null or
		/// closed, register and send calls do no I/O.
		/// </summary>
		protected MELLENEX.SerialConnection myConnection;
		/// <summary>
		/// Built on demand by Show or ShowDialog and set back to null by myForm_Disposed, so a
		/// disposed form is replaced on the next Show instead of being reused.
		/// </summary>
		protected System.Windows.Forms.Form myForm;
		/// <summary>
		/// The single log writer shared by output-file and script modes; opening either mode first
		/// closes whatever writer is already here. Every logged call writes only when it is not
		/// null.
		/// </summary>
		protected System.IO.StreamWriter myStream;
		/// <summary>
		/// Tells CloseScriptFile whether to write the two closing braces that end the script's
		/// method and class.
		/// </summary>
		protected bool myStream_is_a_script;
		/// <summary>
		/// Created on the first RunScript call and reused afterwards.
		/// </summary>
		protected WELREVEX_BASE.WELREVEX_UTIL myUtil;
		/// <summary>
		/// Used as the receiver name in every logged line and as the parameter name in a script's
		/// RunScript header, so logged lines compile against that parameter; also handed to the
		/// connection through SetID.
		/// </summary>
		protected string myID;
		/// <summary>
		/// Appended to each command built by the register and CE methods; the three Send methods
		/// write cmd exactly as given, so the caller must include any line ending there.
		/// </summary>
		public string myEOL;
		/// <summary>
		/// GetRegister loops while the attempt count is at most this value, so the default 20
		/// allows 21 attempts and 0 still allows one. SetRegister and the CE methods make a single
		/// attempt.
		/// </summary>
		public int  retries_allowed;

		/// <summary>
		/// Raised from mySerialConnectionOpened, and only when the connection reports itself open
		/// at that moment.
		/// </summary>
		public event System.EventHandler iOpened;

		/// <summary>
		/// Zero after construction unless InitAddresses sets it; GetLF reads this address and GetT
		/// reads T_ADDR.
		/// </summary>
		protected int LF_ADDR;
		protected int T_ADDR;
		/// <summary>
		/// Per-phase address tables: the phase argument of each getter indexes one of them
		/// directly, so valid phases are 0 to 15 and any other value throws
		/// IndexOutOfRangeException before anything is logged or sent.
		/// </summary>
		protected int[] V_ADDR = new int[16];
		protected int[] I_ADDR = new int[16];
		protected int[] P_ADDR = new int[16];
		protected int[] Q_ADDR = new int[16];
		protected int[] S_ADDR = new int[16];
		protected int[] PF_ADDR = new int[16];
		protected int[] EI_ADDR = new int[16];
		protected int[] EV_ADDR = new int[16];
		protected int[] EP_ADDR = new int[16];
		protected int[] EQ_ADDR = new int[16];
		protected int[] ES_ADDR = new int[16];
		protected int[] HV_ADDR = new int[16];
		protected int[] HI_ADDR = new int[16];
		protected int[] HP_ADDR = new int[16];
		protected int[] HQ_ADDR = new int[16];
		protected int[] HS_ADDR = new int[16];
		protected int[] FV_ADDR = new int[16];
		protected int[] FI_ADDR = new int[16];
		protected int[] FP_ADDR = new int[16];
		protected int[] FQ_ADDR = new int[16];
		protected int[] FS_ADDR = new int[16];

		public int response_delay;
		
		/// <summary>
		/// Sets defaults and zeroes every address table, and only then calls InitAddresses and
		/// InitializeCommon, so addresses set by an override are not overwritten by the zeroing.
		/// </summary>
		public MAXQ()
		{	
			myForm = null;
			myConnection = null;
			myStream = null;
			myStream_is_a_script = false;
			myUtil = null;
			myID = "myDevice";
			myEOL = "\r";
			this.response_delay = 10;
			this.retries_allowed = 20;
			this.T_ADDR = 0;
			this.LF_ADDR = 0;
			for(int i = 0; i < 16; i++)
			{
				V_ADDR[i] = 0;
				I_ADDR[i] = 0;
				P_ADDR[i] = 0;
				Q_ADDR[i] = 0;
				S_ADDR[i] = 0;
				PF_ADDR[i] = 0;
				EI_ADDR[i] = 0;
				EV_ADDR[i] = 0;
				EP_ADDR[i] = 0;
 				EQ_ADDR[i] = 0;
				ES_ADDR[i] = 0;
				FI_ADDR[i] = 0;
				FV_ADDR[i] = 0;
				FP_ADDR[i] = 0;
				FQ_ADDR[i] = 0;
				FS_ADDR[i] = 0;
				HI_ADDR[i] = 0;
				HV_ADDR[i] = 0;
				HP_ADDR[i] = 0;
				HQ_ADDR[i] = 0;
				HS_ADDR[i] = 0;			
			}
			// Both hooks are virtual calls made from the base constructor, so an override runs
			// before the body of a derived constructor and must not rely on state that body
			// assigns.
			InitAddresses();
			InitializeCommon();
		}

		protected virtual void InitAddresses()
		{}

		protected virtual void InitializeCommon()
		{}

		/// <summary>
		/// An override that builds its own form needs the same Disposed subscription, or a disposed
		/// form stays in myForm and the next Show calls into it.
		/// </summary>
		protected virtual void CreateForm() 
		{
			myForm = new System.Windows.Forms.Form();
			myForm.Disposed += new System.EventHandler(this.myForm_Disposed);
		}

		/// <summary>
		/// False until the first Connect creates a connection; afterwards it reports the
		/// connection's own state.
		/// </summary>
		public virtual bool IsOpen
		{
			get
			{
				if(myConnection == null)
					return false;
				return myConnection.IsOpen;
			}
		}

		protected virtual void mySerialConnectionOpened(object sender, System.EventArgs e)
		{
			if(IsOpen)
			{
				if(this.iOpened != null)
				{
					this.iOpened(this, e);
				}
			}
		}

		/// <summary>
		/// Each Connect overload logs its own call, creates and wires the connection on first use,
		/// gives it myID, and then passes the arguments through.
		/// </summary>
		public virtual void Connect (string PortName, int Baud)
		{
			if(myStream != null)
			{
				// With myID "meter", port "COM3" and 9600 this writes meter.Connect("COM3",9600);
				// so the log reads as C#.
				myStream.Write(myID + string.Format(".Connect(\"{0}\",{1});\n", PortName, Baud));
			}
			if(myConnection == null)
			{
				myConnection = new MELLENEX.SerialConnection();
				myConnection.Opened += new System.EventHandler(this.mySerialConnectionOpened);
				myConnection.SetID(myID);
			}
			myConnection.Connect(PortName, Baud);
		}	

		public virtual void Connect (string PortName)
		{
			if(myStream != null)
			{
				myStream.Write(myID + string.Format(".Connect(\"{0}\");\n", PortName));
			}
			if(myConnection == null)
			{
				myConnection = new MELLENEX.SerialConnection();
				myConnection.Opened += new System.EventHandler(this.mySerialConnectionOpened);
				myConnection.SetID(myID);
			}
			myConnection.Connect(PortName);
		}	

		public virtual void Connect (int Baud)
		{
			if(myStream != null)
			{
				myStream.Write(myID + string.Format(".Connect({0});\n", Baud));
			}
			if(myConnection == null)
			{
				myConnection = new MELLENEX.SerialConnection();
				myConnection.Opened += new System.EventHandler(this.mySerialConnectionOpened);
				myConnection.SetID(myID);
			}
			myConnection.Connect(Baud);
		}	

		public virtual void Connect()
		{
			if(myStream != null)
			{
				myStream.Write(myID + ".Connect();\n");
			}
			if(myConnection == null)
			{
				myConnection = new MELLENEX.SerialConnection();
				myConnection.Opened += new System.EventHandler(this.mySerialConnectionOpened);
				myConnection.SetID(myID);
			}
			myConnection.Connect();
		}

		/// <summary>
		/// Leaves myConnection in place, so IsOpen then follows the connection's state and a later
		/// Connect reuses the same object.
		/// </summary>
		public virtual void Disconnect()
		{
			if(myStream != null)
			{
				myStream.Write(myID + ".Disconnect();\n");
			}
			if(myConnection != null)
			{
				myConnection.Disconnect();
			}
		}

		public virtual string GetID()
		{
			return myID;
		}

		/// <summary>
		/// Renames later log lines and the connection; a script header already written keeps the
		/// name it had at OpenScriptFile, while lines logged after the rename use the new name.
		/// </summary>
		public virtual void SetID(string lID)
		{
			myID = lID;
			if(myConnection != null)
			{
				myConnection.SetID(myID);
			}

		}
		/// <summary>
		/// The call is logged into the current writer before the dialog opens, and the overload
		/// then closes that writer, so the old log ends with this line. A cancelled dialog or an
		/// empty name leaves the current writer open.
		/// </summary>
		public virtual void OpenOutputFile()
		{		
			if(myStream != null)
			{
				myStream.Write(myID + ".OpenOutputFile();\n");
			}
			SaveFileDialog myDialog = new SaveFileDialog();
			myDialog.CheckFileExists = false;
			myDialog.CheckPathExists = true;
			myDialog.AutoUpgradeEnabled = true;
			myDialog.DereferenceLinks = true;
			myDialog.Filter = "C#|*.cs";
			myDialog.Title = myID + ": Log File";

			if(myDialog.ShowDialog() == DialogResult.OK)
			{
				if(myDialog.FileName != "")
				{
					OpenOutputFile(myDialog.FileName);
				}
			}
		}

		public virtual void OpenOutputFile(string filename)
		{
			// A writer that is already open is closed first (a script with its closing braces).
			// AutoFlush makes sure each logged call reaches the disk right away.
			CloseScriptFile();
			// StreamWriter with a path creates the file or overwrites an existing one, so
			// reopening the same name discards the earlier log.
			myStream = new System.IO.StreamWriter(filename);
			myStream.AutoFlush = true;		
			myStream_is_a_script = false;
			if(myStream != null)
			{
				// The first line of the new log is this call itself, with the path as a verbatim
				// string.
				myStream.Write(myID + ".OpenOutputFile(@\"" + filename + "\");\n");
			}
		}

		/// <summary>
		/// Logs its own call, then closes. Unlike CloseScriptFile it writes no closing braces and
		/// leaves the script flag as it was, so a script closed this way ends without them.
		/// </summary>
		public virtual void CloseOutputFile()
		{			
			if(myStream != null)
			{
				myStream.Write(myID + ".CloseOutputFile();\n");
			}			
			if(myStream != null)
			{
				myStream.Close();
				myStream.Dispose();
			}
			myStream = null;
		}
		/// <summary>
		/// Unlike OpenOutputFile, this call is not logged, and the filter accepts any file name.
		/// </summary>
		public virtual void OpenScriptFile()
		{
			SaveFileDialog myDialog = new SaveFileDialog();
			myDialog.CheckFileExists = false;
			myDialog.CheckPathExists = true;
			myDialog.AutoUpgradeEnabled = true;
			myDialog.DereferenceLinks = true;
			myDialog.Filter = "*|*";
			myDialog.Title = myID + ": Script File";

			if(myDialog.ShowDialog() == DialogResult.OK)
			{
				if(myDialog.FileName != "")
				{
					OpenScriptFile(myDialog.FileName);
				}
			}
		}

		/// <summary>
		/// Writes the header of a class whose static RunScript method takes this object under
		/// myID's name; every later logged line lands inside that method body, and CloseScriptFile
		/// supplies the closing braces. With myID "meter" the header ends in
		/// RunScript(WELRATRA.MAXQ meter) followed by an opening brace.
		/// </summary>
		public virtual void OpenScriptFile(string filename)
		{
			CloseScriptFile();
			myStream = new System.IO.StreamWriter(filename);
			myStream.AutoFlush = true;
			myStream_is_a_script = true;
			myStream.Write("using WELRATRA;\n");
			myStream.Write("public class WelrevexScript\n");
			myStream.Write("{\n");
			myStream.Write(String.Format("\tpublic static void RunScript(WELRATRA.MAXQ {0})\n",GetID()));
			myStream.Write("\t{\n");

		}

		/// <summary>
		/// Also used by both Open methods to close any previous writer; with no writer it only
		/// clears myStream. The braces depend on the flag, so a plain output file gets none.
		/// </summary>
		public virtual void CloseScriptFile()
		{
			if(myStream != null)
			{
				if(myStream_is_a_script == true)
				{
					myStream.Write("\t}\n");
					myStream.Write("}\n");			
				}
				myStream.Close();
				myStream.Dispose();
			}
			myStream = null;
		}
		/// <summary>
		/// Passes this object to the utility's RunScript; any exception propagates unchanged.
		/// </summary>
		public virtual void RunScript()
		{
			if(myUtil == null)
			{
				myUtil = new WELREVEX_BASE.WELREVEX_UTIL();
			}
			try
			{
				myUtil.RunScript(this);
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// Creates the form on first use or after it was disposed, then shows it without blocking.
		/// </summary>
		public virtual void Show()
		{
			if(myStream != null)
			{
				myStream.Write(myID + ".Show();\n");
			}
			if(myForm == null)
			{
				CreateForm();
			}
			myForm.Show();
		}
		/// <summary>
		/// Unlike Show, this blocks the caller until the form is closed.
		/// </summary>
		public virtual void ShowDialog()
		{
			if(myStream != null)
			{
				myStream.Write(myID + ".ShowDialog();\n");
			}
			if(myForm == null)
			{
				CreateForm();
			}
			myForm.ShowDialog();
		}

		/// <summary>
		/// Never creates a form; with none present only the log line is written.
		/// </summary>
		public virtual void Hide()
		{
			if(myStream != null)
			{
				myStream.Write(myID + ".Hide();\n");
			}
			if(myForm != null)
			{
				myForm.Hide();
			}
		}
		protected virtual void myForm_Disposed(object sender, System.EventArgs e)
		{
			myForm = null;
		}

		// 
		// Core Functions for communicating commands and receiving responses
		//
		public void SendString(string cmd)
		{
			// Writes cmd unchanged, without myEOL, and reads nothing back; when the connection is
			// missing or closed only the log line is written.
			try
			{
				if(myStream != null)
				{
					// cmd is logged as a verbatim string, so a script replays it as it was sent.
					myStream.Write(myID + String.Format(".SendString(@\"{0}\");\n", cmd.Replace("\"", "\"\"")));
				}
				if (myConnection != null && myConnection.IsOpen)
				{
					myConnection.ClearConnection();
					myConnection.Write(cmd);
				}
			}
			catch
			{
				throw;
			}
		}
		/// <summary>
		/// Reads and discards characters until the first '&gt;' with no count or time limit of its
		/// own, so it returns only on the prompt or when ReadChar throws, and that exception
		/// propagates.
		/// </summary>
		public void SendCommandNoResponse(string cmd)
		{
			char Char='a';

			try
			{
				if(myStream != null)
				{
					myStream.Write(myID + String.Format(".SendCommandNoResponse(@\"{0}\");\n", cmd.Replace("\"", "\"\"")));
				}
				if (myConnection != null && myConnection.IsOpen)
				{
					myConnection.ClearConnection();
					myConnection.Write(cmd);
					try
					{
						while(true)
						{
							Char=(char)myConnection.ReadChar();

							if(Char=='>')
								break;
						}
					}
					catch(Exception)
					{
						throw;
					}
				}
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// Returns every character read before the first '&gt;', excluding the prompt but including
		/// any echo and line breaks; receiving '4', '2' and then '&gt;' returns "42". Returns an
		/// empty string when not connected.
		/// </summary>
		public string SendCommandGetResponse(string cmd)
		{
			string ret="";
			char Char='a';
			int timeout_count=0;

			try
			{
				if(myStream != null)
				{
					myStream.Write(myID + String.Format(".SendCommandGetResponse(@\"{0}\");\n", cmd.Replace("\"", "\"\"")));
				}
				if (myConnection != null && myConnection.IsOpen)
				{
					myConnection.ClearConnection();
					myConnection.Write(cmd);

					while(true)
					{
						try
						{
							Char=(char)myConnection.ReadChar();		// wait for the answer
							if(Char=='>')
							return ret;
					
							ret=ret+Char;
						}
						catch (System.TimeoutException)
						{
							// A TimeoutException from ReadChar is counted and reading continues;
							// the 201st timeout within one call is rethrown, while any other
							// exception ends the call at once.
							timeout_count++;

							if(timeout_count > 200)

								throw;
						}
						catch(Exception)
						{
							throw;

						}
					}
				}
			}
			catch
			{
				throw;
			}
			return "";
		}

		//
		// Converter register access functions
		//
		public virtual bool GetRegister(int address, ref uint data)
		{
			bool success = false;
			int retries = 0;
			string cmd="";
			string temp = "";
			string[] Split;
	
			try
			{
				if(myStream != null)
				{
					myStream.Write(string.Format("{{ uint data = 0x{0,8:X8}/*{1}*/; ", data, data) + myID + string.Format(".GetRegister(0x{0,3:X3}/*{1}*/,\tref data); }}\n", address, address));
				}
			}
			catch
			{
				throw;
			}

			// Without an open connection it returns false and leaves data as it was; the log line
			// has already been written.
			if (myConnection == null ||
				myConnection.IsOpen == false)
			{
				return false;
			}
			else
			{
				try
				{
					while ((success == false) &&(retries <= retries_allowed))
					{
						// Each attempt counts as successful only once a '>' arrives, and any check
						// that fails clears the flag again. If 255 characters arrive without a
						// '>', the attempt fails and data is left unchanged.
						success = false;
						retries++;
						temp = "";
						myConnection.ClearConnection();
						// X0 gives the shortest uppercase hex form, so address 420 becomes
						// ")1A4$"; myEOL is added only when writing, which keeps cmd comparable
						// with the trimmed echo.
						cmd = (")" + string.Format("{0,0:X0}", address) + "$");
						myConnection.Write(cmd + myEOL);
						
						for(int i = 0;i < 255;i++)
						{
							try
							{
								// Any exception from ReadChar, a timeout included, ends only this
								// attempt; the loop sends the command again until the attempts run
								// out, and nothing is rethrown.
								temp = temp + (char)myConnection.ReadChar();
							}
							catch
							{
								success = false;
								break;
							}
							// Only the character just read is tested, so the reply is parsed as
							// soon as the first '>' arrives. A reply with no '\n' before '>'
							// leaves Split with one element, and Split[1] then fails the parse
							// below, so the read is tried again.
							if(temp[i] == '>')
							{
								success = true;
								// Trace: a reply of ")1A4$", CR LF, "1F", CR LF, ">" splits on LF
								// into three parts; Trim removes the CRs, the first part equals
								// cmd, and "1F" parses as hex to 31.
								Split = temp.Split('\n');
								Split[0] = Split[0].Trim();
								if(Split[0] != cmd)
								{
									success = false;
								}
								try
								{
									Split[1] = Split[1].Trim();
									// data is assigned whenever this parse succeeds, even if the
									// echo check above has already failed, so a false result can
									// still leave data changed.
									data = Convert.ToUInt32(Split[1], 16);
								}
								catch
								{
									success = false;
								}
								break;
							}
						}
					}
					return success;
				}
				catch
				{
					throw;
				}
			}
		}

		/// <summary>
		/// Reuses the uint read and reinterprets its bits; in the default unchecked context
		/// 0xFFFFFFFF becomes -1. When no value was parsed, data is still written and becomes 0.
		/// </summary>
		public bool GetRegister(int address, ref int data)
		{
			uint temp = 0;
			bool retu = GetRegister(address, ref temp);
			data = (int)temp;
			return retu;
			
		}
		
		/// <summary>
		/// Sends one write command, e.g. address 420 and data 255 give ")1A4=FF" plus myEOL, then
		/// waits up to 100 characters for '&gt;'. There is no echo check and no retry; read
		/// exceptions propagate, and 100 characters without a prompt return false.
		/// </summary>
		public virtual bool SetRegister(int address, uint data)
		{
			bool success = false;
			string cmd = (")" + string.Format("{0,0:X0}", address) + "="  + string.Format("{0,0:X0}", data) + myEOL);
			string temp = "";
			
			try
			{
				if(myStream != null)
				{
					myStream.Write(myID + string.Format(".SetRegister(0x{0,3:X3}/*{1}*/,\t0x{2,8:X8}/*{3}*/);\n", address, address, data, data));
				}
				if (myConnection != null &&
					myConnection.IsOpen == true)
				{
					myConnection.ClearConnection();
					myConnection.Write(cmd);
					for(int i = 0;i < 100;i++)
					{
						try
						{
							temp = temp + (char)myConnection.ReadChar();
							if(temp[i] == '>')
							{
								return true;
							}
						}
						catch(Exception)
						{
							throw;
						}
					}
				}
			}
			catch
			{
				throw;
			}
			return success;
		}

		/// <summary>
		/// Same retry and echo scheme as the uint GetRegister, but the command ends in '?' and the
		/// second line is parsed as a decimal number with the invariant culture, so "-12.5" reads
		/// as -12.5 under any system locale.
		/// </summary>
		public virtual bool GetRegister(int address, ref double data)
		{
			bool success = false;
			int retries = 0;
			string cmd="";
			string temp = "";
			string[] Split;

			try
			{
                if(myStream != null)
				{
					// The invariant culture keeps '.' as the decimal point in the logged initial
					// value, whatever the local settings.
					myStream.Write(string.Format(CultureInfo.InvariantCulture, "{{ double data = {0}; ", data) + myID + string.Format(".GetRegister(0x{0,3:X3}/*{1}*/,\tref data); }}\n", address, address));
				}
			}
			catch
			{
				throw;
			}
			

			if (myConnection == null ||
				myConnection.IsOpen == false)
			{
				return false;
			}
			else
			{
				try
				{
					while ((success == false) &&(retries <= this.retries_allowed))
					{
						success = false;
						retries++;
						temp = "";
						myConnection.ClearConnection();
						cmd = (")" + string.Format("{0,0:X0}", address) + "?");
						myConnection.Write(cmd + myEOL);
						
						for(int i = 0;i < 255;i++)
						{
							try
							{
								temp = temp + (char)myConnection.ReadChar();
							}
							catch
							{
								success = false;
								break;
							}
							
							if(temp[i] == '>')
							{
								success = true;
								Split = temp.Split('\n');
								Split[0] = Split[0].Trim();
								if(Split[0] != cmd)
								{
									success = false;
								}
								try
								{
									Split[1] = Split[1].Trim();
									data = Convert.ToDouble(Split[1], CultureInfo.InvariantCulture);
								}
								catch
								{
									success = false;
								}
								break;
							}
						}
					}
					return success;
				}
				catch
				{
					throw;
				}
			}
		}
		
		public virtual bool SetRegister(int address, double data)
		{
			bool success = false;
			string cmd = "";
			string temp = "";

			// "0.###" rounds to at most three decimals, and non-negative values get a leading '+':
			// 1.23456 gives ")1A4=+1.235", 0 gives ")1A4=+0", and -2 gives ")1A4=-2".
			if (data < 0)
			{
				cmd = (")" + string.Format("{0,0:X0}", address) + "="  + string.Format(CultureInfo.InvariantCulture, "{0:0.###}", data) + myEOL);
			}	
			else
			{
				cmd = (")" + string.Format("{0,0:X0}", address) + "=+"  + string.Format(CultureInfo.InvariantCulture, "{0:0.###}", data) + myEOL);
			}

			try
			{
				if(myStream != null )
				{
					// The log keeps the unrounded value, so a replayed script rounds it again the
					// same way before sending.
					myStream.Write(myID + string.Format(CultureInfo.InvariantCulture, ".SetRegister(0x{0,3:X3}/*{1}*/,\t{2});\n", address, address, data));
				}

				if (myConnection != null &&
					myConnection.IsOpen == true)
				{
					myConnection.ClearConnection();
					myConnection.Write(cmd);

					for(int i = 0;i < 100;i++)
					{
						try
						{
							temp = temp + (char)myConnection.ReadChar();
							if(temp[i] == '>')
							{
								return true;
							}
						}
						catch(Exception)
						{
							throw;
						}
					}
				}
			}
			catch
			{
				throw;
			}
			return success;
		}

		//
		// CoreAnalogyzer register access functions
		//
		public virtual bool GetCE(int address, ref uint data)
		{
			// Uses the '[' command family in a single attempt with no echo check: the reply's
			// second line is parsed as hex, and a second line of "+-1" returns false with data
			// unchanged. Unlike GetRegister, any read or parse failure, a reply without a line
			// break included, propagates as an exception; 100 characters without '>' return false.
			bool success = false;
			string cmd = ("[" + string.Format("{0,0:X0}", address) + "$" + myEOL);
			string temp = "";
			string[] Split;
			
			
			try
			{
				if(myStream != null)
				{
					myStream.Write(string.Format("{{ uint data = 0x{0,8:X8}/*{1}*/; ", data, data) + myID + string.Format(".GetCE(0x{0,3:X3}/*{1}*/,\tref data); }}\n", address, address));
				}
				if (myConnection != null &&
					myConnection.IsOpen == true)
				{
					myConnection.ClearConnection();
					myConnection.Write(cmd);
					for(int i = 0;i < 100;i++)
					{
						try
						{
							temp = temp + (char)myConnection.ReadChar();
							if(temp[i] == '>')
							{
								Split = temp.Split('\n');
								Split[1] = Split[1].Trim();

								if(Split[1] == "+-1")
								{
									return false;
								}
								data = Convert.ToUInt32(Split[1], 16);
								return true;
							}
						}
						catch(Exception)
						{
							throw;
						}
					}
				}
			}
			catch
			{
				throw;
			}
			return success;
		}

		/// <summary>
		/// Same bit reinterpretation as the int GetRegister wrapper, with data set to 0 when
		/// nothing was parsed.
		/// </summary>
		public bool GetCE(int address, ref int data)
		{
			uint temp = 0;
			bool retu = GetCE(address, ref temp);
			data = (int)temp;
			return retu;
		}

		public virtual bool SetCE(int address, uint data)
		{
			bool success = false;
			// Address 420 and data 255 give "[1A4=FF"; like SetRegister, the first '>' is accepted
			// without checking any echo.
			string cmd = ("[" + string.Format("{0,0:X0}", address) + "=" + string.Format("{0,0:X0}", data) + myEOL);
			string temp = "";	
			try
			{
				if(myStream != null)
				{
					myStream.Write(myID + string.Format(".SetCE(0x{0,3:X3}/*{1}*/,\t0x{2,8:X8}/*{3}*/);\n", address, address, data, data));
				}
				if (myConnection != null &&
					myConnection.IsOpen == true)
				{
					myConnection.ClearConnection();
					myConnection.Write(cmd);

					for(int i = 0;i < 100;i++)
					{
						try
						{
							temp = temp + (char)myConnection.ReadChar();
							if(temp[i] == '>')
							{
								return true;  
							}
						}
						catch(Exception)
						{
							throw;
						}
					}
				}
			}
			catch
			{
				throw;
			}
			return success;
		}

		/// <summary>
		/// Decimal counterpart of the uint GetCE: the command ends in '?', "+-1" still returns
		/// false, and the second line is parsed with the invariant culture.
		/// </summary>
		public virtual bool GetCE(int address, ref double data)
		{
			bool success = false;
			string cmd = ("[" + string.Format("{0,0:X0}", address) + "?" + myEOL);
			string temp = ("");
			string[] Split;

			try
			{
				if(myStream != null)
				{
					myStream.Write(string.Format(CultureInfo.InvariantCulture, "{{ double data = {0}; ", data) + myID + string.Format(".GetCE(0x{0,3:X3}/*{1}*/,\tref data); }}\n", address, address));
				}
				if (myConnection != null &&
					myConnection.IsOpen == true)
				{
					myConnection.ClearConnection();
					myConnection.Write(cmd);

					for(int i = 0;i < 100;i++)
					{
						try
						{
							temp = temp + (char)myConnection.ReadChar();
							if(temp[i] == '>')												
							{
								Split = temp.Split('\n');
								Split[1] = Split[1].Trim();

								if(Split[1] == "+-1")
								{
									return false;
								}
								data = Convert.ToDouble(Split[1], CultureInfo.InvariantCulture);
								return true;
							}
						}
						catch(Exception)
						{
							throw;
						}
					}
				}
			}
			catch
			{
				throw;
			}
			return success;
		}
		public virtual bool SetCE(int address, double data)
		{
			bool success = false;
			string cmd = "";
			string temp = "";
			// As in SetRegister(int, double), non-negative values get an explicit "+" and negative
			// values keep their "-", e.g. -1 gives "[1A4=-1".
			cmd = ("[" + string.Format("{0,0:X0}", address) + "=" + string.Format(CultureInfo.InvariantCulture, "{0:+0.###;-0.###}", data) + myEOL);

			try
			{
				if(myStream != null)
				{
					myStream.Write(myID + string.Format(CultureInfo.InvariantCulture, ".SetCE(0x{0,3:X3}/*{1}*/,\t{2});\n", address, address, data));
				}
				if (myConnection != null &&
					myConnection.IsOpen == true)
				{
					myConnection.ClearConnection();
					myConnection.Write(cmd);

					for(int i = 0;i < 100;i++)
					{
						try
						{
							temp = temp + (char)myConnection.ReadChar();
							if(temp[i] == '>')												
							{
								return true;
							}
						}
						catch(Exception)
						{
							throw;
						}
					}
				}
			}
			catch
			{
				throw;
			}
			return success;
		}

		//
		// Metrology register access function
		//
		public virtual double GetLF()
		{
			// Discards the raw register value and returns only the decimal reading.
			uint temp =0;
			return GetLF(ref temp);
		}

		/// <summary>
		/// Reads the same address twice, first with '$' into retu and then with '?' for the
		/// returned value, each with the full retry scheme of GetRegister. Either failure returns
		/// 0, so a true zero and a failure look alike, and retu may already hold the first read
		/// when the second fails. The two reads are separate commands and need not reflect the same
		/// instant.
		/// </summary>
		public virtual double GetLF(ref uint retu)
		{
			try
			{
				double retd = 0;
				int address = LF_ADDR;
				if(myStream != null)
				{
					// In the log this line is followed by the two GetRegister lines that the call
					// itself produces.
					myStream.Write(myID + ".GetLF();\n");
				}
				if(!GetRegister(address, ref retu))
				{
					return 0;
				}
				if(!GetRegister(address, ref retd))
				{
					return 0;
				}
                return retd;
			}
			catch
			{
				throw;
			}
		}

		public virtual double GetT()
		{
			uint temp =0;
			return GetT(ref temp);
		}

		/// <summary>
		/// Same two-read scheme as GetLF, on T_ADDR.
		/// </summary>
		public virtual double GetT(ref uint retu)
		{

			try
			{
				double retd = 0;
				int address = T_ADDR;
				if(myStream != null)
				{
					myStream.Write(myID + ".GetT();\n");
				}
				if(!GetRegister(address, ref retu))
				{
					return 0;
				}
				if(!GetRegister(address, ref retd))
				{
					return 0;
				}
                return retd;
			}
			catch
			{
				throw;
			}

		}

		/// <summary>
		/// Overloads without a phase use phase 0; those without a ref argument discard the raw
		/// value.
		/// </summary>
		public virtual double GetPF()
		{
			uint temp =0;
			return GetPF(0, ref temp);
		}
		public virtual double GetPF(int phase)
		{
			uint temp =0;
			return GetPF(phase, ref temp);
		}
		public virtual double GetPF(ref uint reg_data)
		{
			return GetPF(0, ref reg_data);
		}

		/// <summary>
		/// Same two-read scheme as GetLF, with the address taken from PF_ADDR[phase].
		/// </summary>
		public virtual double GetPF(int phase, ref uint retu)
		{

			try
			{
				double retd = 0;
				int address = PF_ADDR[phase];
				if(myStream != null)
				{
					// The log records the phase, as do the other per-phase getters below.
					myStream.Write(myID + string.Format(".GetPF({0});\n", phase));
				}
				if(!GetRegister(address, ref retu))
				{
					return 0;
				}
				if(!GetRegister(address, ref retd))
				{
					return 0;
				}
                return retd;
			}
			catch
			{
				throw;
			}

		}

		public virtual double GetV()
		{
			uint temp =0;
			return GetV(0, ref temp);
		}
		public virtual double GetV(int phase)
		{
			uint temp =0;
			return GetV(phase, ref temp);
		}
		public virtual double GetV(ref uint reg_data)
		{
			return GetV(0, ref reg_data);
		}
		/// <summary>
		/// An entry that InitAddresses leaves unset stays 0, so the call then reads register 0
		/// rather than failing.
		/// </summary>
		public virtual double GetV(int phase, ref uint retu)
		{

			try
			{
				double retd = 0;
				int address = V_ADDR[phase];
				if(myStream != null)
				{
					myStream.Write(myID + string.Format(".GetV({0});\n", phase));
				}
				if(!GetRegister(address, ref retu))
				{	
					return 0;
				}
				if(!GetRegister(address, ref retd))
				{
					return 0;
				}
                return retd;
			}
			catch
			{
				throw;
			}

		}

		public virtual double GetI()
		{
			uint temp =0;
			return GetI(0, ref temp);
		}
		public virtual double GetI(int phase)
		{
			uint temp =0;
			return GetI(phase, ref temp);
		}

		public virtual double GetI(ref uint reg_data)
		{
			return GetI(0, ref reg_data);
		}

		/// <summary>
		/// The phase-less ref overload passes phase 0, so it fills reg_data from I_ADDR[0].
		/// </summary>
		public virtual double GetI(int phase, ref uint retu)
		{
			try
			{
				double retd = 0;
				int address = I_ADDR[phase];
				if(myStream != null)
				{
					myStream.Write(myID + string.Format(".GetI({0});\n", phase));
				}
				if(!GetRegister(address, ref retu))
				{	
					return 0;
				}
				if(!GetRegister(address, ref retd))
				{
					return 0;
				}
                return retd;
			}
			catch
			{
				throw;
			}

		}

		public virtual double GetP()
		{
			uint temp =0;
			return GetP(0, ref temp);
		}

		public virtual double GetP(int phase)
		{
			uint temp =0;
			return GetP(phase, ref temp);
		}
		public virtual double GetP(ref uint reg_data)
		{
			return GetP(0, ref reg_data);
		}

		/// <summary>
		/// A subclass that must tell a failed read from a true zero can call GetRegister on
		/// P_ADDR[phase] itself and check the returned flag.
		/// </summary>
		public virtual double GetP(int phase, ref uint retu)
		{
			try
			{
				double retd = 0;
				int address = P_ADDR[phase];
				if(myStream != null)
				{
					myStream.Write(myID + string.Format(".GetP({0});\n", phase));
				}
				if(!GetRegister(address, ref retu))
				{
					return 0;
				}
				if(!GetRegister(address, ref retd))
				{
					return 0;
				}
                return retd;
			}
			catch
			{
				throw;
			}

		}

		public virtual double GetQ()
		{
			uint temp =0;
			return GetQ(0, ref temp);
		}
		public virtual double GetQ(int phase)
		{
			uint temp =0;
			return GetQ(phase, ref temp);
		}
		public virtual double GetQ(ref uint reg_data)
		{
			return GetQ(0, ref reg_data);
		}

		/// <summary>
		/// Each call makes two round trips, and each may be tried up to retries_allowed + 1 times,
		/// so one call can send up to 42 commands with the defaults.
		/// </summary>
		public virtual double GetQ(int phase, ref uint retu)
		{
			try
			{
				double retd = 0;
				int address = Q_ADDR[phase];
				if(myStream != null)
				{
					myStream.Write(myID + string.Format(".GetQ({0});\n", phase));
				}
				if(!GetRegister(address, ref retu))
				{
					return 0;
				}
				if(!GetRegister(address, ref retd))
				{
					return 0;
				}
                return retd;
			}
			catch
			{
				throw;
			}

		}

		public virtual double GetS()
		{
			uint temp =0;
			return GetS(0, ref temp);
		}
		public virtual double GetS(int phase)
		{
			uint temp =0;
			return GetS(phase, ref temp);
		}
		public virtual double GetS(ref uint reg_data)
		{
			return GetS(0, ref reg_data);
		}

		/// <summary>
		/// Reads S_ADDR[phase] with the GetLF two-read scheme.
		/// </summary>
		public virtual double GetS(int phase, ref uint retu)
		{
			try
			{
				double retd = 0;
				int address = S_ADDR[phase];
				if(myStream != null)
				{
					myStream.Write(myID + string.Format(".GetS({0});\n", phase));
				}
				if(!GetRegister(address, ref retu))
				{
					return 0;
				}
				if(!GetRegister(address, ref retd))
				{
					return 0;
				}
                return retd;
			}
			catch
			{
				throw;
			}

		}

		public virtual double GetHV()
		{
			uint temp =0;
			return GetHV(0, ref temp);
		}
		public virtual double GetHV(int phase)
		{
			uint temp =0;
			return GetHV(phase, ref temp);
		}
		public virtual double GetHV(ref uint reg_data)
		{
			return GetHV(0, ref reg_data);
		}
		/// <summary>
		/// Reads HV_ADDR[phase] with the GetLF two-read scheme.
		/// </summary>
		public virtual double GetHV(int phase, ref uint retu)
		{
			try
			{
				double retd = 0;
				int address = HV_ADDR[phase];
				if(myStream != null)
				{
					myStream.Write(myID + string.Format(".GetHV({0});\n", phase));
				}
				if(!GetRegister(address, ref retu))
				{	
					return 0;
				}
				if(!GetRegister(address, ref retd))
				{
					return 0;
				}
                return retd;
			}
			catch
			{
				throw;
			}

		}

		public virtual double GetHI()
		{
			uint temp =0;
			return GetHI(0, ref temp);
		}
		public virtual double GetHI(int phase)
		{
			uint temp =0;
			return GetHI(phase, ref temp);
		}
		public virtual double GetHI(ref uint reg_data)
		{
			return GetHI(0, ref reg_data);
		}
		/// <summary>
		/// Reads HI_ADDR[phase] with the GetLF two-read scheme.
		/// </summary>
		public virtual double GetHI(int phase, ref uint retu)
		{
			try
			{
				double retd = 0;
				int address = HI_ADDR[phase];
				if(myStream != null)
				{
					myStream.Write(myID + string.Format(".GetHI({0});\n", phase));
				}
				if(!GetRegister(address, ref retu))
				{	
					return 0;
				}
				if(!GetRegister(address, ref retd))
				{
					return 0;
				}
                return retd;
			}
			catch
			{
				throw;
			}

		}

		public virtual double GetHP()
		{
			uint temp =0;
			return GetHP(0, ref temp);
		}
		public virtual double GetHP(int phase)
		{
			uint temp =0;
			return GetHP(phase, ref temp);
		}
		public virtual double GetHP(ref uint reg_data)
		{
			return GetHP(0, ref reg_data);
		}
		/// <summary>
		/// Reads HP_ADDR[phase] with the GetLF two-read scheme.
		/// </summary>
		public virtual double GetHP(int phase, ref uint retu)
		{
			try
			{
				double retd = 0;
				int address = HP_ADDR[phase];
				if(myStream != null)
				{
					myStream.Write(myID + string.Format(".GetHP({0});\n", phase));
				}
				if(!GetRegister(address, ref retu))
				{	
					return 0;
				}
				if(!GetRegister(address, ref retd))
				{
					return 0;
				}
                return retd;
			}
			catch
			{
				throw;
			}

		}

		public virtual double GetHQ()
		{
			uint temp =0;
			return GetHQ(0, ref temp);
		}
		public virtual double GetHQ(int phase)
		{
			uint temp =0;
			return GetHQ(phase, ref temp);
		}
		public virtual double GetHQ(ref uint reg_data)
		{
			return GetHQ(0, ref reg_data);
		}
		/// <summary>
		/// Reads HQ_ADDR[phase] with the GetLF two-read scheme.
		/// </summary>
		public virtual double GetHQ(int phase, ref uint retu)
		{
			try
			{
				double retd = 0;
				int address = HQ_ADDR[phase];
				if(myStream != null)
				{
					myStream.Write(myID + string.Format(".GetHQ({0});\n", phase));
				}
				if(!GetRegister(address, ref retu))
				{	
					return 0;
				}
				if(!GetRegister(address, ref retd))
				{
					return 0;
				}
                return retd;
			}
			catch
			{
				throw;
			}

		}

		public virtual double GetHS()
		{
			uint temp =0;
			return GetHS(0, ref temp);
		}
		public virtual double GetHS(int phase)
		{
			uint temp =0;
			return GetHS(phase, ref temp);
		}
		public virtual double GetHS(ref uint reg_data)
		{
			return GetHS(0, ref reg_data);
		}
		/// <summary>
		/// Reads HS_ADDR[phase] with the GetLF two-read scheme.
		/// </summary>
		public virtual double GetHS(int phase, ref uint retu)
		{
			try
			{
				double retd = 0;
				int address = HS_ADDR[phase];
				if(myStream != null)
				{
					myStream.Write(myID + string.Format(".GetHS({0});\n", phase));
				}
				if(!GetRegister(address, ref retu))
				{	
					return 0;
				}
				if(!GetRegister(address, ref retd))
				{
					return 0;
				}
                return retd;
			}
			catch
			{
				throw;
			}

		}
		public virtual double GetFV()
		{
			uint temp =0;
			return GetFV(0, ref temp);
		}
		public virtual double GetFV(int phase)
		{
			uint temp =0;
			return GetFV(phase, ref temp);
		}
		public virtual double GetFV(ref uint reg_data)
		{
			return GetFV(0, ref reg_data);
		}
		/// <summary>
		/// Reads FV_ADDR[phase] with the GetLF two-read scheme.
		/// </summary>
		public virtual double GetFV(int phase, ref uint retu)
		{
			try
			{
				double retd = 0;
				int address = FV_ADDR[phase];
				if(myStream != null)
				{
					myStream.Write(myID + string.Format(".GetFV({0});\n", phase));
				}
				if(!GetRegister(address, ref retu))
				{	
					return 0;
				}
				if(!GetRegister(address, ref retd))
				{
					return 0;
				}
                return retd;
			}
			catch
			{
				throw;
			}

		}

		public virtual double GetFI()
		{
			uint temp =0;
			return GetFI(0, ref temp);
		}
		public virtual double GetFI(int phase)
		{
			uint temp =0;
			return GetFI(phase, ref temp);
		}
		public virtual double GetFI(ref uint reg_data)
		{
			return GetFI(0, ref reg_data);
		}
		/// <summary>
		/// Reads FI_ADDR[phase] with the GetLF two-read scheme.
		/// </summary>
		public virtual double GetFI(int phase, ref uint retu)
		{
			try
			{
				double retd = 0;
				int address = FI_ADDR[phase];
				if(myStream != null)
				{
					myStream.Write(myID + string.Format(".GetFI({0});\n", phase));
				}
				if(!GetRegister(address, ref retu))
				{	
					return 0;
				}
				if(!GetRegister(address, ref retd))
				{
					return 0;
				}
                return retd;
			}
			catch
			{
				throw;
			}

		}

		public virtual double GetFP()
		{
			uint temp =0;
			return GetFP(0, ref temp);
		}
		public virtual double GetFP(int phase)
		{
			uint temp =0;
			return GetFP(phase, ref temp);
		}
		public virtual double GetFP(ref uint reg_data)
		{
			return GetFP(0, ref reg_data);
		}
		/// <summary>
		/// Reads FP_ADDR[phase] with the GetLF two-read scheme.
		/// </summary>
		public virtual double GetFP(int phase, ref uint retu)
		{
			try
			{
				double retd = 0;
				int address = FP_ADDR[phase];
				if(myStream != null)
				{
					myStream.Write(myID + string.Format(".GetFP({0});\n", phase));
				}
				if(!GetRegister(address, ref retu))
				{	
					return 0;
				}
				if(!GetRegister(address, ref retd))
				{
					return 0;
				}
                return retd;
			}
			catch
			{
				throw;
			}

		}

		public virtual double GetFQ()
		{
			uint temp =0;
			return GetFQ(0, ref temp);
		}
		public virtual double GetFQ(int phase)
		{
			uint temp =0;
			return GetFQ(phase, ref temp);
		}
		public virtual double GetFQ(ref uint reg_data)
		{
			return GetFQ(0, ref reg_data);
		}
		/// <summary>
		/// Reads FQ_ADDR[phase] with the GetLF two-read scheme.
		/// </summary>
		public virtual double GetFQ(int phase, ref uint retu)
		{
			try
			{
				double retd = 0;
				int address = FQ_ADDR[phase];
				if(myStream != null)
				{
					myStream.Write(myID + string.Format(".GetFQ({0});\n", phase));
				}
				if(!GetRegister(address, ref retu))
				{	
					return 0;
				}
				if(!GetRegister(address, ref retd))
				{
					return 0;
				}
                return retd;
			}
			catch
			{
				throw;
			}

		}

		public virtual double GetFS()
		{
			uint temp =0;
			return GetFS(0, ref temp);
		}
		public virtual double GetFS(int phase)
		{
			uint temp =0;
			return GetFS(phase, ref temp);
		}
		public virtual double GetFS(ref uint reg_data)
		{
			return GetFS(0, ref reg_data);
		}
		/// <summary>
		/// Reads FS_ADDR[phase] with the GetLF two-read scheme.
		/// </summary>
		public virtual double GetFS(int phase, ref uint retu)
		{
			try
			{
				double retd = 0;
				int address = FS_ADDR[phase];
				if(myStream != null)
				{
					myStream.Write(myID + string.Format(".GetFS({0});\n", phase));
				}
				if(!GetRegister(address, ref retu))
				{	
					return 0;
				}
				if(!GetRegister(address, ref retd))
				{
					return 0;
				}
                return retd;
			}
			catch
			{
				throw;
			}

		}

		public virtual double GetEV()
		{
			uint temp =0;
			return GetEV(0, ref temp);
		}
		public virtual double GetEV(int phase)
		{
			uint temp =0;
			return GetEV(phase, ref temp);
		}
		public virtual double GetEV(ref uint reg_data)
		{
			return GetEV(0, ref reg_data);
		}
		/// <summary>
		/// Reads EV_ADDR[phase] with the GetLF two-read scheme.
		/// </summary>
		public virtual double GetEV(int phase, ref uint retu)
		{
			try
			{
				double retd = 0;
				int address = EV_ADDR[phase];
				if(myStream != null)
				{
					myStream.Write(myID + string.Format(".GetEV({0});\n", phase));
				}
				if(!GetRegister(address, ref retu))
				{	
					return 0;
				}
				if(!GetRegister(address, ref retd))
				{
					return 0;
				}
                return retd;
			}
			catch
			{
				throw;
			}

		}

		public virtual double GetEI()
		{
			uint temp =0;
			return GetEI(0, ref temp);
		}
		public virtual double GetEI(int phase)
		{
			uint temp =0;
			return GetEI(phase, ref temp);
		}
		public virtual double GetEI(ref uint reg_data)
		{
			return GetEI(0, ref reg_data);
		}

		/// <summary>
		/// Reads EI_ADDR[phase] with the GetLF two-read scheme; retu keeps the raw hex value from
		/// the first read.
		/// </summary>
		public virtual double GetEI(int phase, ref uint retu)
		{
			try
			{
				double retd = 0;
				int address = EI_ADDR[phase];
				if(myStream != null)
				{
					myStream.Write(myID + string.Format(".GetEI({0});\n", phase));
				}
				if(!GetRegister(address, ref retu))
				{
					return 0;
				}

				if(!GetRegister(address, ref retd))
				{
					return 0;
				}
                return retd;
			}
			catch
			{
				throw;
			}

		}

		public virtual double GetEP()
		{
			uint temp =0;
			return GetEP(0, ref temp);
		}
		public virtual double GetEP(int phase)
		{
			uint temp =0;
			return GetEP(phase, ref temp);
		}
		public virtual double GetEP(ref uint reg_data)
		{
			return GetEP(0, ref reg_data);
		}
		/// <summary>
		/// Reads EP_ADDR[phase] with the GetLF two-read scheme.
		/// </summary>
		public virtual double GetEP(int phase, ref uint retu)
		{
			try
			{
				double retd = 0;
				int address = EP_ADDR[phase];
				if(myStream != null)
				{
					myStream.Write(myID + string.Format(".GetEP({0});\n", phase));
				}
				if(!GetRegister(address, ref retu))
				{	
					return 0;
				}
				if(!GetRegister(address, ref retd))
				{	
					return 0;
				}
                return retd;
			}
			catch
			{
				throw;
			}
		}

		public virtual double GetEQ()
		{
			uint temp =0;
			return GetEQ(0, ref temp);
		}
		public virtual double GetEQ(int phase)
		{
			uint temp =0;
			return GetEQ(phase, ref temp);
		}
		public virtual double GetEQ(ref uint reg_data)
		{
			return GetEQ(0, ref reg_data);
		}
		/// <summary>
		/// Reads EQ_ADDR[phase] with the GetLF two-read scheme.
		/// </summary>
		public virtual double GetEQ(int phase, ref uint retu)
		{
			try
			{
				double retd = 0;
				int address = EQ_ADDR[phase];
				if(myStream != null)
				{
					myStream.Write(myID + string.Format(".GetEQ({0});\n", phase));
				}
				if(!GetRegister(address, ref retu))
				{
					return 0;
				}
				if(!GetRegister(address, ref retd))
				{
					return 0;
				}
                return retd;
			}
			catch
			{
				throw;
			}
		}

		public virtual double GetES()
		{
			uint temp =0;
			return GetES(0, ref temp);
		}
		public virtual double GetES(int phase)
		{
			uint temp =0;
			return GetES(phase, ref temp);
		}
		public virtual double GetES(ref uint reg_data)
		{
			return GetES(0, ref reg_data);
		}
		/// <summary>
		/// Reads ES_ADDR[phase] with the GetLF two-read scheme; like every getter here, it returns
		/// 0 when either read fails.
		/// </summary>
		public virtual double GetES(int phase, ref uint retu)
		{
			try
			{
				double retd = 0;
				int address = ES_ADDR[phase];
				if(myStream != null)
				{
					myStream.Write(myID + string.Format(".GetES({0});\n", phase));
				}
				if(!GetRegister(address, ref retu))
				{
					return 0;
				}
				if(!GetRegister(address, ref retd))
				{
					return 0;
				}
                return retd;
			}
			catch
			{
				throw;
			}
		}
	}
}
