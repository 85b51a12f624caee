/*
 * Receives events from the COM routing tree control through the _DRoutingTreeEvents interface and
 * passes each one to the owning AxRoutingTree wrapper. Each handler wraps the incoming id in a
 * matching event object and calls the parent's Raise method. It passes the parent as sender, so
 * subscribers see the wrapper rather than this sink. The parent reference given at construction is
 * the only state kept.
 */
using System;
using System.Windows.Forms;
using AxHost = System.Windows.Forms.AxHost;

namespace AxRoutingTreeLib
{
	/// <summary>
	/// This class implements a mechanism to multicast each 
	/// event on this control incapsulated from events coming
	/// from COM control adapted.
	/// </summary>
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
  	public class AxRoutingTreeEventMulticaster : RoutingTreeLib._DRoutingTreeEvents
	{
    /// <summary>
    /// The wrapper whose Raise methods receive every forwarded event. It is set once in the
    /// constructor.
    /// </summary>
    private AxRoutingTree parent;

    public AxRoutingTreeEventMulticaster(AxRoutingTree parent)
    {
      this.parent = parent;
    }

		
		public virtual void SelChanged(uint id)
		{
			_DRoutingTreeEvents_SelChangedEvent e = new _DRoutingTreeEvents_SelChangedEvent(id);
			parent.RaiseOnSelChanged(parent, e);
		}


		public virtual void DoubleClick(uint id)
		{
			_DRoutingTreeEvents_DoubleClickEvent e = new _DRoutingTreeEvents_DoubleClickEvent(id);
			parent.RaiseOnDoubleClickEvent(parent, e);
		}


		/// <summary>
		/// The control sends no id with Add, so subscribers get an empty EventArgs.
		/// </summary>
		public virtual void Add()
		{
			EventArgs e = new EventArgs();
			parent.RaiseOnAdd(parent, e);
		}


		public virtual void Delete(uint id)
		{
			_DRoutingTreeEvents_DeleteEvent e = new _DRoutingTreeEvents_DeleteEvent(id);
			parent.RaiseOnDelete(parent, e);
		}


		public virtual void Duplicate(uint id)
		{
			_DRoutingTreeEvents_DuplicateEvent e = new _DRoutingTreeEvents_DuplicateEvent(id);
			parent.RaiseOnDuplicate(parent, e);
		}


		public virtual void DisplayConfig(uint id)
		{
			_DRoutingTreeEvents_DisplayConfigEvent e = new _DRoutingTreeEvents_DisplayConfigEvent(id);
			parent.RaiseOnDisplayConfig(parent, e);
		}


		public virtual void SimulatorStart(uint id)
		{
			_DRoutingTreeEvents_SimulatorStartEvent e = new _DRoutingTreeEvents_SimulatorStartEvent(id);
			parent.RaiseOnSimulatorStart(parent, e);
		}

		
		/// <summary>
		/// The id passes into the event object unchanged, as in the other handlers.
		/// </summary>
		public virtual void SimulatorStop(uint id)
		{
			_DRoutingTreeEvents_SimulatorStopEvent e = new _DRoutingTreeEvents_SimulatorStopEvent(id);
			parent.RaiseOnSimulatorStop(parent, e);
		}

  }	
	
}  
