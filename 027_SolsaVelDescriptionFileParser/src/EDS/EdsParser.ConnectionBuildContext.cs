using System.Linq;
using SolsaVel.Common.Interface.DescriptionFile.EDS;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Structure.EDS;

namespace SolsaVel.DescriptionFile.Parser.EDS
{
    public static partial class EdsParser
    {
        /// <summary>
        /// What the field parsers of one connection entry need: the section and entry (for the
        /// messages) and the parameters and assemblies that the fields refer to.
        /// </summary>
        private sealed partial class ConnectionBuildContext<T>
            where T : ConnectionNBase, new()
        {
            internal string connectEntryName;
            internal IParams edsInfoParams;
            internal string section;
            internal IAssembly edsInfoAssembly;
            internal string entry;

            /// <summary>
            /// A key of the section that is the entry name followed by its number, e.g. Connection3.
            /// </summary>
            internal bool IsConnectionEntryName(string key)
            {
                return key.StartsWith(connectEntryName) && key.Length > connectEntryName.Length
                       && key.Substring(connectEntryName.Length).All(char.IsDigit);
            }

            internal string ConnectionEntryNumberText(string key) => key.Substring(connectEntryName.Length);

            /// <summary>
            /// An RPI field: a UDINT in microseconds, or a Param entry that holds it.
            /// </summary>
            internal MyResult<(object, ConnectionManager_ConnectionN_RPI)> ParseRpiContext(string field)
            {
                if (field.StartsWith("Param"))
                {
                    var param = FindParam(field, "Param");
                    return param.Result
                        ? MyResult<(object, ConnectionManager_ConnectionN_RPI)>.OK((param.ReturnValue, ConnectionManager_ConnectionN_RPI.ParamN))
                        : MyResult<(object, ConnectionManager_ConnectionN_RPI)>.Failure(param.ErrorMessage);
                }
                var value = field.ToEdsUdint();
                return value.Result
                    ? MyResult<(object, ConnectionManager_ConnectionN_RPI)>.OK((value.ReturnValue, ConnectionManager_ConnectionN_RPI.UDINT))
                    : MyResult<(object, ConnectionManager_ConnectionN_RPI)>.Failure($"[{section}] - {entry} - {value.ErrorMessage}");
            }

            /// <summary>
            /// A size field: a UINT, or a Param or ProxyParam entry that holds it.
            /// </summary>
            internal MyResult<(object, ConnectionManager_ConnectionN_Size)> ParseSizeContext(string field)
            {
                if (field.StartsWith("Param") || field.StartsWith("ProxyParam"))
                {
                    var isProxy = field.StartsWith("ProxyParam");
                    var param = FindParam(field, isProxy ? "ProxyParam" : "Param");
                    return param.Result
                        ? MyResult<(object, ConnectionManager_ConnectionN_Size)>.OK((param.ReturnValue, isProxy ? ConnectionManager_ConnectionN_Size.ProxyParamN : ConnectionManager_ConnectionN_Size.ParamN))
                        : MyResult<(object, ConnectionManager_ConnectionN_Size)>.Failure(param.ErrorMessage);
                }
                var value = field.ToEdsUint();
                return value.Result
                    ? MyResult<(object, ConnectionManager_ConnectionN_Size)>.OK((value.ReturnValue, ConnectionManager_ConnectionN_Size.UINT))
                    : MyResult<(object, ConnectionManager_ConnectionN_Size)>.Failure($"[{section}] - {entry} - {value.ErrorMessage}");
            }

            private MyResult<IParamNBase> FindParam(string field, string prefix)
            {
                var paramList = edsInfoParams?.ParameterList;
                if (paramList is null)
                    return MyResult<IParamNBase>.Failure($"[{section}] - {entry} - Not any {prefix} entry.");
                var number = field.Substring(prefix.Length).ToEdsUdint();
                if (!number.Result)
                    return MyResult<IParamNBase>.Failure($"[{section}] - {entry} - {number.ErrorMessage}");
                var param = paramList.FirstOrDefault(x => (prefix == "Param" ? x is ParamN : x is ProxyParamN) && x.Number == number.ReturnValue);
                return param is null
                    ? MyResult<IParamNBase>.Failure($"[{section}] - {entry} - No matching {prefix}{number.ReturnValue} found!")
                    : MyResult<IParamNBase>.OK(param);
            }
        }
    }
}
