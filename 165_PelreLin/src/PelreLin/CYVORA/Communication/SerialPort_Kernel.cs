/*
 * Drives a Windows serial port through the Win32 communications API (CreateFile, SetCommState,
 * ReadFile/WriteFile) instead of System.IO.Ports, while still taking the System.IO.Ports enums.
 * Settings live in properties and public flag fields until Open builds a DCB and COMMTIMEOUTS from
 * them; after that, the BaudRate, DataBits, Parity and StopBits setters re-apply the kept DCB at
 * once. Send and Read are blocking calls on the port handle. Each one adds a timed LogStruct to a
 * queue, and GetLogData drains that queue. SendAndRecv chains a send, an optional delay and a
 * read, and Close or the finalizer releases the handle.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

using PInvokeSerialPort;
using PInvokeSerialPort.Win32PInvoke;
using static PInvokeSerialPort.Win32PInvoke.Win32Com;
using Handshake = System.IO.Ports.Handshake;



namespace PelreLin.CYVORA.Communication
{
	///<summary>
	///     Represents a serial port resource.
	///</summary>
	public partial class SerialPort_Kernel : ISerialPort
	{
		#region ISerialPort
		///<summary>
		///     Initializes a new instance of the <see cref="SerialPort_Kernel"/> class.
		///</summary>
		public SerialPort_Kernel()
		{
			// The port is closed at this point, so these setters only store their values; they
			// reach the device at Open. PortName stays unset, so it must be assigned before Open.
			BaudRate = 9600;
			_isOpen = false;
			Parity = Parity.None;
			DataBits = 8;
			StopBits = StopBits.One;
			InitSetting();
		}

		///<summary>
		///     Initializes a new instance of the <see cref="SerialPort_Kernel"/> class.
		///</summary>
		///<param name="portName">The port to use (for example, COM1).</param>
		///<param name="baudRate">Baud Rate.</param>
		///<param name="parity">One of the <see cref="Parity"/> values.</param>
		///<param name="dataBits">Data Bits.</param>
		///<param name="stopBits">One of the <see cref="StopBits"/> values.</param>
		public SerialPort_Kernel(string portName, int baudRate, Parity parity, int dataBits, System.IO.Ports.StopBits stopBits)
		{
			// InitSetting runs first here so the log queue and both 1000 ms timeouts exist before
			// the port settings are assigned.
			InitSetting();
			PortName = portName;
			BaudRate = baudRate;
			Parity = parity;
			DataBits = dataBits;
			StopBits = stopBits;
		}

		/// <summary>
		/// Replaces the log queue, which drops any entries not yet fetched, and resets both
		/// timeouts to 1000 ms. Open reads those timeouts when it fills COMMTIMEOUTS.
		/// </summary>
		public void InitSetting()
		{
			LogStructList = new ConcurrentQueue_MaxCount<LogStruct>();
			ReadTimeout = 1000;
			WriteTimeout = 1000;
			EnableLog = true;
		}		

		///<summary>
		///Opens a port.
		///</summary>
		public void Open()
		{
			COMMTIMEOUTS cto = new COMMTIMEOUTS();
			OVERLAPPED ovlw = new OVERLAPPED();

			// A second Open on an open port does nothing, which keeps the existing handle and the
			// unmanaged block in place.
			if (_isOpen)
				return;

			// The device-namespace prefix turns e.g. COM12 into a device path. Share mode 0 asks
			// for exclusive access, and no overlapped flag is passed, so every read and write on
			// this handle blocks.
			_hPort = Win32Com.CreateFile("\\\\.\\" + PortName, GENERIC_READ | GENERIC_WRITE, 0, IntPtr.Zero, OPEN_EXISTING, 0x80 /* FILE_ATTRIBUTE_NORMAL */, IntPtr.Zero);

			// A failed CreateFile raises no exception: both the access-denied case and other
			// errors leave _isOpen false, so callers must check IsOpen.
			if (_hPort == (IntPtr)INVALID_HANDLE_VALUE)
			{//error open port;please check comport number
				if (Marshal.GetLastWin32Error() == ERROR_ACCESS_DENIED)
				{
					return;
				}
			}
			else
			{
				// _isOpen is set before the settings are applied, so if a ThrowException below
				// fires, the handle still counts as open and Close can release it.
				_isOpen = true;

				// With the interval and multipliers at 0, a read waits at most ReadTimeout ms in
				// total, whatever the length. For example, asking for 10 bytes when only 4 arrive
				// returns 4 bytes after about 1000 ms.
				cto.ReadIntervalTimeout = 0;
				cto.ReadTotalTimeoutConstant = ReadTimeout;
				cto.ReadTotalTimeoutMultiplier = 0;
				cto.WriteTotalTimeoutConstant = WriteTimeout;
				cto.WriteTotalTimeoutMultiplier = 0;

#region com Port Setting
				// Parity checking is switched on only for Odd or Even. The Parity cast below
				// relies on None, Odd, Even, Mark and Space having the same numbers as the Win32
				// parity codes.
				portDcb.Init(Parity == Parity.Odd || Parity == Parity.Even, TxFlowCts, TxFlowDsr, (int)UseDtr, RxGateDsr, !TxWhenRxXoff, TxFlowX, RxFlowX, (int)UseRts);
				portDcb.BaudRate = BaudRate;
				portDcb.ByteSize = (byte)DataBits;
				portDcb.Parity = (byte)Parity;

				// StopBits.None is rejected.
				if (StopBits == System.IO.Ports.StopBits.One)
					portDcb.StopBits = STOPBITS_ONESTOPBIT;
				else if (StopBits == System.IO.Ports.StopBits.OnePointFive)
					portDcb.StopBits = STOPBITS_ONE5STOPBITS;
				else if (StopBits == System.IO.Ports.StopBits.Two)
					portDcb.StopBits = STOPBITS_TWOSTOPBITS;
				else
					ThrowException("StopBits Can't be None");

				// RxHighWater and RxLowWater (2048 and 512 by default) become the XOFF and XON
				// limits. Below, SetupComm runs only when a queue size is non-zero, so zero keeps
				// the driver's own buffer sizes.
				portDcb.XoffChar = (byte)XoffChar;
				portDcb.XonChar = (byte)XonChar;
				portDcb.XoffLim = (short)RxHighWater;
				portDcb.XonLim = (short)RxLowWater;

				// allocate more space for recieve buffer
				if (RxQueue != 0 || TxQueue != 0)
					if (!Win32Com.SetupComm(_hPort, (uint)RxQueue, (uint)TxQueue))
						ThrowException("Bad queue settings"); 
#endregion

				if (!Win32Com.SetCommState(_hPort, ref portDcb))
					ThrowException("Bad com settings"); 
				if (!Win32Com.SetCommTimeouts(_hPort, ref cto))
					ThrowException("Bad timeout settings"); 

				// A state value of 0 or 1 follows the configured DTR/RTS mode. Modes other than
				// None and Online leave the earlier value, and 2 is the value held while closed.
				_stateBrk = 0;

				if (UseDtr == HsOutput.None)
					_stateDtr = 0;
				if (UseDtr == HsOutput.Online)
					_stateDtr = 1;
				if (UseRts == HsOutput.None)
					_stateRts = 0;
				if (UseRts == HsOutput.Online)
					_stateRts = 1;

				_checkSends = CheckAllSends;

				ovlw.Offset = 0;
				ovlw.OffsetHigh = 0;
				// When CheckAllSends is set, the overlapped block carries the write event's
				// handle; otherwise it has no event.
				ovlw.hEvent = _checkSends ? _writeEvent.SafeWaitHandle.DangerousGetHandle() : IntPtr.Zero;

				// The overlapped block is copied into unmanaged memory that stays allocated while
				// the port is open and is freed in InternalClose.
				_ptrUwo = Marshal.AllocHGlobal(Marshal.SizeOf(ovlw));
				Marshal.StructureToPtr(ovlw, _ptrUwo, true);

				_writeCount = 0;
			}
		}

		public void Close()
		{
			// Only an open port is closed. The flag reset at the end lets Dispose and the
			// finalizer both call Close without closing the handle twice.
			if (_isOpen)
			{
				_auto = false;

				// BeforeClose is a virtual hook that runs while the handle is still valid.
				BeforeClose(false);

				InternalClose();

				_isOpen = false;
				_rxException = null;
			}
		}

		private void InternalClose()
		{			
			// Pending I/O is cancelled before the handle is closed. Neither result is checked, and
			// the line state values return to 2.
			var r = Win32Com.CancelIo(_hPort);
			var r2 = Win32Com.CloseHandle(_hPort);
			if (_ptrUwo != IntPtr.Zero)
				Marshal.FreeHGlobal(_ptrUwo);
			_stateRts = 2; _stateDtr = 2; _stateBrk = 2;
		}

		public void DiscardInBuffer()
		{
			// Aborts pending reads and empties the driver's input queue. A failed purge is
			// ignored.
			if(!Win32Com.PurgeComm(_hPort, PURGE_RXABORT | PURGE_RXCLEAR))
			{
			}
		}

		public void DiscardOutBuffer()
		{
			if (!Win32Com.PurgeComm(_hPort, PURGE_TXABORT | PURGE_TXCLEAR))
			{
			}
		}

		public void Dispose()
		{
			Close();
		}

		~SerialPort_Kernel()
		{
			Close();
		}

		public void Send(byte[] data)
		{
			// A send on a closed port returns without writing and without a log entry.
			if (!_isOpen) return;

			DateTime start = DateTime.Now;
			LogStruct log = new LogStruct() { Start = start, LogType = LogType.Send };

			uint r;
			// With no overlapped pointer this write blocks, bounded by WriteTimeout. The byte
			// count in r is not compared with data.Length, so a partial write is still logged as
			// "Send Pass".
			if (Win32Com.WriteFile(_hPort, data, (uint)data.Length, out r, IntPtr.Zero))
			{	//write success
				log.Status = "Send Pass";
				log.Data = data;
			}
			else
			{	//write fail
				log.Status = "Send Error";
				int errorCode = Marshal.GetLastWin32Error();
				log.Info = "Error Code:" + errorCode;
			}

			DateTime end = DateTime.Now;
			log.End = end;

			LogStructList.Enqueue(log);
		}

		/// <summary>
		/// 讀取指定長度資料
		/// </summary>
		/// <param name="readBuf"></param>
		/// <param name="length">指定要讀取的長度</param>
		/// <returns></returns>
		public Status Read(byte[] readBuf, int length)
		{
			// A null buffer is replaced by a local one, so the bytes reach only the log and the
			// caller gets just the Status. A non-null buffer must hold at least length bytes.
			if (readBuf == null) readBuf = new byte[length];

			LogStruct log = new LogStruct();
			Status ret = Status.Pass;
			log.LogType = LogType.Recv;
			log.Start = DateTime.Now;

			bool r;
			uint c;

			r = Win32Com.ReadFile(_hPort, readBuf, (uint)length, out c, IntPtr.Zero);

			log.End = DateTime.Now;

			if (r)
			{	//read success
				// A successful read that returns fewer bytes than asked for means the total
				// timeout ran out. Only the c bytes actually received are logged.
				if (c < length)  //is timeout
				{
					log.Info = "Read Timeout";
					ret = Status.Timeout;

					log.Data = readBuf.Take((int)c);
				}
				else
				{
					log.Info = "Read Pass";
					ret = Status.Pass;
					log.Data = readBuf;
				}
			}
			else
			{	//read fail
				int errorCode = Marshal.GetLastWin32Error();
				log.Info = "Read Error Code:" + errorCode;
				ret = Status.Exception;
			}

			LogStructList.Enqueue(log);
			return ret;
		}

		public (Status status, byte[] readBuf) Recv(int readSize, int pollingDelay = 0)
		{
			// A new buffer of exactly readSize bytes is passed to Read, which fills it in place.
			// The buffer is returned whatever the status, so on Timeout only its first bytes are
			// meaningful.
			byte[] readBuf = new byte[readSize];
			return (Read(readBuf, readSize), readBuf);
		}

		public Status SendAndRecv(byte[] sendData, int readSize, out byte[] readBuf, int delayAfterSend = 0, int readPollingDelay = 0)
		{
			readBuf = null;
			if (_isOpen)
			{
				Send(sendData);

				// readSize -1 means send only: the method returns Pass, and readBuf stays null.
				if (readSize == -1)
				{
					return Status.Pass;
				}
				else
				{
					Utils.Sleep(delayAfterSend);

					// readSize 0 means read whatever is queued after the delay. If nothing is
					// queued, a zero-length read returns at once with 0 bytes and Status.Pass.
					if (readSize == 0)
						readSize = BytesToRead;

					var received = Recv(readSize, readPollingDelay);
					readBuf = received.readBuf;
					return received.status;
				}
			}
			else
			{
				// On a closed port nothing is sent and Exception is returned.
				return Status.Exception;
			}
		}

		public List<LogStruct> GetLogData()
		{
			// A snapshot is taken and the queue is replaced, so each entry is returned by one call
			// only.
			List<LogStruct> list = LogStructList.ToList();
			LogStructList = new ConcurrentQueue_MaxCount<LogStruct>();
			return list;
		}

		protected virtual bool AfterOpen()
		{
			return true;
		}

		protected virtual void BeforeClose(bool error)
		{
		}

		protected void ThrowException(string reason)
		{
			throw new CommPortException(reason);
		}

		protected bool GetQueueStatus(out COMSTAT stat)
		{
			if(!_isOpen)
			{
				stat = new COMSTAT();
				return false;
			}
			else
			{
				uint status;

				// ClearCommError fills COMSTAT with the queue counts, e.g. cbInQue, and also
				// clears the port's error state.
				if(Win32Com.ClearCommError(_hPort, out status, out stat))
				{
					return true;
				}
				else
					return false;
			}
		}
		#endregion

		#region Public Property
		public int BaudRate
		{
			get { return _baudRate; }
			set
			{
				
				// On an open port the kept DCB is changed and re-applied at once. The backing
				// field changes only after SetCommState succeeds.
				if (_isOpen)
				{
					portDcb.BaudRate = value;
					if (!Win32Com.SetCommState(_hPort, ref portDcb))
						ThrowException("Bad Baudrate settings");
					_baudRate = value;
				}

				else
					_baudRate = value;
			}
		}

		/// <summary>
		/// Returns 0 when the port is closed or the status query fails, so callers cannot tell
		/// those cases from an empty queue.
		/// </summary>
		public int BytesToRead
		{
			get
			{
				if (!_isOpen)
					return 0;        
				COMSTAT stat = new COMSTAT();
				if (GetQueueStatus(out stat))
				{
					return (int)stat.cbInQue;
				}
				else
					return 0;
			}
		}

		public int BytesToWrite { get; }

		public bool IsOpen
		{
			get { return _isOpen; }
		}

		public int DataBits
		{
			get { return _dataBits; }
			set
			{
				if (_isOpen)
				{
					portDcb.ByteSize = (byte)value;
					if (!Win32Com.SetCommState(_hPort, ref portDcb))
						ThrowException("Bad DataBits settings");
					_dataBits = value;
				}
				else
					_dataBits = value;
			}
		}

		public Parity Parity
		{
			get { return _parity; }
			set
			{
				if (_isOpen)
				{
					portDcb.Parity = (byte)value;
					if (!Win32Com.SetCommState(_hPort, ref portDcb))
						ThrowException("Bad Parity settings");
					_parity = value;
				}
				else
					_parity = value;
			}
		}
		public string PortName { get; set; }

		public int ReadBufferSize { get; set; }

		public int ReadTimeout { get; set; }

		public StopBits StopBits
		{
			get { return _stopBits; }
			set
			{
				// On an open port StopBits.None throws at once. On a closed port it is stored and
				// then throws from Open.
				if (_isOpen)
				{
					if (value == System.IO.Ports.StopBits.One)
						portDcb.StopBits = STOPBITS_ONESTOPBIT;
					else if (value == System.IO.Ports.StopBits.OnePointFive)
						portDcb.StopBits = STOPBITS_ONE5STOPBITS;
					else if (value == System.IO.Ports.StopBits.Two)
						portDcb.StopBits = STOPBITS_TWOSTOPBITS;
					else
						ThrowException("StopBits Can't be None");

					if (!Win32Com.SetCommState(_hPort, ref portDcb))
						ThrowException("Bad StopBits settings");
					_stopBits = value;
				}
				else
					_stopBits = value;
			}
		}

		public int WriteBufferSize { get; set; }

		public int WriteTimeout { get; set; }
		#endregion

		#region Data Member
		/// <summary>
		/// Send and Read add an entry for each call here, and GetLogData swaps the queue out.
		/// </summary>
		ConcurrentQueue_MaxCount<LogStruct> LogStructList;
		public bool EnableLog;

		IntPtr _ptrUwo = IntPtr.Zero;
		IntPtr _hPort;
		bool _checkSends = true;
		readonly ManualResetEvent _writeEvent = new ManualResetEvent(false);
		Thread _rxThread;

		bool _auto;
		Exception _rxException;
		bool _rxExceptionReported;

		int _stateRts = 2;
		int _stateDtr = 2;
		int _stateBrk = 2;

		int   _writeCount;
		int _baudRate;
		int _dataBits = 8;
		int _baudrate;
		bool _isOpen;
		Parity _parity;
		StopBits _stopBits;

