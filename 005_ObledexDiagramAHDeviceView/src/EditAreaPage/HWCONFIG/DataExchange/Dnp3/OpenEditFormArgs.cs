/*
 * Bundles the node, module, DNP3 exchange table, the row being edited and a UI state into one
 * object whose values are set once in the constructor and then only read through get-only
 * properties.
 */
using SolsaVel.Common.Utility;
using SolsaVel.Common.Interface.Communication;
using SolsaVel.Network.Structure;
using SolsaVel.Network.DeviceBase;

namespace Obledex.Diagram.AH.DeviceView.EditAreaPage.HWCONFIG.DataExchange.Dnp3
{
    internal sealed class OpenEditFormArgs
    {
        public OpenEditFormArgs(NodeInfoShell nodeInfoShell, ModuleBase moduleBase, IDnp3DataExchangeTable table, IDnp3DataExchangeInfo editRow, UiState uiState)
        {
            NodeInfoShell = nodeInfoShell;
            ModuleBase = moduleBase;
            Table = table;
            EditRow = editRow;
            UiState = uiState;
        }

        public NodeInfoShell NodeInfoShell { get; }
        public ModuleBase ModuleBase { get; }
        public IDnp3DataExchangeTable Table { get; }
        /// <summary>
        /// The row is stored as passed; nothing here checks that it belongs to Table.
        /// </summary>
        public IDnp3DataExchangeInfo EditRow { get; }
        public UiState UiState { get; }
    }
}
