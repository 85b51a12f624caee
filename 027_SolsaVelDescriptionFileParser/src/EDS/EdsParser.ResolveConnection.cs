/*
 * Turns one connection path value from an EDS connection entry into a reference to an item parsed
 * earlier, together with a format tag for that reference. The text is trimmed and matched by
 * prefix against Param, AssemExa, Assem, ProxyAssem and Array. The number after the prefix is
 * parsed as an unsigned 32-bit value and looked up in the parameter, assembly or array list held
 * by the build context. Failures become MyResult errors tagged with the context's section and
 * entry, so the caller can report where the problem lies.
 */
using System;
using System.Linq;

using SolsaVel.Common.Interface.DescriptionFile.EDS;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Structure.EDS;
using System.IO.Compression;

namespace SolsaVel.DescriptionFile.Parser.EDS
{
    public static partial class EdsParser
    {
        private sealed partial class ConnectionBuildContext<T>
            where T : ConnectionNBase, new()
        {
            /// <summary>
            /// Returns OK with the matched object and its format, or a Failure carrying the
            /// message. An empty path is still OK, with a null object and ErrorPath.
            /// </summary>
            internal MyResult<(object, ConnectionManager_ConnectionN_Format)> ResolveConnection(string context)
            {
                // Trimming first lets both the emptiness test and the prefix tests ignore
                // surrounding spaces.
                context = context.Trim();

                object refObject = null;
                // ErrorPath with a null object is the result for any path that links to no known
                // item, including an empty one.
                ConnectionManager_ConnectionN_Format format = ConnectionManager_ConnectionN_Format.ErrorPath;
                if (string.IsNullOrWhiteSpace(context))
                    return MyResult<(object, ConnectionManager_ConnectionN_Format)>.OK((refObject, format));
                // Prefix tests are case-sensitive StartsWith checks, and the first matching branch
                // wins.
                if (context.StartsWith("Param"))
                {
                    // Param{number} (EoF).
                    var paramList = edsInfoParams?.ParameterList;
                    // The null-conditional means a missing parameter section is reported as "Not
                    // any Param entry" rather than throwing.
                    if (paramList is null)
                        return MyResult<(object, ConnectionManager_ConnectionN_Format)>.Failure($"[{section}] - {entry} - Not any Param entry.");

                    // Count() on the prefix string gives its length, so Substring keeps only the
                    // digits after it. For example, "Param7" leaves "7", which parses to 7 within
                    // 0 to uint.MaxValue.
                    var temp = EdsConvert.ToEdsUdint(context.Substring("Param".Count()), 0u, uint.MaxValue);
                    if (!temp.Result)
                        return MyResult<(object, ConnectionManager_ConnectionN_Format)>.Failure($"[{section}] - {entry} - {temp.ErrorMessage}");

                    var number = temp.ReturnValue;
                    // Only ParamN items are considered. If several share the number,
                    // FirstOrDefault takes the first in list order.
                    var refParam = paramList.FirstOrDefault(x => (x is ParamN) && (x.Number == number));
                    if (refParam is null)
                        return MyResult<(object, ConnectionManager_ConnectionN_Format)>.Failure(string.Format("[{0}] - {1} - No matching Param{2} found!", section, entry, number));

                    refObject = refParam;
                    format = ConnectionManager_ConnectionN_Format.Param;
                }
                else if (context.StartsWith("AssemExa"))
                {
                    // AssemExa{number} (EoF).
                    var assemList = edsInfoAssembly.AssemList;
                    // AssemExa, Assem and ProxyAssem all search the same AssemList, and each
                    // branch tells its kind apart by the item's type.
                    if (assemList is null)
                        return MyResult<(object, ConnectionManager_ConnectionN_Format)>.Failure($"[{section}] - {entry} - Not any AssemExa entry.");

                    var temp = EdsConvert.ToEdsUdint(context.Substring("AssemExa".Count()), 0u, uint.MaxValue);
                    if (!temp.Result)
                        return MyResult<(object, ConnectionManager_ConnectionN_Format)>.Failure($"[{section}] - {entry} - {temp.ErrorMessage}");

                    var number = temp.ReturnValue;
                    // The type test keeps an AssemExa reference from binding to a plain or proxy
                    // assembly that shares its number.
                    var refAssem = assemList.FirstOrDefault(x => (x is AssemExaN) && (x.Number == number));
                    if (refAssem is null)
                        return MyResult<(object, ConnectionManager_ConnectionN_Format)>.Failure(string.Format("[{0}] - {1} - No matching AssemExa{2} found!", section, entry, number));

                    refObject = refAssem;
                    format = ConnectionManager_ConnectionN_Format.ExAssemble;
                }
                else if (context.StartsWith("Assem"))
                {
                    // Assem{number} (EoF).
                    var assemList = edsInfoAssembly.AssemList;
                    if (assemList is null)
                        return MyResult<(object, ConnectionManager_ConnectionN_Format)>.Failure($"[{section}] - {entry} - Not any Assem entry.");

                    // This branch is reached only when AssemExa did not match. Every AssemExa path
                    // also starts with Assem, so the AssemExa test has to come first. For example,
                    // "Assem12" leaves "12" and resolves to the AssemN numbered 12.
                    var temp = EdsConvert.ToEdsUdint(context.Substring("Assem".Count()), 0u, uint.MaxValue);
                    if (!temp.Result)
                        return MyResult<(object, ConnectionManager_ConnectionN_Format)>.Failure($"[{section}] - {entry} - {temp.ErrorMessage}");

                    var number = temp.ReturnValue;
                    var refAssem = assemList.FirstOrDefault(x => (x is AssemN) && (x.Number == number));
                    if (refAssem is null)
                        return MyResult<(object, ConnectionManager_ConnectionN_Format)>.Failure(string.Format("[{0}] - {1} - No matching Assem{2} found!", section, entry, number));

                    refObject = refAssem;
                    format = ConnectionManager_ConnectionN_Format.Assemble;
                }
                else if (context.StartsWith("ProxyAssem"))
                {
                    // ProxyAssem{number}.
                    var assemList = edsInfoAssembly.AssemList;
                    if (assemList is null)
                        return MyResult<(object, ConnectionManager_ConnectionN_Format)>.Failure($"[{section}] - {entry} - Not any Assem entry.");

                    // ProxyAssem does not begin with Assem, so its place after the Assem branch
                    // does not change which branch handles it.
                    var temp = EdsConvert.ToEdsUdint(context.Substring("ProxyAssem".Count()), 0u, uint.MaxValue);
                    if (!temp.Result)
                        return MyResult<(object, ConnectionManager_ConnectionN_Format)>.Failure($"[{section}] - {entry} - {temp.ErrorMessage}");

                    var number = temp.ReturnValue;
                    var refAssem = assemList.FirstOrDefault(x => (x is ProxyAssemN) && (x.Number == number));
                    if (refAssem is null)
                        return MyResult<(object, ConnectionManager_ConnectionN_Format)>.Failure(string.Format("[{0}] - {1} - No matching Assem{2} found!", section, entry, number));

                    refObject = refAssem;
                    format = ConnectionManager_ConnectionN_Format.ProxyAssemble;
                }
                else if (context.StartsWith("Array"))
                {
                    // Array{number}.
                    var arrayList = edsInfoAssembly.ArrayList;
                    if (arrayList is null)
                        return MyResult<(object, ConnectionManager_ConnectionN_Format)>.Failure($"[{section}] - {entry} - Not any Array entry.");

                    var temp = EdsConvert.ToEdsUdint(context.Substring("Array".Count()), 0u, uint.MaxValue);
                    if (!temp.Result)
                        return MyResult<(object, ConnectionManager_ConnectionN_Format)>.Failure($"[{section}] - {entry} - {temp.ErrorMessage}");

                    var number = temp.ReturnValue;
                    // Arrays come from a separate ArrayList on the assembly info, filtered to
                    // ArrayN items.
                    var refArray = arrayList.FirstOrDefault(x => (x is ArrayN) && (x.Number == number));
                    if (refArray is null)
                        return MyResult<(object, ConnectionManager_ConnectionN_Format)>.Failure(string.Format("[{0}] - {1} - No matching Array{2} found!", section, entry, number));

                    refObject = refArray;
                    format = ConnectionManager_ConnectionN_Format.Array;
                }
                else
                {
                    // Any other prefix drops its first characters, up to the length of
                    // "ConstructedParam" or the whole string if shorter. The rest must parse as an
                    // unsigned number, or the method returns a Failure.
                    var temp = EdsConvert.ToEdsUdint(context.Substring(Math.Min(context.Length, "ConstructedParam".Count())), 0u, uint.MaxValue);
                    if (!temp.Result)
                        return MyResult<(object, ConnectionManager_ConnectionN_Format)>.Failure($"[{section}] - {entry} - {temp.ErrorMessage}");

                    // The parsed number is discarded, so a valid path here still resolves to no
                    // object with ErrorPath.
                    _ = temp.ReturnValue;
                    refObject = null;
                    format = ConnectionManager_ConnectionN_Format.ErrorPath;
                }

                // Reached after a successful branch, carrying the object and format that the
                // branch set.
                return MyResult<(object, ConnectionManager_ConnectionN_Format)>.OK((refObject, format));
            }
        }
    }
}
