using System;
using System.Windows.Forms;

namespace AxRoutingTreeLib
{
	/// <summary>
	/// Windows Forms host of the RoutingTree ActiveX control: forwards the calls to the control and
	/// raises its events through AxRoutingTreeEventMulticaster.
	/// </summary>
	[AxHost.Clsid("{21472a03-e2f3-49f5-b6e9-0c9be7beeb35}")]
	public class AxRoutingTree : AxHost
	{
		private RoutingTreeLib._DRoutingTree ocx;
		private AxRoutingTreeEventMulticaster eventMulticaster;
		private AxHost.ConnectionPointCookie cookie;

		public AxRoutingTree() : base("21472a03-e2f3-49f5-b6e9-0c9be7beeb35")
		{
		}

		/// <summary>
		/// The scan mode of the tree; the control publishes it by name only.
		/// </summary>
		public int Mode
		{
			get
			{
				return (int)this.ocx.GetType().InvokeMember("Mode", System.Reflection.BindingFlags.GetProperty, null, this.ocx, null);
			}
			set
			{
				this.ocx.GetType().InvokeMember("Mode", System.Reflection.BindingFlags.SetProperty, null, this.ocx, new object[] { value });
			}
		}

		public virtual bool Open()
		{
			return this.ocx.Open();
		}

		public virtual void Close(bool bSave)
		{
			this.ocx.Close(bSave);
		}

		public virtual string GetSelection()
		{
			return this.ocx.GetSelection();
		}

		public virtual bool SetSelection(string bstrPath)
		{
			return this.ocx.SetSelection(bstrPath);
		}

		public virtual string GetProductFWVer()
		{
			return this.ocx.GetProductFWVer();
		}

		public virtual string GetProductCode()
		{
			return this.ocx.GetProductCode();
		}

		public virtual string GetParentFWVer()
		{
			return this.ocx.GetParentFWVer();
		}

		public virtual string GetParentCode()
		{
			return this.ocx.GetParentCode();
		}

		protected override void CreateSink()
		{
			this.eventMulticaster = new AxRoutingTreeEventMulticaster(this);
			this.cookie = new AxHost.ConnectionPointCookie(this.ocx, this.eventMulticaster, typeof(RoutingTreeLib._DRoutingTreeEvents));
		}

		protected override void DetachSink()
		{
			if (this.cookie != null)
			{
				this.cookie.Disconnect();
				this.cookie = null;
			}
		}

		protected override void AttachInterfaces()
		{
			this.ocx = (RoutingTreeLib._DRoutingTree)this.GetOcx();
		}

		public event EventHandler<_DRoutingTreeEvents_SelChangedEvent> SelChanged;

		internal void RaiseOnSelChanged(object sender, _DRoutingTreeEvents_SelChangedEvent e)
		{
			this.SelChanged?.Invoke(sender, e);
		}

		public event EventHandler<_DRoutingTreeEvents_DoubleClickEvent> DoubleClick;

		internal void RaiseOnDoubleClickEvent(object sender, _DRoutingTreeEvents_DoubleClickEvent e)
		{
			this.DoubleClick?.Invoke(sender, e);
		}

		public event EventHandler Add;

		internal void RaiseOnAdd(object sender, EventArgs e)
		{
			this.Add?.Invoke(sender, e);
		}

		public event EventHandler<_DRoutingTreeEvents_DeleteEvent> Delete;

		internal void RaiseOnDelete(object sender, _DRoutingTreeEvents_DeleteEvent e)
		{
			this.Delete?.Invoke(sender, e);
		}

		public event EventHandler<_DRoutingTreeEvents_DuplicateEvent> Duplicate;

		internal void RaiseOnDuplicate(object sender, _DRoutingTreeEvents_DuplicateEvent e)
		{
			this.Duplicate?.Invoke(sender, e);
		}

		public event EventHandler<_DRoutingTreeEvents_DisplayConfigEvent> DisplayConfig;

		internal void RaiseOnDisplayConfig(object sender, _DRoutingTreeEvents_DisplayConfigEvent e)
		{
			this.DisplayConfig?.Invoke(sender, e);
		}

		public event EventHandler<_DRoutingTreeEvents_SimulatorStartEvent> SimulatorStart;

		internal void RaiseOnSimulatorStart(object sender, _DRoutingTreeEvents_SimulatorStartEvent e)
		{
			this.SimulatorStart?.Invoke(sender, e);
		}

		public event EventHandler<_DRoutingTreeEvents_SimulatorStopEvent> SimulatorStop;

		internal void RaiseOnSimulatorStop(object sender, _DRoutingTreeEvents_SimulatorStopEvent e)
		{
			this.SimulatorStop?.Invoke(sender, e);
		}
	}

	public class _DRoutingTreeEvents_SelChangedEvent : EventArgs
	{
		public uint id;

		public _DRoutingTreeEvents_SelChangedEvent(uint id)
		{
			this.id = id;
		}
	}

	public class _DRoutingTreeEvents_DoubleClickEvent : EventArgs
	{
		public uint id;

		public _DRoutingTreeEvents_DoubleClickEvent(uint id)
		{
			this.id = id;
		}
	}

	public class _DRoutingTreeEvents_DeleteEvent : EventArgs
	{
		public uint id;

		public _DRoutingTreeEvents_DeleteEvent(uint id)
		{
			this.id = id;
		}
	}

	public class _DRoutingTreeEvents_DuplicateEvent : EventArgs
	{
		public uint id;

		public _DRoutingTreeEvents_DuplicateEvent(uint id)
		{
			this.id = id;
		}
	}

	public class _DRoutingTreeEvents_DisplayConfigEvent : EventArgs
	{
		public uint id;

		public _DRoutingTreeEvents_DisplayConfigEvent(uint id)
		{
			this.id = id;
		}
	}

	public class _DRoutingTreeEvents_SimulatorStartEvent : EventArgs
	{
		public uint id;

		public _DRoutingTreeEvents_SimulatorStartEvent(uint id)
		{
			this.id = id;
		}
	}

	public class _DRoutingTreeEvents_SimulatorStopEvent : EventArgs
	{
		public uint id;

		public _DRoutingTreeEvents_SimulatorStopEvent(uint id)
		{
			this.id = id;
		}
	}
}