/// <summary>
/// One DCB is kept for the port's lifetime so each property setter can change one field and
/// re-apply the whole state.
/// </summary>
DCB portDcb = new DCB();

		public bool TxFlowCts;
		public bool TxFlowDsr;
		public bool TxFlowX;
		public bool RxGateDsr;
		public bool RxFlowX;
		/// <summary>
		/// The inverse of this flag is passed to the DCB in Open.
		/// </summary>
		public bool TxWhenRxXoff = true;
		public HsOutput UseRts = HsOutput.None;
		public HsOutput UseDtr = HsOutput.None;
		public ASCII XonChar = ASCII.DC1;
		public ASCII XoffChar = ASCII.DC3;
		public int RxHighWater = 2048;
		public int RxLowWater = 512;
		public bool CheckAllSends = true;
		public int SendTimeoutMultiplier;
		public int SendTimeoutConstant;
		public int RxQueue;
		public int TxQueue;
		public bool AutoReopen;
		#endregion

		#region for .net SerialPort, force to set to false
		private Handshake _handShake;
		/// <summary>
		/// Only None and XOnXOff change the flow-control fields; any other value is only stored.
		/// Those fields are read in Open, so a change on an open port takes effect only after
		/// reopening.
		/// </summary>
		public Handshake Handshake
		{
			get { return _handShake; }
			set
			{
				_handShake = value;
				switch (_handShake)
				{
					case Handshake.None:
						TxFlowCts = false;           // if ON, send slow (wait for RTS)
						TxFlowDsr = false;           // if ON, send slow (wait for DSR)
						TxFlowX = false;
						RxFlowX = false;

						UseRts = HsOutput.Online;
						UseDtr = HsOutput.Online;
						TxWhenRxXoff = true;

						RxGateDsr = false;
						break;

					case Handshake.XOnXOff:
						TxFlowCts = false;
						TxFlowDsr = false;
						TxFlowX = true;
						RxFlowX = true;
						UseRts = HsOutput.Online;
						UseDtr = HsOutput.Online;
						TxWhenRxXoff = true;
						RxGateDsr = false;
						XonChar = ASCII.DC1;
						XoffChar = ASCII.DC3;
						break;
				}
			}
		}
		#endregion
	}
}
