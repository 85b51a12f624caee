/*
 * Answers lookups about compare instructions. Given a full mnemonic such as ORZ<= or a short block
 * name such as Z<=, it reports the short name, how many inputs the block takes, which data types
 * each input accepts, and whether the instruction is an OR form. Most lookups upper-case their
 * argument and test it against fixed string sets. The type helpers test the Boolean, Word, DWord,
 * Real and String sets in that order, so the first set that contains a name decides its types. The
 * two dictionaries translate between mnemonics and short names. A validation event handler rejects
 * reserved object names, choosing the list from the firmware platform of the device passed to the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DIAStudio.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.Programming.Library.Operator {

    /// <summary>
    /// One shared instance is exported through the composition container, so every importer sees
    /// the same sets and the same device object.
    /// </summary>
    [Export(typeof(CompareCommandManager))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CompareCommandManager {

        #region Property
        /// <summary>
        /// Input count reported for every compare that is not a zone (Z) form, for example "=" or
        /// "LD&amp;".
        /// </summary>
        public const int GENERAL_LOGIC_CMD_INPUT_COUNT = 2;
        /// <summary>
        /// Input count reported for the zone forms, the members of ternaryCommandNames or
        /// ternaryCompareCommand, for example "Z&lt;" or "DANDZ&gt;=".
        /// </summary>
        public const int ZONE_COMPARE_CMD_INPUT_COUNT = 3;
        /// <summary>
        /// Assigned only by the constructor and read on each name validation; if it is null,
        /// IsInValidObjectName throws when it reads the product type.
        /// </summary>
        DeviceInfoObject deviceInfoObject = null;

        /// <summary>
        /// Full instruction mnemonics accepted by the TryGetCompareCommandByInstruction overloads.
        /// The set is static, public and mutable, so any change reaches every instance. It compares
        /// case-sensitively, which is why callers upper-case the input before testing it.
        /// </summary>
        public static HashSet<string> CompareCommand = new HashSet<string>()
        {
            "LD&","LD|","LD^","DLD&","DLD|","DLD^",
            "AND&","AND|","AND^","DAND&","DAND|","DAND^",
            "OR&","OR|","OR^","DOR&","DOR|","DOR^",
            "INV","LD=","LD>","LD<","LD<>",
            "LD<=","LD>=","AND=","AND>","AND<",
            "AND<>","AND<=","AND>=","OR=","OR>",
            "OR<","OR<>","OR<=","OR>=","DLD=",
            "DLD>","DLD<","DLD<>","DLD<=","DLD>=",
            "DAND=","DAND>","DAND<","DAND<>","DAND<=",
            "DAND>=","DOR=","DOR>","DOR<","DOR<>",
            "DOR<=","DOR>=","BLD","DBLD","BLDI",
            "DBLDI","BAND","DBAND","BANI","DBANI",
            "BOR","DBOR","BORI","DBORI","LD$=",
            "LD$>","LD$<","LD$<>","LD$<=","LD$>=",
            "AND$=","AND$>","AND$<","AND$<>","AND$<=",
            "AND$>=","OR$=","OR$>","OR$<","OR$<>",
            "OR$<=","OR$>=","FLD=","FLD>","FLD<",
            "FLD<>","FLD<=","FLD>=","FAND=","FAND>",
            "FAND<","FAND<>","FAND<=","FAND>=","FOR=",
            "FOR>","FOR<","FOR<>","FOR<=","FOR>=",
            "DFLD=","DFLD>","DFLD<","DFLD<>","DFLD<=",
            "DFLD>=","DFAND=","DFAND>","DFAND<","DFAND<>",
            "DFAND<=","DFAND>=","DFOR=","DFOR>","DFOR<",
            "DFOR<>","DFOR<=","DFOR>=","NED","PED",
            "ANED","APED","ONED","OPED","LDZ=",
            "LDZ>","LDZ<","LDZ<>","LDZ<=","LDZ>=",
            "ANDZ=","ANDZ>","ANDZ<","ANDZ<>","ANDZ<=",
            "ANDZ>=","ORZ=","ORZ>","ORZ<","ORZ<>",
            "ORZ<=","ORZ>=","DLDZ=","DLDZ>","DLDZ<",
            "DLDZ<>","DLDZ<=","DLDZ>=","DANDZ=","DANDZ>",
            "DANDZ<","DANDZ<>","DANDZ<=","DANDZ>=","DORZ=",
            "DORZ>","DORZ<","DORZ<>",
            "DORZ<=","DORZ>=","ATMR","ATMRH","ATMRM"
        };

        private Dictionary<string, string> mapInstrToName = new Dictionary<string, string>()
        {
            { "LD&", "&" }, { "LD|", "|" }, { "LD^", "^"},
            { "DLD&", "D&"}, { "DLD|", "D|"}, { "DLD^","D^"},
            { "AND&", "&"}, { "AND|", "|"}, { "AND^", "^"},
            { "DAND&", "D&"}, { "DAND|", "D|" }, { "DAND^","D^"},
            { "OR&", "&"}, { "OR|", "|" }, { "OR^", "^"},
            { "DOR&","D&"}, { "DOR|", "D|" }, { "DOR^","D^"},

            { "INV","INV"},

            { "LD=", "=" }, { "LD>", ">" }, { "LD<","<"},
            { "LD<>","<>"}, { "LD<=", "<=" }, { "LD>=", ">="},
            { "AND=","="}, { "AND>", ">" }, { "AND<","<"},
            { "AND<>","<>"}, { "AND<=","<=" }, { "AND>=",">="},
            { "OR=","="}, { "OR>", ">" }, { "OR<","<"},
            { "OR<>","<>"}, { "OR<=","<=" }, { "OR>=",">="},
            { "DLD=", "D=" }, { "DLD>", "D>" }, { "DLD<","D<"},
            { "DLD<>","D<>"}, { "DLD<=", "D<=" }, { "DLD>=", "D>="},
            { "DAND=","D="}, { "DAND>", "D>" }, { "DAND<","D<"},
            { "DAND<>","D<>"}, { "DAND<=","D<=" }, { "DAND>=","D>="},
            { "DOR=","D="}, { "DOR>", "D>" }, { "DOR<","D<"},
            { "DOR<>","D<>"}, { "DOR<=","D<=" }, { "DOR>=","D>="},
            { "BLD","B"}, { "DBLD", "DB" }, { "BLDI","/B"},
            { "DBLDI","/DB"}, { "BAND", "B"}, { "DBAND", "DB"},
            { "BANI","/B"}, { "DBANI","/DB"}, { "BOR","B"},
            { "DBOR","DB"}, { "BORI","/B"}, { "DBORI","/DB"},
            { "LD$=", "$=" }, { "LD$>", "$>" }, { "LD$<","$<"},
            { "LD$<>","$<>"}, { "LD$<=", "$<=" }, { "LD$>=", "$>="},
            { "AND$=","$="}, { "AND$>", "$>" }, { "AND$<","$<"},
            { "AND$<>","$<>"}, { "AND$<=","$<=" }, { "AND$>=","$>="},
            { "OR$=","$="}, { "OR$>", "$>" }, { "OR$<","$<"},
            { "OR$<>","$<>"}, { "OR$<=","$<=" }, { "OR$>=","$>="},
            { "FLD=", "F=" }, { "FLD>", "F>" }, { "FLD<","F<"},
            { "FLD<>","F<>"}, { "FLD<=", "F<=" }, { "FLD>=", "F>="},
            { "FAND=","F="}, { "FAND>", "F>" }, { "FAND<","F<"},
            { "FAND<>","F<>"}, { "FAND<=","F<=" }, { "FAND>=","F>="},
            { "FOR=","F="}, { "FOR>", "F>" }, { "FOR<","F<"},
            { "FOR<>","F<>"}, { "FOR<=","F<=" }, { "FOR>=","F>="},
            { "DFLD=", "DF=" }, { "DFLD>", "DF>" }, { "DFLD<","DF<"},
            { "DFLD<>","DF<>"}, { "DFLD<=", "DF<=" }, { "DFLD>=","DF>="},
            { "DFAND=","DF="}, { "DFAND>", "DF>" }, { "DFAND<","DF<"},
            { "DFAND<>","DF<>"}, { "DFAND<=","DF<=" }, { "DFAND>=","DF>="},
            { "DFOR=","DF="}, { "DFOR>", "DF>" }, { "DFOR<","DF<"},
            { "DFOR<>","DF<>"}, { "DFOR<=","DF<=" }, { "DFOR>=","DF>="},
            { "NED", "NED" }, { "PED", "PED" }, { "ANED", "NED" },
            { "APED", "PED" }, { "ONED", "NED" }, { "OPED", "PED" },
            { "LDZ=", "Z=" }, {"LDZ>", "Z>"}, {"LDZ<","Z<"},
            { "LDZ<>","Z<>"}, { "LDZ<=", "Z<=" }, { "LDZ>=", "Z>="},
            { "ANDZ=","Z="}, {"ANDZ>", "Z>"}, {"ANDZ<","Z<"},
            { "ANDZ<>","Z<>"}, { "ANDZ<=","Z<=" }, { "ANDZ>=","Z>="},
            { "ORZ=","Z="}, {"ORZ>", "Z>"}, {"ORZ<","Z<"},
            { "ORZ<>","Z<>"}, { "ORZ<=","Z<=" }, { "ORZ>=","Z>="},
            { "DLDZ=", "DZ=" }, {"DLDZ>", "DZ>"}, {"DLDZ<","DZ<"},
            { "DLDZ<>","DZ<>"}, { "DLDZ<=", "DZ<=" }, { "DLDZ>=", "DZ>="},
            { "DANDZ=","DZ="}, {"DANDZ>", "DZ>"}, {"DANDZ<","DZ<"},
            { "DANDZ<>","DZ<>"}, { "DANDZ<=","DZ<=" }, { "DANDZ>=","DZ>="},
            { "DORZ=","DZ="}, {"DORZ>", "DZ>"}, {"DORZ<","DZ<"},
            { "DORZ<>","DZ<>"}, { "DORZ<=","DZ<=" },{ "DORZ>=","DZ>="},
            { "ATMR", "ATMR" }, { "ATMRH", "ATMRH" }, { "ATMRM","ATMRM"},
        };

        /// <summary>
        /// Reverse of mapInstrToName, but it returns only the LD mnemonic for each prefixed short
        /// name, so AND and OR forms cannot be recovered. For example, "ORZ&lt;" maps to "Z&lt;",
        /// and "Z&lt;" maps back to "LDZ&lt;".
        /// </summary>
        private Dictionary<string, string> mapNameToInstr = new Dictionary<string, string>()
        {
            { "&", "LD&" }, { "|", "LD|" }, { "^", "LD^"},
            { "D&", "DLD&"}, { "D|", "DLD|"}, { "D^","DLD^"},

            { "INV","INV"},

            { "=", "LD=" }, { ">", "LD>" }, { "<","LD<"},
            { "<>","LD<>"}, { "<=", "LD<=" }, { ">=", "LD>="},
            { "D=", "DLD=" }, { "D>", "DLD>" }, { "D<","DLD<"},
            { "D<>","DLD<>"}, { "D<=", "DLD<=" }, { "D>=", "DLD>="},
            { "B","BLD"}, { "DB", "DBLD" }, { "/B","BLDI"},
            { "/DB","DBLDI"},
            { "$=", "LD$=" }, { "$>", "LD$>" }, { "$<","LD$<"},
            { "$<>","LD$<>"}, { "$<=", "LD$<=" }, { "$>=", "LD$>="},
            { "F=", "FLD=" }, { "F>", "FLD>" }, { "F<","FLD<"},
            { "F<>","FLD<>"}, { "F<=", "FLD<=" }, { "F>=", "FLD>="},
            { "DF=", "DFLD=" }, { "DF>", "DFLD>" }, { "DF<","DFLD<"},
            { "DF<>","DFLD<>"}, { "DF<=", "DFLD<=" }, { "DF>=","DFLD>="},
            { "NED", "NED" }, { "PED", "PED" },
            { "Z=", "LDZ=" }, { "Z>", "LDZ>" }, { "Z<","LDZ<"},
            { "Z<>","LDZ<>"}, { "Z<=", "LDZ<=" }, { "Z>=", "LDZ>="},
            { "DZ=", "DLDZ=" }, { "DZ>", "DLDZ>" }, { "DZ<","DLDZ<"},
            { "DZ<>","DLDZ<>"}, { "DZ<=", "DLDZ<=" }, { "DZ>=", "DLDZ>="},
            { "ATMR", "ATMR" }, { "ATMRH", "ATMRH" }, { "ATMRM","ATMRM"},
        };
        #endregion Property

        #region CompareCommandType Logic Set

        /// <summary>
        /// Short block names accepted by TryGetCompareCommandByName. Membership is case-sensitive,
        /// so the method upper-cases the name before testing.
        /// </summary>
        HashSet<string> compareCommandNames = new HashSet<string>()
        {

            "&","|","^","D&","D|","D^",
            "INV","=","<","<=",">",">=",
            "<>","D=","D>","D<","D<=",
            "D>=","D<>","B","DB","/B","/DB",
            "$=","$<>","$>","$<","$<=","$>=",
            "F=","F>","F<","F<=","F>=","F<>",
            "DF=","DF>","DF<","DF<=","DF>=","DF<>",
            "NED","PED",
            "Z=","Z<>","Z<","Z<=","Z>","Z>=",
            "DZ=","DZ<>","DZ<","DZ<=","DZ>","DZ>=",
            "ATMR","ATMRH","ATMRM"
    };

        /// <summary>
        /// Short names that get ZONE_COMPARE_CMD_INPUT_COUNT inputs in TryGetCompareCommandByName;
        /// any other accepted name gets two.
        /// </summary>
        HashSet<string> ternaryCommandNames = new HashSet<string>()
        {
            "Z=","Z<>","Z<","Z<=","Z>","Z>=",
            "DZ=","DZ<>","DZ<","DZ<=","DZ>","DZ>="
        };

        /// <summary>
        /// Full mnemonics that get three inputs in TryGetCompareCommandByInstruction; it holds the
        /// LD, AND and OR variants of each zone compare.
        /// </summary>
        HashSet<string> ternaryCompareCommand = new HashSet<string>()
        {
            "LDZ=","LDZ<>","LDZ<","LDZ<=","LDZ>","LDZ>=",
            "ANDZ=","ANDZ<>","ANDZ<","ANDZ<=","ANDZ>","ANDZ>=",
            "ORZ=","ORZ<>","ORZ<","ORZ<=","ORZ>","ORZ>=",
            "DLDZ=","DLDZ<>","DLDZ<","DLDZ<=","DLDZ>","DLDZ>=",
            "DANDZ=","DANDZ<>","DANDZ<","DANDZ<=","DANDZ>","DANDZ>=",
            "DORZ=","DORZ<>","DORZ<","DORZ<=","DORZ>","DORZ>="
        };

        /// <summary>
        /// Full mnemonics for which the instruction lookups set isOrBlock to true. Short names
        /// never carry the OR prefix, so the name lookups set isOrBlock to false.
        /// </summary>
        HashSet<string> orCompareCommand = new HashSet<string>()
        {
            "OR&","OR|","OR^","DOR&","DOR|","DOR^",
            "OR=","OR<","OR<=","OR>","OR>=","OR<>",
            "DOR=","DOR<","DOR<=","DOR>","DOR>=","DOR<>",
            "BOR", "DBOR","BORI","DBORI",
            "OR$=","OR$>","OR$<","OR$<>","OR$<=","OR$>=",
            "FOR=","FOR<","FOR<=","FOR>","FOR>=","FOR<>",
            "DFOR=","DFOR<","DFOR<=","DFOR>","DFOR>=","DFOR<>",
            "ONED", "OPED",
            "ORZ=","ORZ<>","ORZ<","ORZ<=","ORZ>","ORZ>=",
            "DORZ=","DORZ<>","DORZ<","DORZ<=","DORZ>","DORZ>="
        };

        /// <summary>
        /// Tested first by both type helpers, so these edge instructions get BOOL even if a later
        /// set also listed them.
        /// </summary>
        HashSet<string> BooleanLogicCommand = new HashSet<string>()
        {
            "NED","PED","ANED","APED","ONED","OPED"
        };


        /// <summary>
        /// Holds both short names and full mnemonics so one set serves the name and instruction
        /// lookups alike. Its members accept WORD, BitWordStrct or SINT.
        /// </summary>
        HashSet<string> WordLogicCommand = new HashSet<string>()
        {
            "&","|","^","=","<","<=",">",">=",
            "<>","B","/B","Z=","Z<>","Z<","Z<=","Z>","Z>=",
            "LD&","LD|","LD^",
            "AND&","AND|","AND^",
            "OR&","OR|","OR^",
            "LD=","LD>","LD<","LD<>","LD<=","LD>=",
            "AND=","AND>","AND<","AND<>","AND<=","AND>=",
            "OR=","OR>","OR<","OR<>","OR<=","OR>=",
            "BLD", "BLDI","BAND", "BANI","BOR", "BORI",
            "LDZ=","LDZ<>","LDZ<","LDZ<=","LDZ>","LDZ>=",
            "ANDZ=","ANDZ<>","ANDZ<","ANDZ<=","ANDZ>","ANDZ>=",
            "ORZ=","ORZ<>","ORZ<","ORZ<=","ORZ>","ORZ>="
        };


        /// <summary>
        /// Double-width counterpart of WordLogicCommand; its members accept DWORD or DINT.
        /// </summary>
        HashSet<string> DWordLogicCommand = new HashSet<string>()
        {
            "D&","D|","D^","D=","D>","D<","D<>","D<=","D>=",
            "DB","/DB","DZ=","DZ>","DZ<","DZ<>","DZ<=","DZ>=",
            "DLD&","DLD|","DLD^", "DAND&","DAND|","DAND^",
            "DOR&","DOR|","DOR^",
            "DLD=","DLD>","DLD<","DLD<>","DLD<=","DLD>=",
            "DAND=","DAND>","DAND<","DAND<>","DAND<=","DAND>=",
            "DOR=","DOR<","DOR<=","DOR>","DOR>=","DOR<>",
            "DBLD", "DBLDI","DBAND", "DBANI","DBOR", "DBORI",
            "DLDZ=","DLDZ>","DLDZ<","DLDZ<>","DLDZ<=","DLDZ>=",
            "DANDZ=","DANDZ>","DANDZ<","DANDZ<>","DANDZ<=","DANDZ>=",
            "DORZ=","DORZ>","DORZ<","DORZ<>","DORZ<=","DORZ>="
        };

        /// <summary>
        /// Includes the DF double-float forms as well as the F forms; both get only REAL.
        /// </summary>
        HashSet<string> RealLogicCommand = new HashSet<string>()
        {
            "F=","F>","F<","F<>","F<=","F>=","DF=","DF>","DF<","DF<>","DF<=","DF>=",
            "FLD=","FLD>","FLD<","FLD<>","FLD<=","FLD>=",
            "FAND=","FAND>","FAND<","FAND<>","FAND<=","FAND>=",
            "FOR=","FOR>","FOR<","FOR<>","FOR<=","FOR>=",
            "DFLD=","DFLD>","DFLD<","DFLD<>","DFLD<=","DFLD>=",
            "DFAND=","DFAND>","DFAND<","DFAND<>","DFAND<=","DFAND>=",
            "DFOR=","DFOR>","DFOR<","DFOR<>","DFOR<=","DFOR>=",
        };



        #endregion CompareCommandType Logic Set


        /// <summary>
        /// Consulted only by IsProgramCompareCommand. None of these mnemonics appears in
        /// CompareCommand, so the compare lookups reject them.
        /// </summary>
        HashSet<string> ProgramOnlyCommands = new HashSet<string>(new[]
        {
            "LDP","ANDP","ORP","P",
            "LDF","ANDF","ORF", "F",
            "LDIP", "ANIP","ORIP",
            "LDIF","ANIF","ORIF"
        });
        /// <summary>
        /// Consulted only by IsFBCompareCommand; it lists the same six edge mnemonics as
        /// BooleanLogicCommand.
        /// </summary>
        HashSet<string> FBonlyCommands = new HashSet<string>(new[]
            {
            "NED","PED","ANED","APED","ONED","OPED"
        });

        /// <summary>
        /// Members get a StringType built with length 1 and unit STRING as their single accepted
        /// type.
        /// </summary>
        HashSet<string> StringLogicCommand = new HashSet<string>()
        {
            "$=","$>","$<","$<>","$<=","$>=","LD$=","LD$>","LD$<", "LD$<>",
            "LD$<=","LD$>=",
            "AND$=","AND$>","AND$<","AND$<>","AND$<=","AND$>=",
            "OR$=","OR$>","OR$<","OR$<>","OR$<=","OR$>="
        };

        /// <summary>
        /// This set compares names ignoring case. It applies only to the AS (old) firmware platform.
        /// </summary>
        HashSet<string> InvalidAsObjectNames = new HashSet<string>(
            new[] { "INV", "NED", "PED", "ATMR", "ATMRH", "ATMRM" },
            StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// This set also compares names ignoring case and applies only to the VFD (new) firmware
        /// platform.
        /// </summary>
        HashSet<string> InvalidVfdObjectNames = new HashSet<string>(new[] {
            "INV", "B", "DB", "NED", "PED"
        }, StringComparer.OrdinalIgnoreCase);


        // Constructor

        public CompareCommandManager(DeviceInfoObject deviceInfoObject) {
            // Only the reference is kept; the platform is derived from it again at each
            // validation, so later changes to the device object take effect.
            this.deviceInfoObject = deviceInfoObject;
        }

        // Method

        #region Get Compare Command
        public HashSet<string> GetCompareCommandNameList() {
            // Returns the live set, not a copy, so a caller that adds or removes entries changes
            // what TryGetCompareCommandByName accepts.
            return compareCommandNames;
        }
        public bool IsProgramCompareCommand(string instructionName) {
            bool result = false;
            // Upper-cased so that "ldp" matches "LDP"; a null name throws here.
            var name = instructionName.ToUpper();
            if(ProgramOnlyCommands.Contains(name)) {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Same test as IsProgramCompareCommand, run against the edge-instruction set.
        /// </summary>
        public bool IsFBCompareCommand(string instructionName) {
            bool result = false;
            var name = instructionName.ToUpper();
            if(FBonlyCommands.Contains(name)) {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Looks up a short block name and returns false without touching the ref arguments when
        /// the name is unknown. Types are appended to inputTypes, which must already be a list and
        /// is not cleared first.
        /// </summary>
        public bool TryGetCompareCommandByName(string instructionName,
                                               ref int inputAmount,
                                               ref List<BaseType> inputTypes,
                                                ref bool isOrBlock) {
            var name = instructionName.ToUpper();
            var ret = compareCommandNames.Contains(name);
            if(ret) {
                // Zone names such as "DZ>" give 3 inputs; every other accepted name, "&" or "ATMR"
                // for example, gives 2.
                var isTernary = ternaryCommandNames.Contains(name);
                inputAmount = isTernary ? ZONE_COMPARE_CMD_INPUT_COUNT : GENERAL_LOGIC_CMD_INPUT_COUNT;
                // Any accepted name outside the five type sets, such as "ATMR" or "INV", ends in
                // that method's last branch and receives TIME and TIMER.
                GetCompareCommandTypes(name, ref inputTypes);
                isOrBlock = false;
            }
            return ret;
        }

        /// <summary>
        /// Per-pin variant: fills one empty or named pin entry plus one type list per input instead
        /// of a single flat type list.
        /// </summary>
        public bool TryGetCompareCommandByName(string instructionName,
                                                ref int inputAmount,
                                                ref List<string> pinsName,
                                                ref List<List<BaseType>> inputTypes,
                                                ref bool isOrBlock) {
            var name = instructionName.ToUpper();
            var ret = compareCommandNames.Contains(name);
            if(ret) {
                var isTernary = ternaryCommandNames.Contains(name);
                inputAmount = isTernary ? ZONE_COMPARE_CMD_INPUT_COUNT : GENERAL_LOGIC_CMD_INPUT_COUNT;
                // Example: "Z>=" gives inputAmount 3 and adds three empty pin names, each paired
                // with WORD, BitWordStrct and SINT.
                GetCompareCommandTypes(name, inputAmount, ref pinsName, ref inputTypes);
                isOrBlock = false;
            }
            return ret;
        }

        /// <summary>
        /// Flat variant: appends the accepted types for the instruction to inputTypes, testing the
        /// sets in a fixed order so the first match wins.
        /// </summary>
        private void GetCompareCommandTypes(string instructionName,
                                                ref List<BaseType> inputTypes) {

            string name = instructionName.ToUpper();
            if(BooleanLogicCommand.Contains(name)) {
                //input 0: Boolean
                inputTypes.Add(new ElementaryType(ElementaryDataType.BOOL));
            } else if(WordLogicCommand.Contains(name)) {
                // input 1: Word
                inputTypes.Add(new ElementaryType(ElementaryDataType.WORD));
                // A word-width compare also accepts bit-word and short-integer operands, listed as
                // alternatives after WORD.
                inputTypes.Add(new ElementaryType(ElementaryDataType.BitWordStrct));
                inputTypes.Add(new ElementaryType(ElementaryDataType.SINT));
            } else if(DWordLogicCommand.Contains(name)) {
                // input 1: DWord
                inputTypes.Add(new ElementaryType(ElementaryDataType.DWORD));
                // Double-word compares accept DINT as well as DWORD.
                inputTypes.Add(new ElementaryType(ElementaryDataType.DINT));
            } else if(RealLogicCommand.Contains(name)) {
                // input 1: Real
                inputTypes.Add(new ElementaryType(ElementaryDataType.REAL));
            } else if(StringLogicCommand.Contains(name)) {
                // input 1: Array[] of Char
                inputTypes.Add(new StringType(1, StringUnit.STRING));
            } else {
                // input 0: Time
                // input 1: DTime
                inputTypes.Add(new ElementaryType(ElementaryDataType.TIME));
                // The final branch catches every name missing from the five sets above, not only
                // the timer compares.
                inputTypes.Add(new ElementaryType(ElementaryDataType.TIMER));
            }
        }

        /// <summary>
        /// Builds one candidate type list, then, if it is not empty, adds inputAmount pins that all
        /// point to that same list object. Changing one pin's list therefore changes all of them.
        /// </summary>
        private void GetCompareCommandTypes(string instructionName, int inputAmount,
                                                ref List<string> pinsName,
                                                ref List<List<BaseType>> inputTypes) {
            string name = instructionName.ToUpper();
            List<BaseType> res = new List<BaseType>();

            if(BooleanLogicCommand.Contains(name)) {
                res.Add(new ElementaryType(ElementaryDataType.BOOL));
            } else if(WordLogicCommand.Contains(name)) {
                // input 1: Word
                res.Add(new ElementaryType(ElementaryDataType.WORD));
                res.Add(new ElementaryType(ElementaryDataType.BitWordStrct));
                res.Add(new ElementaryType(ElementaryDataType.SINT));

            } else if(DWordLogicCommand.Contains(name)) {
                // input 1: DWord
                res.Add(new ElementaryType(ElementaryDataType.DWORD));
                res.Add(new ElementaryType(ElementaryDataType.DINT));
            } else if(RealLogicCommand.Contains(name)) {
                // input 1: Real
                res.Add(new ElementaryType(ElementaryDataType.REAL));
            } else if(StringLogicCommand.Contains(name)) {
                // input 1: Array[] of Char
                res.Add(new StringType(1, StringUnit.STRING));
            }

            // A non-empty list means a typed compare: every pin is unnamed and shares the same
            // accepted types.
            if(res.Count > 0) {
                for(int i = 0; i < inputAmount; i++) {
                    pinsName.Add(string.Empty);
                    // Adds the same list reference on each pass, not a copy.
                    inputTypes.Add(res);
                }
            } else if(name == "ATMR" || name == "ATMRH" || name == "ATMRM") {
                // input 0: Time
                var tno = new List<BaseType>
                {
                    new ElementaryType(ElementaryDataType.TIME),
                };
                // The timer compares get exactly two named pins whatever inputAmount says. Any
                // other name that matched no set adds nothing.
                pinsName.Add("Tno");
                inputTypes.Add(tno);

                // input 1: DTime
                var tsv = new List<BaseType>
                {
                    new ElementaryType(ElementaryDataType.WORD),
                    new ElementaryType(ElementaryDataType.SINT),
                };
                // The second timer pin accepts WORD or SINT rather than a time type.
                pinsName.Add("Tsv");
                inputTypes.Add(tsv);
            }
        }

        /// <summary>
        /// Looks up a full mnemonic, reporting its short name, input count, flat input types and OR
        /// flag. It returns false and leaves the ref arguments as they are when the mnemonic is
        /// unknown.
        /// </summary>
        public bool TryGetCompareCommandByInstruction(string instruct,
                                                ref string instructionName,
                                                ref int inputAmount,
                                                ref List<BaseType> inputTypes,
                                                ref bool isOrBlock) {
            var instr = instruct.ToUpper();
            // A mnemonic must be in CompareCommand and also have a short-name entry; otherwise the
            // indexer below would throw.
            var ret = CompareCommand.Contains(instr) && mapInstrToName.ContainsKey(instr);
            if(ret) {
                instructionName = mapInstrToName[instr];

                // Example: "ORZ<=" gives name "Z<=", inputAmount 3, the word types, and isOrBlock
                // true.
                var isTernary = ternaryCompareCommand.Contains(instr);
                inputAmount = isTernary ? ZONE_COMPARE_CMD_INPUT_COUNT : GENERAL_LOGIC_CMD_INPUT_COUNT;

                // The full mnemonic is passed on, not the short name; the type sets list long
                // forms such as "FAND<" and "DBORI" for this purpose.
                GetCompareCommandTypes(instr, ref inputTypes);
                isOrBlock = orCompareCommand.Contains(instr);
            }
            return ret;
        }
        /// <summary>
        /// Per-pin counterpart of the overload above, reusing the same membership and zone tests.
        /// </summary>
        public bool TryGetCompareCommandByInstruction(string instruct,
                                                ref string instructionName,
                                                ref int inputAmount,
                                                ref List<string> pinsName,
                                                ref List<List<BaseType>> inputTypes,
                                                ref bool isOrBlock) {
            var instr = instruct.ToUpper();
            var ret = CompareCommand.Contains(instr) && mapInstrToName.ContainsKey(instr);
            if(ret) {
                instructionName = mapInstrToName[instr];

                var isTernary = ternaryCompareCommand.Contains(instr);
                inputAmount = isTernary ? ZONE_COMPARE_CMD_INPUT_COUNT : GENERAL_LOGIC_CMD_INPUT_COUNT;

                // Shares the pin-building rules of the per-pin helper, so "ATMRH" gives the "Tno"
                // and "Tsv" pins.
                GetCompareCommandTypes(instr, inputAmount, ref pinsName, ref inputTypes);
                isOrBlock = orCompareCommand.Contains(instr);
            }
            return ret;
        }
        /// <summary>
        /// Name-only lookup. On failure instructionName is the empty string, so callers can test
        /// either the return value or the name.
        /// </summary>
        public bool TryGetCompareCommandByInstruction(string instruct,
                                                     out string instructionName) {
            instructionName = string.Empty;

            string name = instruct.ToUpper();
            if(CompareCommand.Contains(name)) {
                // Only membership in CompareCommand is tested before the map is indexed, unlike
                // the overloads above, which also test ContainsKey.
                instructionName = mapInstrToName[name];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the LD mnemonic for a short name, or the empty string when the name is unknown.
        /// Unlike the other lookups it does not upper-case, so the match is case-sensitive.
        /// </summary>
        public string TryGetCompareInstructionByInstructionName(string instructionName) {
            string instruct = string.Empty;
            var sname = instructionName;
            if(mapNameToInstr.ContainsKey(sname)) {
                instruct = mapNameToInstr[sname];
            }
            return instruct;
        }
        #endregion Get Compare Command




        // Event handler
        public void ValidateNameEventHandler(object sender, ValidateNameEventArgs e) {
            // Upper-casing here makes no difference to the reserved-name sets, which already
            // ignore case.
            var name = e.Name.ToUpper();
            if(IsInValidObjectName(name)) {
                // Only ever sets the flag to true, so a rejection made earlier by another handler
                // for the same event is kept.
                e.IsNotValid = true;
            }
        }

        /// <summary>
        /// Returns true only when the device's platform is AS or VFD and the name appears in that
        /// platform's reserved set.
        /// </summary>
        private bool IsInValidObjectName(string name) {
            bool result = false;
            // The platform is looked up again on each call from the device given at construction.
            // A platform that is neither AS (the old firmware) nor VFD (the new) rejects no names.
            var productType = DeviceOption.GetFwPlatform(deviceInfoObject.ProductType,
                                                            deviceInfoObject.ProductSeries);
            if(productType == DeviceOption.E_FW_PLATFORM.E_AS) {
                if(InvalidAsObjectNames.Contains(name)) {
                    result = true;
                }
            } else if(productType == DeviceOption.E_FW_PLATFORM.E_VFD) {
                if(InvalidVfdObjectNames.Contains(name)) {
                    result = true;
                }
            }
            return result;
        }

    }
}
