using System.Collections.Generic;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Utility.Option;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// The ladder model the print preview renders: copies of the chosen networks, drawn with the symbol mode
    /// the editor had when printing started.
    /// </summary>
    public class LadderPrintCanvasData : GraphicProgCanvasData
    {
        /// <summary>The editor's symbol mode, kept for the whole print job.</summary>
        public SYMBOL_MODE SymbolModeSet { get; set; }

        public override SYMBOL_MODE SymbolMode
        {
            get { return SymbolModeSet; }
        }

        /// <summary>Adds a printing copy of each network, in order.</summary>
        public void AddClonedNetworks(IEnumerable<NetworkCanvasData> networks)
        {
            foreach (NetworkCanvasData network in networks)
            {
                NetworkCanvasData clone;
                if (network.TryCloneNetworkForPrinting(this, out clone))
                    AddNetwork(clone);
            }
        }
    }
}
