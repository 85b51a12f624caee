/*
 * Settable record of one variable's symbol, device, data type and editing or monitoring
 * capabilities; its fields parallel OutVariable's ClassName, SymbolComment, DevName, RealDevName,
 * DevComment, CanSetOnOff, CanSetValue, DrawRectType and ExpressionDefine, and it has no behaviour
 * of its own.
 */
using PelreLin.DranoVel.Tag.Type;
using SolsaVel.Programming.CFC.GraphicObject;

namespace SolsaVel.Programming.CFC.Command
{
    public class CfcVariableInfo
    {
        public string ClassName { get; set; } = string.Empty;
        public string SymbolName { get; set; } = string.Empty;
        public string SymbolComment { get; set; } = string.Empty;
        public string Dev { get; set; } = string.Empty;
        public string RealDev { get; set; } = string.Empty;
        public string DevComment { get; set; } = string.Empty;
        public CfcVariableInfo()
        {
        }

        public BaseType Datatype { get; set; }
        public bool CanSetNegate { get; set; }
        public bool CanSetOrReset { get; set; }
        public MonitorAttribute CanSetOnOff { get; set; }
        public MonitorAttribute CanSetValue { get; set; }

        public DrawRectangleType DrawRectType { get; set; }
        public ExpressionDef ExpressionDefine { get; set; }
        public bool IsVerification { get; set; }
    }
}
