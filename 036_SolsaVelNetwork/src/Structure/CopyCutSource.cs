/*
 * Records what a copy or cut took: a building block, an optional module, a function-card slot
 * type, and where the operation started. PasteButtonEnabled checks these to decide whether a paste
 * may proceed. Clear puts everything back to its empty state, and the constructor calls it so a
 * new instance starts empty.
 */
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Define.Enum;

namespace SolsaVel.Network.Structure
{
    public sealed class CopyCutSource
    {
        public CopyCutSource()
        {
            Clear();
        }

        public bool IsCut { get; set; }

        public SourceFrom DataSourceFrom { get; set; }

        public BuildingBlock Element { get; set; }

        public ModuleInfo ModuleInfo { get; set; }

        public FunctionCardSlotType FunctionCardSlotType { get; set; }

        public enum SourceFrom
        {
            None,

            /// <summary>
            /// 模組本身發動
            /// </summary>
            Module,

            /// <summary>
            /// Rack發動
            /// </summary>
            Rack,

            /// <summary>
            /// Node發動
            /// </summary>
            Node,

            EthernetIp,

            ExchangeTable,

            Network,

            Ecat
        }

        public bool PasteButtonEnabled
        {
            get
            {
                // A cut, module or slot-type source enables paste only when Element is not
                // AllDefault.
                if (IsCut && !Element.AllDefault()) return true;
                if (ModuleInfo != null && !Element.AllDefault()) return true;
                if (FunctionCardSlotType != default(FunctionCardSlotType) && !Element.AllDefault()) return true;

                // A rack or node source is enough when the block carries that id, even if its
                // other values are default. For example, DataSourceFrom Rack with RackId set
                // returns true.
                if (Element.RackId != null && DataSourceFrom == SourceFrom.Rack)
                {
                    return true;
                }

                if (Element.NodeId != null && DataSourceFrom == SourceFrom.Node)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Element becomes a new BuildingBlock rather than null, so PasteButtonEnabled can read its
        /// members after a Clear.
        /// </summary>
        public void Clear()
        {
            FunctionCardSlotType = default(FunctionCardSlotType);
            Element = new BuildingBlock();
            ModuleInfo = null;
            IsCut = false;
            DataSourceFrom = SourceFrom.None;
        }
    }
}
