using SolsaVel.Network.Structure;
using System;

namespace SolsaVel.Network.Operator
{
	public class NodeOperatorNode
	{
		NodeInfoBase _nodeInfo;
		internal NodeOperatorNode(NodeInfoBase nodeInfo) { _nodeInfo=nodeInfo; }
		public INodeInfoNotify NodeInfoNotify { get { return _nodeInfo; } }
		/// <summary>
		/// Gets Node Id
		/// </summary>
		public Guid NodeId => _nodeInfo.Id;
		/// <summary>
		/// Gets Node Name.
		/// If node is not available Name is empty
		/// </summary>
		public string NodeName 
		{ 
			get 
			{
				// Whitespace-only names are treated as no name, so callers never get blanks back.
				if (string.IsNullOrWhiteSpace(_nodeInfo.Name)) return string.Empty;
				return _nodeInfo.Name;
			} 
		}
		/// <summary>
		/// Gets Node product type.
		/// If node is not available product type is empty
		/// </summary>
		public string NodeProductType 
		{
			get
			{
				// The product type is blanked whenever the node has no name, even if the type
				// itself is set.
				if (string.IsNullOrWhiteSpace(_nodeInfo.Name)) return string.Empty;
				return _nodeInfo.Type;
			}
		}
		/// <summary>
		/// Gest node is master in project.
		/// </summary>
		public bool IsMasterNode()
		{
			return _nodeInfo.IsMaster;
		}
		/// <summary>
		/// Get Node information
		/// </summary>
		public INodeInfo GetNodeInfo()
		{
			// Null when the node info does not implement INodeInfo.
			return this._nodeInfo as INodeInfo;
		}
		/// <summary>
		/// Clear Module include FCU.
		/// </summary>
		public void ClearNode()
		{
			// The true argument makes clearing include the function card unit as well as the
			// ordinary modules.
			_nodeInfo.ClearAllModule(true);
		}
	}
}
