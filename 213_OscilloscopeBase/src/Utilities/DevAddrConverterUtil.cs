/*
 * Converts between device names written as text, such as D100, D10.3 or SM5, and a numeric address
 * paired with a register type, using address tables that each subclass supplies. BeginAddrDevPair
 * describes one block of consecutive addresses: a name, a start address, a length, an optional
 * word-number offset, and whether the block holds bits packed sixteen to a word.
 * DevAddrConverterBase asks its subclass for four tables and combines them differently for each
 * direction. Converting a name builds a regex from the table names, range-checks the number and
 * computes the address. Converting an address scans the relevant tables in order and formats the
 * first block that contains it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace OscilloscopeBase.Utilities
{
    /// <summary>
    /// A plain block maps word n to BeginAddr + n − WordBeginIdx, and its Length counts words. A
    /// dotted block maps n.b to BeginAddr + 16n + b, and its Length counts bits.
    /// </summary>
    public class BeginAddrDevPair
    {
        /// <summary>
        /// The register type is returned with each converted address and decides which tables the
        /// reverse lookup searches.
        /// </summary>
        public enum TypesOfRegister
        {
            BoolRegister,
            ValueRegister, // include 'Data Register' and 'Data & Index Register'
            BoolAndValueRegister, // include counter and timer. Can access as bool register or value register
        }
        /// <summary>
        /// Octal entries take their address range from GetTransformedDevWithDotFromOctBoolDev
        /// instead of their own fields, and their numbers are written and read in base 8.
        /// </summary>
        public enum TypesOfRegisterIdx
        {
            Octal, // base on 8
            Decimal, // base on 10
        }
        /// <summary>
        /// While range checking is on, AtThisRange never matches a block left at this start
        /// address.
        /// </summary>
        public const UInt32 NOT_DEFINED_ADDRESS = 0xFFFFFFFF;
        /// <summary>
        /// The word number that BeginAddr stands for. Parsing applies it only to plain blocks,
        /// while formatting adds it for both plain and dotted blocks.
        /// </summary>
        public UInt32 WordBeginIdx
        {
            get { return this.wordBeginIdx; }
            set { this.wordBeginIdx = value; }
        }
        /// <summary>
        /// Added to the bit number only when a dotted address is formatted; parsing ignores it.
        /// </summary>
        public UInt32 BitBeginIdx
        {
            get { return this.bitBeginIdx; }
            set { this.bitBeginIdx = value; }
        }
        public UInt32 BeginAddr
        {
            get { return this.beginAddr; }
            set { this.beginAddr = value; }
        }
        public string DeviceName
        {
            get { return this.deviceName; }
            set { this.deviceName = value; }
        }
        public UInt32 Length
        {
            get { return this.length; }
            set { this.length = value; }
        }
        public TypesOfRegisterIdx RegisterIdxType
        {
            get { return this.registerIdxType; }
            set { this.registerIdxType = value; }
        }
        public TypesOfRegister RegisterType
        {
            get { return this.registerType; }
            set { this.registerType = value; }
        }
        /// <summary>
        /// Dotted blocks take part in the bit pass of the reverse lookup and are parsed only with
        /// the dotted pattern.
        /// </summary>
        public bool IsWithDot
        {
            get { return this.isWithDot; }
            set { this.isWithDot = value; }
        }
        /// <summary>
        /// When false, AtThisRange accepts every address, so the block matches anything that
        /// reaches it in a scan.
        /// </summary>
        public bool NeedToCheckRange
        {
            get { return this.needToCheckRange; }
            set { this.needToCheckRange = value; }
        }
        private UInt32 wordBeginIdx = 0;
        private UInt32 bitBeginIdx = 0;
        private UInt32 beginAddr = NOT_DEFINED_ADDRESS;
        private string deviceName = "";
        private UInt32 length = 0;
        private TypesOfRegisterIdx registerIdxType = TypesOfRegisterIdx.Decimal;
        private TypesOfRegister registerType = TypesOfRegister.BoolRegister;
        private bool isWithDot = false;
        private bool needToCheckRange = true;

        public BeginAddrDevPair() { this.registerIdxType = TypesOfRegisterIdx.Decimal; }
        /// <summary>
        /// Half-open test: BeginAddr &lt;= addr &lt; BeginAddr + Length. The undefined-address test
        /// runs first, so the sum is not evaluated for 0xFFFFFFFF. Example: SM at 0x4000 with
        /// length 2048 accepts 0x47FF but not 0x4800.
        /// </summary>
        public virtual bool AtThisRange(UInt32 addr) { return !this.NeedToCheckRange || this.BeginAddr != NOT_DEFINED_ADDRESS && (addr >= this.BeginAddr && addr < (this.BeginAddr + this.Length)); }
    };

    /// <summary>
    /// Subclasses supply only the four table methods, and they are called again on each conversion.
    /// A null or empty table is skipped by every caller here.
    /// </summary>
    public abstract class DevAddrConverterBase : IDevAddrConverter
    {
        /// <summary>
        /// These names are inserted unescaped into a regex alternation and compared without regard
        /// to case.
        /// </summary>
        public const string REGISTER_M = "M";
        public const string REGISTER_SM = "SM";
        public const string REGISTER_X = "X";
        public const string REGISTER_Y = "Y";
        public const string REGISTER_D = "D";
        public const string REGISTER_W = "W";
        public const string REGISTER_U = "U";
        public const string REGISTER_SR = "SR";
        public const string REGISTER_T = "T";
        public const string REGISTER_C = "C";
        public const string REGISTER_HC = "HC";
        public const string REGISTER_AR = "AR";

        /// <summary>
        /// The bit table supplies its non-dotted entries to the bit pass of the reverse lookup and
        /// all its entries to the parsing pool.
        /// </summary>
        protected abstract BeginAddrDevPair[] GetBoolBeginAddrDevDef();
        /// <summary>
        /// Plain entries serve the word pass and dotted entries the bit pass. Parsing tries this
        /// table before the pool.
        /// </summary>
        protected abstract BeginAddrDevPair[] GetValueCanDotBeginAddrDevDef();
        /// <summary>
        /// Word-only entries serve the word pass and the parsing pool.
        /// </summary>
        protected abstract BeginAddrDevPair[] GetValueBeginAddrDevDef();
        /// <summary>
        /// Both-ways entries are tried after the main table in either pass, and are also part of
        /// the parsing pool.
        /// </summary>
        protected abstract BeginAddrDevPair[] GetBoolAndValueBeginAddrDevDef();

        /// <summary>
        /// outAddr and outRegisterType carry a result only when true is returned.
        /// </summary>
        public bool IsLegalDeviceName(string deviceName, ref UInt32 outAddr, ref BeginAddrDevPair.TypesOfRegister outRegisterType)
        {
            if (this.ConvertDeviceToAddress(deviceName, ref outAddr, ref outRegisterType))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// BoolRegister selects the bit pass. ValueRegister and BoolAndValueRegister both select
        /// the word pass, and the both-ways table is tried only when that pass finds nothing.
        /// Example with AHMotionDevAddrConverter: BoolRegister and 0x6012 give offset 18, word 18
        /// &gt;&gt; 4 = 1 and bit 18 &amp; 0xF = 2, so the name is X1.2.
        /// </summary>
        public bool IsLegalDeviceAddr(BeginAddrDevPair.TypesOfRegister type, UInt32 addr, ref string outDeviceName)
        {
            bool b = false;
            bool isBoolRegisterType = (type == BeginAddrDevPair.TypesOfRegister.BoolRegister);
            string deviceName = null;
            if (isBoolRegisterType)
            {
                if ((deviceName = this.AddressToBoolDevice(addr)) != null)
                {
                    b = true;
                }
                else if ((deviceName = this.AddressToBoolAndValueDevice(addr)) != null)
                {
                    b = true;
                }
            }
            else
            {
                if ((deviceName = this.AddressToValueDevice(addr)) != null)
                {
                    b = true;
                }
                else if ((deviceName = this.AddressToBoolAndValueDevice(addr)) != null)
                {
                    b = true;
                }
            }
            // outDeviceName is left untouched when no device is found.
            if (b)
            {
                outDeviceName = deviceName;
            }
            return b;
        }

        /// <summary>
        /// 重載這個在 Bool Register 是以 八進制 顯示時，處理 address 的超界判斷
        /// </summary>
        /// <returns></returns>
        protected virtual BeginAddrDevPair[] GetTransformedDevWithDotFromOctBoolDev()
        {
            // Null means there are no octal devices: Octal entries then never match an address,
            // and their names are parsed with the plain decimal formula.
            return null;
        }
        /// <summary>
        /// The bit table's non-dotted entries come first, then the dotted entries of the
        /// word-and-bit table, so an earlier block wins where ranges overlap.
        /// </summary>
        private string AddressToBoolDevice(UInt32 addr)
        {
            BeginAddrDevPair[] resultBoolDev = this.GetBoolBeginAddrDevDef();
            BeginAddrDevPair[] resultCanDotDev = this.GetValueCanDotBeginAddrDevDef();
            List<BeginAddrDevPair> outListBoolDev = new List<BeginAddrDevPair>();
            if (resultBoolDev != null && resultBoolDev.Length != 0)
            {
                foreach (BeginAddrDevPair d in resultBoolDev)
                {
                    if (!d.IsWithDot)
                    {
                        outListBoolDev.Add(d);
                    }
                }
            }
            if (resultCanDotDev != null && resultCanDotDev.Length != 0)
            {
                foreach (BeginAddrDevPair d in resultCanDotDev)
                {
                    if (d.IsWithDot)
                    {
                        outListBoolDev.Add(d);
                    }
                }
            }
            return this.FindTheClosestDeviceName(outListBoolDev.ToArray(), addr);
        }
        /// <summary>
        /// Dotted blocks are never in this list, so a plain block can share a start address with a
        /// dotted one, as Y and Y.bit do at 0xA000.
        /// </summary>
        private string AddressToValueDevice(UInt32 addr)
        {
            BeginAddrDevPair[] resultCanDotDev = this.GetValueCanDotBeginAddrDevDef();
            BeginAddrDevPair[] resultValueDev = this.GetValueBeginAddrDevDef();
            List<BeginAddrDevPair> outListValueDev = new List<BeginAddrDevPair>();
            if (resultCanDotDev != null && resultCanDotDev.Length != 0)
            {
                foreach (BeginAddrDevPair d in resultCanDotDev)
                {
                    if (!d.IsWithDot)
                    {
                        outListValueDev.Add(d);
                    }
                }
            }
            if (resultValueDev != null && resultValueDev.Length != 0)
            {
                foreach (BeginAddrDevPair d in resultValueDev)
                {
                    if (!d.IsWithDot)
                    {
                        outListValueDev.Add(d);
                    }
                }
            }
            return this.FindTheClosestDeviceName(outListValueDev.ToArray(), addr);
        }
        private string AddressToBoolAndValueDevice(UInt32 addr)
        {
            BeginAddrDevPair[] resultCounterTimerDev = this.GetBoolAndValueBeginAddrDevDef();
            return this.FindTheClosestDeviceName(resultCounterTimerDev, addr);
        }
        /// <summary>
        /// Returns the first block in array order that contains addr, or null when none does. An
        /// Octal entry is checked against the same-named transformed block, and its offset is
        /// printed in base 8 with no bit part. A dotted block splits the offset into a word and a
        /// bit. A plain block prints the offset plus WordBeginIdx.
        /// </summary>
        private string FindTheClosestDeviceName(BeginAddrDevPair[] startPos, UInt32 addr)
        {
            // Read only after a match has set it, so the initial value never reaches the output.
            UInt32 passToLengthForSpecificCase = 0xFFFFFFFF;
            string fullDevice = null;
            BeginAddrDevPair matchDev = null;
            bool isOctalDevice = false;
            if (startPos != null)
            {
                // find which device on this addr.
                foreach (BeginAddrDevPair d in startPos)
                {
                    if (d.RegisterIdxType == BeginAddrDevPair.TypesOfRegisterIdx.Octal)
                    {
                        BeginAddrDevPair[] tmpChkStartPos = this.GetTransformedDevWithDotFromOctBoolDev();
                        if (tmpChkStartPos != null)
                        {
                            foreach (BeginAddrDevPair tmpD in tmpChkStartPos)
                            {
                                if (tmpD.DeviceName.Equals(d.DeviceName, StringComparison.OrdinalIgnoreCase))
                                {
                                    if (tmpD.AtThisRange(addr))
                                    {
                                        matchDev = d;
                                        fullDevice = tmpD.DeviceName;
                                        // The offset is measured from the transformed block, whose
                                        // start need not equal the Octal entry's own BeginAddr.
                                        passToLengthForSpecificCase = addr - tmpD.BeginAddr;
                                        isOctalDevice = true;
                                        break;
                                    }
                                }
                            }
                            // Ends the outer scan as well once the inner scan has matched.
                            if (matchDev != null) { break; }
                        }
                    }
                    else
                    {
                        if (d.AtThisRange(addr))
                        {
                            matchDev = d;
                            fullDevice = d.DeviceName;
                            passToLengthForSpecificCase = addr - d.BeginAddr;
                            break;
                        }
                    }
                }
            }
            if (matchDev != null)
            {
                // Example: the block at 0x20008000 with WordBeginIdx 32768 turns address
                // 0x20008005 into 5 + 32768, so D32773.
                UInt32 tmpWordIdx = passToLengthForSpecificCase + matchDev.WordBeginIdx;
                UInt32 tmpBitIdx = matchDev.BitBeginIdx;
                if (matchDev.IsWithDot)
                {
                    // Sixteen bits per word: offset 163 gives word 10 and bit 3.
                    tmpWordIdx = (passToLengthForSpecificCase >> 4) + matchDev.WordBeginIdx;
                    tmpBitIdx = (passToLengthForSpecificCase & 0xF) + matchDev.BitBeginIdx;
                }
                // In the octal case tmpWordIdx is not used; offset 15 prints as 17, giving X17.
                fullDevice += (isOctalDevice ? Convert.ToString(passToLengthForSpecificCase, 8) : tmpWordIdx.ToString());
                if (matchDev.IsWithDot)
                {
                    fullDevice += ("." + tmpBitIdx.ToString());
                }
            }
            return fullDevice;
        }
        /// <summary>
        /// Holds one parsed name: the upper-cased letters, the word number, and the bit number when
        /// a dot was present.
        /// </summary>
        private class RegisterTokenData
        {
            public string FullRegisterStr { get { return this.fullRegisterStr; } set { this.fullRegisterStr = value; } }
            public string RegisterName { get { return this.registerName; } set { this.registerName = value; } }
            public int WordNum { get { return this.wordNum; } set { this.wordNum = value; } }
            public bool HasBitNum { get { return this.hasBitNum; } set { this.hasBitNum = value; } }
            public int BitNum { get { return this.bitNum; } set { this.bitNum = value; } }
            private string fullRegisterStr = "";
            private string registerName = "";
            private int wordNum = 0;
            private bool hasBitNum = false;
            private int bitNum = 0;
        }
        /// <summary>
        /// Builds an anchored pattern from the names of entries whose dotted flag equals withDot,
        /// for example ^(X|Y|D|W|U)([\d]+)\.([\d]+)$ for dotted names. A null or empty table yields
        /// an empty string.
        /// </summary>
        private string GetRegexStr(BeginAddrDevPair[] pairs, bool withDot)
        {
            string restr = "";
            if (pairs != null && pairs.Length != 0)
            {
                restr += "^(";
                for (int i = 0; i < pairs.Length; i++)
                {
                   BeginAddrDevPair tmp = pairs[i];
                    if (withDot && tmp.IsWithDot || (!withDot && !tmp.IsWithDot))
                    {
                        restr += tmp.DeviceName.Trim();
                        if (i < pairs.Length - 1) restr += "|";
                    }
                }
                restr += ")([\\d]+)";
                if (withDot) restr += "\\.([\\d]+)";
                restr += "$";
            }
            return restr;
        }
        /// <summary>
        /// Succeeds when the pattern matches and a same-named entry of the same kind exists. Plain
        /// numbers must also lie within Length after WordBeginIdx is subtracted; dotted numbers are
        /// range-checked later against the final address. outResult is written as soon as the
        /// pattern matches, even if the range check then fails.
        /// </summary>
        private bool ChkRegexConditions(BeginAddrDevPair[] pairs, bool withDot, string registerStr, ref RegisterTokenData outResult)
        {
            bool res = false;
            string restr = this.GetRegexStr(pairs, withDot);
            // An empty pattern would match any string, so an empty table matches nothing.
            if (restr.Length == 0) return res;
            // The pattern is rebuilt and compiled on every call.
            Regex r = new Regex(restr, RegexOptions.IgnoreCase | RegexOptions.Compiled);
            Match s = r.Match(registerStr);
            if (s.Success)
            {
                outResult.FullRegisterStr = registerStr;
                outResult.RegisterName = s.Groups[1].Value.ToUpper();
                // A digit string too long for int makes int.Parse throw; the catch in
                // ConvertDeviceToAddress turns that into false.
                outResult.WordNum = int.Parse(s.Groups[2].Value);
                // The group count depends on the pattern, not the input, so four groups exist
                // exactly when the dotted pattern was used.
                outResult.HasBitNum = (s.Groups.Count == 4);
                if (outResult.HasBitNum)
                {
                    outResult.BitNum = int.Parse(s.Groups[3].Value);
                }
                bool chkRangeFound = false;
                foreach (BeginAddrDevPair b in pairs)
                {
                    if (b.DeviceName.Equals(outResult.RegisterName, StringComparison.OrdinalIgnoreCase) && (b.IsWithDot == outResult.HasBitNum))
                    {
                        if (outResult.HasBitNum)
                        {
                            chkRangeFound = true;
                            break;
                        }
                        // Example: D40000 against the block with WordBeginIdx 32768 gives 7232,
                        // which is below 32768, so the name passes.
                        int tmp = outResult.WordNum - (int)b.WordBeginIdx;
                        if (tmp >= 0 && tmp < b.Length)
                        {
                            chkRangeFound = true;
                            break;
                        }
                    }
                }
                res = chkRangeFound;
            }
            return res;
        }
        /// <summary>
        /// Both patterns are anchored and only the dotted one allows a dot, so at most one can
        /// match a given string; the dotted pattern is tried first when canDot is set.
        /// </summary>
        private bool ChkRegisterStrMatchTheCondition(BeginAddrDevPair[] pairs, bool canDot, string registerStr, ref RegisterTokenData outResult)
        {
            bool isMatch = false;
            if (canDot)
            {
                if (this.ChkRegexConditions(pairs, true, registerStr, ref outResult) || this.ChkRegexConditions(pairs, false, registerStr, ref outResult))
                {
                    isMatch = true;
                }
            }
            else
            {
                if (this.ChkRegexConditions(pairs, false, registerStr, ref outResult))
                {
                    isMatch = true;
                }
            }
            return isMatch;
        }
        /// <summary>
        /// Every failure is raised as an exception and becomes false in the catch: a null or
        /// unknown name, a bit above 15, a non-octal digit or an address out of range. The
        /// word-and-bit table is tried first, and only if its patterns fail is the pool of the
        /// other three tables tried, with plain names only.
        /// </summary>
        private bool ConvertDeviceToAddress(string device, ref UInt32 outAddr, ref BeginAddrDevPair.TypesOfRegister outRegisterType)
        {
            bool isSuccess = false;
            try
            {
                if (device == null) throw new Exception("device is null");
                string errExStr = "cannot recognize device (" + device + ")";
                // Only the ends are trimmed, so a name with an inner space, such as D 10, still
                // fails.
                device = device.ToUpper().Trim();
                List<BeginAddrDevPair> registerPool = new List<BeginAddrDevPair>();
                BeginAddrDevPair[] reg_rw_D_W_M_and_Y_and_X = this.GetValueCanDotBeginAddrDevDef();
                BeginAddrDevPair[] reg_rw_M_and_SM = this.GetBoolBeginAddrDevDef();
                BeginAddrDevPair[] reg_rw_T_and_C_and_HC = this.GetBoolAndValueBeginAddrDevDef();
                BeginAddrDevPair[] reg_rw_SR = this.GetValueBeginAddrDevDef();
                // Pool order is bit, both-ways, then word-only, and the first entry with the
                // parsed name decides the address.
                if (reg_rw_M_and_SM != null && reg_rw_M_and_SM.Length != 0) registerPool.AddRange(reg_rw_M_and_SM);
                if (reg_rw_T_and_C_and_HC != null && reg_rw_T_and_C_and_HC.Length != 0) registerPool.AddRange(reg_rw_T_and_C_and_HC);
                if (reg_rw_SR != null && reg_rw_SR.Length != 0) registerPool.AddRange(reg_rw_SR);
                BeginAddrDevPair[] reg_rw_TOTAL_POOL = registerPool.ToArray();
                RegisterTokenData tokenData = new RegisterTokenData();
                UInt32 passToAddr = 0;
                BeginAddrDevPair.TypesOfRegister passToRegisterType = BeginAddrDevPair.TypesOfRegister.BoolRegister;
                if (this.ChkRegisterStrMatchTheCondition(reg_rw_D_W_M_and_Y_and_X, true, device, ref tokenData))
                {
                    // Example: D10.3 skips the plain D blocks because a bit is present, and
                    // reaches dotted D at 0x10000000, giving 0x10000000 + 163.
                    foreach (BeginAddrDevPair d in reg_rw_D_W_M_and_Y_and_X)
                    {
                        string atThisDeviceName = d.DeviceName.Trim();
                        if (atThisDeviceName.Equals(tokenData.RegisterName, StringComparison.OrdinalIgnoreCase))
                        {
                            bool isMatchCond = false;
                            if (d.IsWithDot)
                            {
                                if (tokenData.HasBitNum)
                                {
                                    // Only bits 0–15 are accepted, so D10.16 is rejected.
                                    if (tokenData.BitNum > 15) throw new Exception(errExStr);
                                    passToAddr = d.BeginAddr + (UInt32)(16 * tokenData.WordNum + tokenData.BitNum);
                                    isMatchCond = true;
                                }
                            }
                            else
                            {
                                bool isMatchAddrRange = false;
                                int tmp = (tokenData.WordNum - (int)d.WordBeginIdx);
                                if (tmp >= 0 && tmp < d.Length)
                                {
                                    isMatchAddrRange = true;
                                }
                                if (isMatchAddrRange && !tokenData.HasBitNum)
                                {
                                    // Example: D40000 in the block at 0x20008000 with WordBeginIdx
                                    // 32768 converts to 0x20009C40.
                                    passToAddr = d.BeginAddr + (UInt32)tokenData.WordNum - d.WordBeginIdx;
                                    isMatchCond = true;
                                }
                            }
                            if (isMatchCond)
                            {
                                passToRegisterType = d.RegisterType;
                                // The final check against the block's own range is the only bound
                                // on dotted addresses.
                                if (!d.AtThisRange(passToAddr)) throw new Exception(errExStr);
                                isSuccess = true;
                                break;
                            }
                        }
                    }
                }
                else if (this.ChkRegisterStrMatchTheCondition(reg_rw_TOTAL_POOL, false, device, ref tokenData))
                {
                    foreach (BeginAddrDevPair d in reg_rw_TOTAL_POOL)
                    {
                        string atThisDeviceName = d.DeviceName.Trim();
                        if (atThisDeviceName.Equals(tokenData.RegisterName, StringComparison.OrdinalIgnoreCase))
                        {
                            bool isMatchCond = false;
                            BeginAddrDevPair[] tmpChkStartPos = this.GetTransformedDevWithDotFromOctBoolDev();
                            if (tmpChkStartPos != null)
                            {
                                foreach (BeginAddrDevPair tmpD in tmpChkStartPos)
                                {
                                    if (atThisDeviceName.Equals(tmpD.DeviceName, StringComparison.OrdinalIgnoreCase))
                                    {
                                        string reCalcTokenData = tokenData.WordNum.ToString();
                                        // X17 is read as octal and gives 15. A digit 8 or 9 makes
                                        // Convert.ToInt32 throw, which ends as false.
                                        int numFrom8Dec = Convert.ToInt32(reCalcTokenData, 8);
                                        passToAddr = tmpD.BeginAddr + (UInt32)numFrom8Dec;
                                        passToRegisterType = tmpD.RegisterType;
                                        if (!tmpD.AtThisRange(passToAddr)) throw new Exception(errExStr);
                                        isMatchCond = true;
                                        break;
                                    }
                                }
                            }
                            if (!isMatchCond)
                            {
                                // Non-octal pool registers use the written number less WordBeginIdx
                                // as offset from BeginAddr.
                                passToAddr = d.BeginAddr + (UInt32)tokenData.WordNum - d.WordBeginIdx;
                                passToRegisterType = d.RegisterType;
                                if (!d.AtThisRange(passToAddr)) throw new Exception(errExStr);
                                isMatchCond = true;
                            }
                            isSuccess = isMatchCond;
                            // Only the first pool entry with this name is considered.
                            break;
                        }
                    }
                }
                else
                {
                    throw new Exception(errExStr);
                }
                // Also reached when the first branch found no fitting entry; the outputs then hold
                // 0 and BoolRegister while the result stays false.
                outAddr = passToAddr;
                outRegisterType = passToRegisterType;
            }
            catch (Exception)
            {
                isSuccess = false;
            }
            return isSuccess;
        }
    };
}
