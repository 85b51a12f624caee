using PelreLin.DranoVel.Programming.Address.OnLine;
using PelreLin.DranoVel.Programming.Utility.Conversion;

namespace PelreLin.DranoVel.Programming.TextEditor.OnLine
{
    /// <summary>
    /// The register a folded-out online box offers for writing: whether a box is folded out, the
    /// token it stands on (offset and length) and the register with its display state. Offset -1
    /// means that no register is selected for writing.
    /// </summary>
    public class WriteRegWrapper
    {
        public WriteRegWrapper(bool isFoldOut, int offset, int length, string variableAddress, MonitorEnumWrapper monitorEnumWrapper)
        {
            IsFoldOut = isFoldOut;
            Offset = offset;
            Length = length;
            VariableAddress = variableAddress;
            MonitorEnumWrapper = monitorEnumWrapper;
        }

        public bool IsFoldOut { get; }

        public int Offset { get; }

        public int Length { get; }

        public string VariableAddress { get; }

        public MonitorEnumWrapper MonitorEnumWrapper { get; }
    }
}
