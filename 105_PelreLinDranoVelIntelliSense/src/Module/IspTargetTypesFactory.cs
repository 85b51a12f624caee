/*
 * Widens a list of requested types into a larger list of related types. GetExtendTypes first looks
 * up every requested derived type that names a function block. It collects the function blocks
 * that extend it, searching the project's own blocks or those of the matching library through
 * TryGetExtendFbList. If any requested type's text starts with "ANY", it then appends every
 * elementary type and stops. Otherwise it keeps each non-null requested type and adds the
 * elementary types paired with it. KeyPair and KeyPairDictonary give a dictionary keyed by two
 * values compared together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Base;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DIAStudio.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.IntelliSense.Module
{
    /// <summary>
    /// IspTargetTypesFactory
    /// </summary>
    public static class IspTargetTypesFactory
    {
        /// <summary>
        /// Product type handed to DeviceOption.IsSupportNameSpace when filtering the library list,
        /// so only libraries whose series passes that check are searched for function blocks.
        /// </summary>
        private static readonly string productType = "dont_care";

        /// <summary>
        /// 展開Derived type
        /// </summary>
        /// <param name="types"></param>
        /// <param name="project"></param>
        /// <param name="libraryManager"></param>
        /// <param name="needExtendSearchTimerCounter">要不要展開timer、counter(use in: Function series用)</param>
        /// <returns></returns>
        public static IEnumerable<BaseType> GetExtendTypes(IEnumerable<BaseType> types, ProgrammingProject project = null, ProgrammingLibraryManager libraryManager = null, bool needExtendSearchTimerCounter = false)
        {
            // Result list; duplicates are not removed. Extended function blocks come first,
            // followed by either all elementary types or the requested types with their additions.
            // When types is null, the list stays empty and is returned as is.
            List<BaseType> targetTypes = new List<BaseType>();

            // 若指定型別中有 Function Block 型別
            if (types != null)
            {
                // Expansion of derived types needs both the project and the library manager; if
                // either is null, this step is skipped silently and only the elementary handling
                // below runs.
                if (project != null && libraryManager != null)
                {
                    var derivedTypes = types.Where(x => x is DerivedType);
                    if (derivedTypes != null && derivedTypes.Any())
                    {
                        POU fb = null;
                        List<POU> listExtendFb = new List<POU>();

                        // A derived type contributes only when its name resolves to a function
                        // block in the project; other derived types add nothing here, though they
                        // are still copied into the result later.
                        foreach (DerivedType derivedType in derivedTypes)
                        {
                            if (project != null && project.TryGetFbPouByName(derivedType.Name, out fb))
                            {
                                // 自行開發的Function block
                                if (string.IsNullOrWhiteSpace(fb.NameSpace))
                                {
                                    // A block with an empty namespace is one of the project's own,
                                    // so its extenders are searched for among all function blocks
                                    // of the same project.
                                    var currentFbList = project?.PouManager?.GetFbPouList();
                                    if (currentFbList != null && currentFbList.Any() && TryGetExtendFbList(currentFbList, fb, out List<POU> extendFbList))
                                    {
                                        listExtendFb.AddRange(extendFbList);
                                    }
                                }
                                // 使用Library資源的Function block
                                else
                                {
                                    // Takes the first library that passes the product-type check
                                    // and whose namespace equals the block's, ignoring case. If
                                    // none matches, refLibrary is null and no extenders are added
                                    // for this block.
                                    var refLibrary = libraryManager.ProgrammingLibraryList
                                        ?.Where(x => DeviceOption.IsSupportNameSpace(productType, x.Series))
                                        ?.FirstOrDefault(x => x.NameSpace.EqualsIgnoreCase(fb.NameSpace));
                                    var refFbList = refLibrary?.Project?.PouManager?.GetFbPouList();
                                    if (refFbList != null && refFbList.Any() && TryGetExtendFbList(refFbList, fb, out List<POU> extendFbList))
                                    {
                                        listExtendFb.AddRange(extendFbList);
                                    }
                                }
                            }
                        }

                        // Only the extending blocks are added here, by full name; the requested
                        // derived type itself is added later in the loop below, except when the
                        // ANY branch returns first.
                        targetTypes.AddRange(listExtendFb.Select(x => new DerivedType(x.FullName)));
                    }
                }

                // Uses each type's ToString text, so a name such as "ANY_INT" triggers this
                // branch, and null types count as no match. In this branch the requested types
                // themselves are not copied into the result; only the extended blocks and the full
                // elementary list are returned.
                if (types.Select(x => x?.ToString()).Any(x => x?.StartsWith("ANY") ?? false))
                {
                    // Adds the shared static instances from AllElementaryTypes rather than new
                    // objects.
                    targetTypes.AddRange(AllElementaryTypes);
                    return targetTypes;
                }

                // Expansion goes one level deep: types added below are not revisited. For example,
                // REGISTER adds WORD, but WORD does not then add INT and UINT a second time.
                foreach (var type in types)
                {
                    if (type != null)
                    {
                        targetTypes.Add(type);
                    }

                    if (type is ElementaryType)
                    {
                        // Data types with no case here, such as REAL, STRING or TIME, add nothing
                        // beyond themselves.
                        switch ((type as ElementaryType)?.DataType)
                        {
                            // BOOL：TIMER、COUNTER
                            case ElementaryDataType.BOOL:
                                {
                                    // 只有需要展開timer、counter時才要新增timer、counter
                                    if (needExtendSearchTimerCounter)
                                    {
                                        // BOOL gains TIMER, COUNTER, TIMER_DEVICE, COUNTER_DEVICE
                                        // and HSC only when needExtendSearchTimerCounter is true;
                                        // otherwise BOOL stays alone.
                                        targetTypes.Add(new ElementaryType(ElementaryDataType.TIMER));
                                        targetTypes.Add(new ElementaryType(ElementaryDataType.COUNTER));
                                        targetTypes.Add(new ElementaryType(ElementaryDataType.TIMER_DEVICE));
                                        targetTypes.Add(new ElementaryType(ElementaryDataType.COUNTER_DEVICE));
                                        targetTypes.Add(new ElementaryType(ElementaryDataType.HSC));
                                    }

                                    break;
                                }

                            // BYTE
                            case ElementaryDataType.BYTE:
                                {
                                    // BYTE widens to its signed and unsigned 8-bit integers.
                                    targetTypes.Add(new ElementaryType(ElementaryDataType.SINT));
                                    targetTypes.Add(new ElementaryType(ElementaryDataType.USINT));
                                    break;
                                }

                            // WORD
                            case ElementaryDataType.WORD:
                                {
                                    // Example: WORD with the flag false yields WORD, INT, UINT,
                                    // REGISTER, TIMER_DEVICE and COUNTER_DEVICE. With the flag
                                    // true, TIMER and COUNTER are inserted after UINT.
                                    targetTypes.Add(new ElementaryType(ElementaryDataType.INT));
                                    targetTypes.Add(new ElementaryType(ElementaryDataType.UINT));
                                    // 只有需要展開timer、counter時才要新增timer、counter
                                    if (needExtendSearchTimerCounter)
                                    {
                                        targetTypes.Add(new ElementaryType(ElementaryDataType.TIMER));
                                        targetTypes.Add(new ElementaryType(ElementaryDataType.COUNTER));
                                    }
                                    targetTypes.Add(new ElementaryType(ElementaryDataType.REGISTER));
                                    targetTypes.Add(new ElementaryType(ElementaryDataType.TIMER_DEVICE));
                                    targetTypes.Add(new ElementaryType(ElementaryDataType.COUNTER_DEVICE));
                                    break;
                                }

                            // DWORD
                            case ElementaryDataType.DWORD:
                                {
                                    // DWORD widens to its signed and unsigned 32-bit integers.
                                    targetTypes.Add(new ElementaryType(ElementaryDataType.DINT));
                                    targetTypes.Add(new ElementaryType(ElementaryDataType.UDINT));
                                    break;
                                }

                            // LWORD
                            case ElementaryDataType.LWORD:
                                {
                                    // LWORD widens to its signed and unsigned 64-bit integers.
                                    targetTypes.Add(new ElementaryType(ElementaryDataType.LINT));
                                    targetTypes.Add(new ElementaryType(ElementaryDataType.ULINT));
                                    break;
                                }

                            // REGISTER
                            case ElementaryDataType.REGISTER:
                                {
                                    // REGISTER adds nine types: the three word sizes and the six
                                    // integers paired with them.
                                    targetTypes.Add(new ElementaryType(ElementaryDataType.WORD));
                                    targetTypes.Add(new ElementaryType(ElementaryDataType.DWORD));
                                    targetTypes.Add(new ElementaryType(ElementaryDataType.LWORD));
                                    targetTypes.Add(new ElementaryType(ElementaryDataType.INT));
                                    targetTypes.Add(new ElementaryType(ElementaryDataType.UINT));
                                    targetTypes.Add(new ElementaryType(ElementaryDataType.DINT));
                                    targetTypes.Add(new ElementaryType(ElementaryDataType.UDINT));
                                    targetTypes.Add(new ElementaryType(ElementaryDataType.LINT));
                                    targetTypes.Add(new ElementaryType(ElementaryDataType.ULINT));
                                    break;
                                }

                            // TIMER_DEVICE
                            case ElementaryDataType.TIMER_DEVICE:
                                {
                                    // TIMER_DEVICE and TIMER map to each other, so either one
                                    // brings in the other.
                                    targetTypes.Add(new ElementaryType(ElementaryDataType.TIMER));
                                    break;
                                }

                            // COUNTER_DEVICE、HSC
                            case ElementaryDataType.COUNTER_DEVICE:
                            // COUNTER_DEVICE and HSC share this case and both add COUNTER; COUNTER
                            // in turn adds only COUNTER_DEVICE, not HSC.
                            case ElementaryDataType.HSC:
                                {
                                    targetTypes.Add(new ElementaryType(ElementaryDataType.COUNTER));
                                    break;
                                }

                            // TIMER
                            case ElementaryDataType.TIMER:
                                {
                                    targetTypes.Add(new ElementaryType(ElementaryDataType.TIMER_DEVICE));
                                    break;
                                }

                            // COUNTER
                            case ElementaryDataType.COUNTER:
                                {
                                    // COUNTER maps back to COUNTER_DEVICE, the reverse of the case
                                    // above.
                                    targetTypes.Add(new ElementaryType(ElementaryDataType.COUNTER_DEVICE));
                                    break;
                                }
                        }
                    }
                }
            }

            return targetTypes;
        }

        /// <summary>
        /// Finds the blocks in fbList that directly name baseFb in their Extends text. Blocks that
        /// extend one of those extenders are not followed. Returns true only if at least one is
        /// found, and the out list is never null.
        /// </summary>
        private static bool TryGetExtendFbList(IEnumerable<POU> fbList, POU baseFb, out List<POU> extendedFbList)
        {
            extendedFbList = new List<POU>();
            foreach (var fb in fbList)
            {
                // Extends is read only when UseExtends is set; other blocks are skipped whatever
                // their Extends text holds.
                if (fb.UseExtends)
                {
                    // Extends holds comma-separated base names, each trimmed before comparison.
                    // Example: "Lib.FbA, FbB" matches a base whose Name is "FbB" through its
                    // second entry.
                    var extendList = fb.Extends.Split(',');

                    foreach (var item in extendList)
                    {
                        // An entry may give the base by full name or by short name, both compared
                        // ignoring case. The Contains check keeps a block from being added twice
                        // when both forms appear.
                        if (item.Trim().EqualsIgnoreCase(baseFb.FullName))
                        {
                            if (!extendedFbList.Contains(fb))
                            {
                                extendedFbList.Add(fb);
                            }
                        }
                        else if (item.Trim().EqualsIgnoreCase(baseFb.Name))
                        {
                            if (!extendedFbList.Contains(fb))
                            {
                                extendedFbList.Add(fb);
                            }
                        }
                    }
                }
            }

            return extendedFbList?.Any() ?? false;
        }

        /// <summary>
        /// 所有ElementaryType
        /// </summary>
        private static readonly IEnumerable<ElementaryType> AllElementaryTypes = new List<ElementaryType>
        {
            // BIT
            new ElementaryType(ElementaryDataType.BOOL),
            new ElementaryType(ElementaryDataType.BYTE),
            new ElementaryType(ElementaryDataType.WORD),
            new ElementaryType(ElementaryDataType.DWORD),
            new ElementaryType(ElementaryDataType.LWORD),

            // INT
            new ElementaryType(ElementaryDataType.SINT),
            new ElementaryType(ElementaryDataType.INT),
            new ElementaryType(ElementaryDataType.DINT),
            new ElementaryType(ElementaryDataType.LINT),
            new ElementaryType(ElementaryDataType.USINT),
            new ElementaryType(ElementaryDataType.UINT),
            new ElementaryType(ElementaryDataType.UDINT),
            new ElementaryType(ElementaryDataType.ULINT),

            // REAL
            new ElementaryType(ElementaryDataType.REAL),
            new ElementaryType(ElementaryDataType.LREAL),

            // TIME
            new ElementaryType(ElementaryDataType.TIME),
            new ElementaryType(ElementaryDataType.DATE),
            new ElementaryType(ElementaryDataType.TOD),

            // TIMER、COUNTER
            new ElementaryType(ElementaryDataType.TIMER),
            new ElementaryType(ElementaryDataType.COUNTER),

            new ElementaryType(ElementaryDataType.DT),
            new ElementaryType(ElementaryDataType.STRING),
            new ElementaryType(ElementaryDataType.WSTRING),
            new ElementaryType(ElementaryDataType.CHAR),
            new ElementaryType(ElementaryDataType.WCHAR),
            new ElementaryType(ElementaryDataType.LTIME),
            new ElementaryType(ElementaryDataType.LDATE),
            new ElementaryType(ElementaryDataType.LTOD),
            new ElementaryType(ElementaryDataType.LDT),

            // DEVICE
            new ElementaryType(ElementaryDataType.REGISTER),
            new ElementaryType(ElementaryDataType.TIMER_DEVICE),
            new ElementaryType(ElementaryDataType.COUNTER_DEVICE),
            new ElementaryType(ElementaryDataType.HSC),

            // NETTIME
            new ElementaryType(ElementaryDataType.NETTIME),
        };
    }

    /// <summary>
    /// KeyPair
    /// </summary>
    /// <typeparam name="Tkey1"></typeparam>
    /// <typeparam name="Tkey2"></typeparam>
    public class KeyPair<Tkey1, Tkey2>
    {
        /// <summary>
        /// Both keys are stored as given; nothing rejects null here.
        /// </summary>
        public KeyPair(Tkey1 key1, Tkey2 key2)
        {
            this.Key1 = key1;
            this.Key2 = key2;
        }

        /// <summary>
        /// The keys are settable, but changing one while the pair is a dictionary key changes its
        /// hash code and leaves the entry unreachable.
        /// </summary>
        public Tkey1 Key1 { get; set; }
        public Tkey2 Key2 { get; set; }

        public override int GetHashCode()
        {
            // XOR of the two hash codes, so pairs with their keys swapped collide; for int keys,
            // (1, 2) and (2, 1) both hash to 3, and Equals then tells them apart. A null key
            // throws here.
            return Key1.GetHashCode() ^ Key2.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // The as-cast yields null for any other type, including a KeyPair with different type
            // arguments, so such objects are never equal.
            KeyPair<Tkey1, Tkey2> pair = obj as KeyPair<Tkey1, Tkey2>;
            if (pair == null)
            {
                return false;
            }

            // Compares each key with its own Equals; a null Key1 or Key2 on this instance throws.
            return Key1.Equals(pair.Key1) && Key2.Equals(pair.Key2);
        }
    }

    /// <summary>
    /// 兩個key的dictonary
    /// </summary>
    /// <typeparam name="Tkey1"></typeparam>
    /// <typeparam name="Tkey2"></typeparam>
    /// <typeparam name="Tvalue"></typeparam>
    public class KeyPairDictonary<Tkey1, Tkey2, Tvalue> : Dictionary<KeyPair<Tkey1, Tkey2>, Tvalue>
    {
        /// <summary>
        /// Lets callers index with the two keys directly by wrapping them in a new KeyPair each
        /// call, relying on the value equality above to find the existing entry.
        /// </summary>
        public Tvalue this[Tkey1 key1, Tkey2 key2]
        {
            get
            {
                // Uses the base dictionary indexer, so a missing pair throws KeyNotFoundException
                // instead of returning a default.
                return this[new KeyPair<Tkey1, Tkey2>(key1, key2)];
            }
            set
            {
                // Adds the pair if absent or replaces the stored value if an equal pair already
                // exists.
                this[new KeyPair<Tkey1, Tkey2>(key1, key2)] = value;
            }
        }
    }
}
