/*
 * Builds five built-in data types and registers each with the DutManager it is given: the
 * structures STEP, ACTION and TRANSITION, and the unions Union16 and Union32. For each type, its
 * members are created one by one with AddVariable in a fixed sequence. The finished type is
 * wrapped in a named DataType flagged as a system default and valid, then passed to
 * dutManager.AddDataType. The three structures are also flagged hidden as whole types, and most of
 * their members are hidden individually. The two unions carry no hidden flag at either level.
 * Nothing is read back from the manager, so the types are independent of each other and of call
 * order.
 */
using System;
using System.Collections.Generic;
using PelreLin.DranoVel.PLC.Devices;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DIAStudio.Programming.Compilation;
using PelreLin.DranoVel.Programming.Compilation.Function.Compile;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DIAStudio.Tag.Type;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Programming.Compilation;
using PelreLin.DranoVel.PLC;

namespace PelreLin.DranoVel.PLC {

    public partial class AS : PLCDeviceBase, IGnuCCompile, IBuildEvent, IDisposable, IFindReplace, IBatchReplaceRegister, IUpdateItemsCheckStatusAndCodeUsage
    {
        #region Dut
        /// <summary>
        /// Each call creates fresh type objects and calls AddDataType five times, in the order
        /// STEP, ACTION, TRANSITION, Union16, Union32; it does not check whether types with these
        /// names already exist, so any handling of repeats is left to AddDataType. A null
        /// dutManager is first dereferenced at the STEP registration, so STEP's members are already
        /// built when the NullReferenceException is thrown.
        /// </summary>
        private void AddSystemDut(DutManager dutManager)
        {
            // STEP ends up with 26 members: 16 BOOLs, then one WORD, then 9 DWORDs. Only X, done,
            // firstScan, lastScan, counter, timePreset, maxTime and T are left visible; every
            // other member is marked IsHidden.
            StructType SfcStepType = new StructType();
            SfcStepType.AddVariable(new Variable("X", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local));
            SfcStepType.AddVariable(new Variable("done", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local));

            // firstScan and lastScan complete the four visible BOOLs at the head of the structure,
            // ahead of every hidden member.
            SfcStepType.AddVariable(new Variable("firstScan", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local));
            SfcStepType.AddVariable(new Variable("lastScan", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local));
            
            // Four hidden reserved BOOLs follow the visible flags, keeping the names
            // statusReserved1 to statusReserved4 in the sequence between lastScan and preState.
            SfcStepType.AddVariable(new Variable("statusReserved1", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local) { IsHidden = true });
            SfcStepType.AddVariable(new Variable("statusReserved2", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local) { IsHidden = true });
            SfcStepType.AddVariable(new Variable("statusReserved3", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local) { IsHidden = true });
            SfcStepType.AddVariable(new Variable("statusReserved4", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local) { IsHidden = true });
            
            // preState, new and old are hidden BOOLs; new and old are only string literals here,
            // so the C# keywords do not clash with them.
            SfcStepType.AddVariable(new Variable("preState", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local) { IsHidden = true });
            SfcStepType.AddVariable(new Variable("new", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local) { IsHidden = true });
            SfcStepType.AddVariable(new Variable("old", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local) { IsHidden = true });
            
            // statusReserved5 to statusReserved9 bring the BOOL group to 16 members: 4 visible, 4
            // reserved, 3 named hidden and these 5.
            SfcStepType.AddVariable(new Variable("statusReserved5", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local) { IsHidden = true });
            SfcStepType.AddVariable(new Variable("statusReserved6", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local) { IsHidden = true });
            SfcStepType.AddVariable(new Variable("statusReserved7", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local) { IsHidden = true });
            SfcStepType.AddVariable(new Variable("statusReserved8", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local) { IsHidden = true });
            SfcStepType.AddVariable(new Variable("statusReserved9", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local) { IsHidden = true });
            
            // One hidden WORD separates the BOOL group from the DWORD group; in ACTION the WORDs
            // are placed after the DWORDs instead.
            SfcStepType.AddVariable(new Variable("reserved1", new ElementaryType(ElementaryDataType.WORD), VarScope.Local) { IsHidden = true });
            // counter, timePreset and maxTime are visible DWORDs, while timeBase between maxTime
            // and T is hidden.
            SfcStepType.AddVariable(new Variable("counter", new ElementaryType(ElementaryDataType.DWORD), VarScope.Local));
            SfcStepType.AddVariable(new Variable("timePreset", new ElementaryType(ElementaryDataType.DWORD), VarScope.Local));
            SfcStepType.AddVariable(new Variable("maxTime", new ElementaryType(ElementaryDataType.DWORD), VarScope.Local));
            SfcStepType.AddVariable(new Variable("timeBase", new ElementaryType(ElementaryDataType.DWORD), VarScope.Local) { IsHidden = true });
            SfcStepType.AddVariable(new Variable("T", new ElementaryType(ElementaryDataType.DWORD), VarScope.Local));
            
            // Four hidden DWORD reserves close STEP, giving nine DWORDs in total: counter,
            // timePreset, maxTime, timeBase, T and reserved2 to reserved5.
            SfcStepType.AddVariable(new Variable("reserved2", new ElementaryType(ElementaryDataType.DWORD), VarScope.Local) { IsHidden = true });
            SfcStepType.AddVariable(new Variable("reserved3", new ElementaryType(ElementaryDataType.DWORD), VarScope.Local) { IsHidden = true });
            SfcStepType.AddVariable(new Variable("reserved4", new ElementaryType(ElementaryDataType.DWORD), VarScope.Local) { IsHidden = true });
            SfcStepType.AddVariable(new Variable("reserved5", new ElementaryType(ElementaryDataType.DWORD), VarScope.Local) { IsHidden = true });

            // The object initializer runs after the DataType constructor, so these three flags
            // override any values the constructor assigns. IsHidden here applies to the whole STEP
            // type, separately from the member-level flags.
            DataType SfcStepTypeDUT = new DataType("STEP", SfcStepType)
            {
                IsSystemDefault = true,
                IsHidden = true,
                IsValid = true
            };
            // STEP is registered before ACTION is built; an exception thrown here leaves the
            // remaining four types unregistered.
            dutManager.AddDataType(SfcStepTypeDUT);


            // ACTION has 40 members: 32 BOOLs in two groups of 16, then 6 DWORDs, then 2 WORDs.
            // Only enabled, active, rstDisable, counter and setTimer are visible.
            StructType sfcActionType = new StructType();
            sfcActionType.AddVariable(new Variable("enabled", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local));
            sfcActionType.AddVariable(new Variable("active", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local));
            sfcActionType.AddVariable(new Variable("rstDisable", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local));

            // preState and the twelve statusReserved flags are hidden; with the three visible
            // flags above they make the first group of 16 BOOLs.
            sfcActionType.AddVariable(new Variable("preState", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local) { IsHidden = true });
            sfcActionType.AddVariable(new Variable("statusReserved1", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local) { IsHidden = true });
            sfcActionType.AddVariable(new Variable("statusReserved2", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local) { IsHidden = true });
            sfcActionType.AddVariable(new Variable("statusReserved3", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local) { IsHidden = true });
            sfcActionType.AddVariable(new Variable("statusReserved4", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local) { IsHidden = true });
            sfcActionType.AddVariable(new Variable("statusReserved5", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local) { IsHidden = true });
            sfcActionType.AddVariable(new Variable("statusReserved6", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local) { IsHidden = true });
            sfcActionType.AddVariable(new Variable("statusReserved7", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local) { IsHidden = true });
            sfcActionType.AddVariable(new Variable("statusReserved8", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local) { IsHidden = true });
            sfcActionType.AddVariable(new Variable("statusReserved9", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local) { IsHidden = true });
            sfcActionType.AddVariable(new Variable("statusReserved10", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local) { IsHidden = true });
            sfcActionType.AddVariable(new Variable("statusReserved11", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local) { IsHidden = true });
            sfcActionType.AddVariable(new Variable("statusReserved12", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local) { IsHidden = true });
            
            // The thirteen hidden BOOLs from D to R_FLAG, plus qualifierReserved1 to
            // qualifierReserved3, make the second group of 16 BOOLs.
            sfcActionType.AddVariable(new Variable("D", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local) { IsHidden = true });
            sfcActionType.AddVariable(new Variable("SD", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local) { IsHidden = true });
            sfcActionType.AddVariable(new Variable("DS", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local) { IsHidden = true });
            sfcActionType.AddVariable(new Variable("S", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local) { IsHidden = true });
            sfcActionType.AddVariable(new Variable("L", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local) { IsHidden = true });
            sfcActionType.AddVariable(new Variable("SL", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local) { IsHidden = true });
            sfcActionType.AddVariable(new Variable("R", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local) { IsHidden = true });
            sfcActionType.AddVariable(new Variable("N", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local) { IsHidden = true });
            sfcActionType.AddVariable(new Variable("P", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local) { IsHidden = true });
            sfcActionType.AddVariable(new Variable("P1", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local) { IsHidden = true });
            sfcActionType.AddVariable(new Variable("P0", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local) { IsHidden = true });
            sfcActionType.AddVariable(new Variable("P_FLAG", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local){ IsHidden = true });
            sfcActionType.AddVariable(new Variable("R_FLAG", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local){ IsHidden = true });
            sfcActionType.AddVariable(new Variable("qualifierReserved1", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local) { IsHidden = true });
            sfcActionType.AddVariable(new Variable("qualifierReserved2", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local) { IsHidden = true });
            sfcActionType.AddVariable(new Variable("qualifierReserved3", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local) { IsHidden = true });

            // counter and setTimer are the only visible DWORDs; maxTime, timeBase, passTimer and
            // activeTimer are hidden.
            sfcActionType.AddVariable(new Variable("counter", new ElementaryType(ElementaryDataType.DWORD), VarScope.Local));
            sfcActionType.AddVariable(new Variable("setTimer", new ElementaryType(ElementaryDataType.DWORD), VarScope.Local));
            sfcActionType.AddVariable(new Variable("maxTime", new ElementaryType(ElementaryDataType.DWORD), VarScope.Local) { IsHidden = true });
            sfcActionType.AddVariable(new Variable("timeBase", new ElementaryType(ElementaryDataType.DWORD), VarScope.Local) { IsHidden = true });
            sfcActionType.AddVariable(new Variable("passTimer", new ElementaryType(ElementaryDataType.DWORD), VarScope.Local) { IsHidden = true });
            sfcActionType.AddVariable(new Variable("activeTimer", new ElementaryType(ElementaryDataType.DWORD), VarScope.Local) { IsHidden = true });

            // Two hidden WORDs end ACTION, after all the DWORDs.
            sfcActionType.AddVariable(new Variable("reserved1", new ElementaryType(ElementaryDataType.WORD), VarScope.Local) { IsHidden = true });
            sfcActionType.AddVariable(new Variable("reserved2", new ElementaryType(ElementaryDataType.WORD), VarScope.Local) { IsHidden = true });

            // Same flag set as STEP, so ACTION is also a hidden, system-default, valid type.
            DataType sfcActionTypeDUT = new DataType("ACTION", sfcActionType)
            {
                IsSystemDefault = true,
                IsHidden = true,
                IsValid = true
            };
            // Registered second; each registration call uses its own DataType instance, so the
            // three structures share no objects.
            dutManager.AddDataType(sfcActionTypeDUT);
            

            // TRANSITION has a single visible member, transOut; the remaining 15 BOOLs and 9 WORDs
            // are all hidden. That makes 16 BOOLs followed by 9 WORDs, with no DWORD members.
            StructType SfcTransitionType = new StructType();
            // transOut comes first so that it is the only visible member of the type.
            SfcTransitionType.AddVariable(new Variable("transOut", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local));
            SfcTransitionType.AddVariable(new Variable("statusReserved1", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local) { IsHidden = true });
            SfcTransitionType.AddVariable(new Variable("statusReserved2", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local) { IsHidden = true });
            SfcTransitionType.AddVariable(new Variable("statusReserved3", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local) { IsHidden = true });
            SfcTransitionType.AddVariable(new Variable("statusReserved4", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local) { IsHidden = true });
            SfcTransitionType.AddVariable(new Variable("statusReserved5", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local) { IsHidden = true });
            SfcTransitionType.AddVariable(new Variable("statusReserved6", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local) { IsHidden = true });
            SfcTransitionType.AddVariable(new Variable("statusReserved7", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local) { IsHidden = true });
            SfcTransitionType.AddVariable(new Variable("statusReserved8", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local) { IsHidden = true });
            SfcTransitionType.AddVariable(new Variable("statusReserved9", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local) { IsHidden = true });
            SfcTransitionType.AddVariable(new Variable("statusReserved10", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local) { IsHidden = true });
            SfcTransitionType.AddVariable(new Variable("statusReserved11", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local) { IsHidden = true });
            SfcTransitionType.AddVariable(new Variable("statusReserved12", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local) { IsHidden = true });
            SfcTransitionType.AddVariable(new Variable("statusReserved13", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local) { IsHidden = true });
            SfcTransitionType.AddVariable(new Variable("statusReserved14", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local) { IsHidden = true });
            SfcTransitionType.AddVariable(new Variable("statusReserved15", new ElementaryType(ElementaryDataType.BOOL), VarScope.Local) { IsHidden = true });
            
            // Nine hidden WORD reserves follow the BOOLs; there are no other member kinds.
            SfcTransitionType.AddVariable(new Variable("reserved1", new ElementaryType(ElementaryDataType.WORD), VarScope.Local) { IsHidden = true });
            SfcTransitionType.AddVariable(new Variable("reserved2", new ElementaryType(ElementaryDataType.WORD), VarScope.Local) { IsHidden = true });
            SfcTransitionType.AddVariable(new Variable("reserved3", new ElementaryType(ElementaryDataType.WORD), VarScope.Local) { IsHidden = true });
            SfcTransitionType.AddVariable(new Variable("reserved4", new ElementaryType(ElementaryDataType.WORD), VarScope.Local) { IsHidden = true });
            SfcTransitionType.AddVariable(new Variable("reserved5", new ElementaryType(ElementaryDataType.WORD), VarScope.Local) { IsHidden = true });
            SfcTransitionType.AddVariable(new Variable("reserved6", new ElementaryType(ElementaryDataType.WORD), VarScope.Local) { IsHidden = true });
            SfcTransitionType.AddVariable(new Variable("reserved7", new ElementaryType(ElementaryDataType.WORD), VarScope.Local) { IsHidden = true });
            SfcTransitionType.AddVariable(new Variable("reserved8", new ElementaryType(ElementaryDataType.WORD), VarScope.Local) { IsHidden = true });
            SfcTransitionType.AddVariable(new Variable("reserved9", new ElementaryType(ElementaryDataType.WORD), VarScope.Local) { IsHidden = true });
         
            // Flagged the same way as STEP and ACTION, so all three structures are hidden at the
            // type level.
            DataType SfcTransitionTypeDUT = new DataType("TRANSITION", SfcTransitionType)
            {
                IsSystemDefault = true,
                IsHidden = true,
                IsValid = true
            };
            // TRANSITION is the last of the three hidden structures; the unions that follow are
            // registered after it.
            dutManager.AddDataType(SfcTransitionTypeDUT);


            // Union16 offers three members over one value: a BOOL array with bounds 0 and 15, a
            // WORD and an INT. In IEC 61131-3, WORD and INT are both 16-bit types.
            UnionType uNum16Type = new UnionType();
            // A new List<Dimension> and ElementaryType are created inline for this array, so no
            // dimension list is shared with Union32.
            uNum16Type.AddVariable(new Variable("uArrB", new ArrayType(new List<Dimension>() { new Dimension(0, 15) }, new ElementaryType(ElementaryDataType.BOOL)), VarScope.Local));
            uNum16Type.AddVariable(new Variable("uW", new ElementaryType(ElementaryDataType.WORD), VarScope.Local));
            uNum16Type.AddVariable(new Variable("uI", new ElementaryType(ElementaryDataType.INT), VarScope.Local));

            // Unlike the three structures, this DataType does not set IsHidden, so that flag keeps
            // whatever value the DataType constructor gives it.
            DataType UnionNum16TypeDUT = new DataType("Union16", uNum16Type)
            {
                IsSystemDefault = true,
                IsValid = true
            };

            // Union16 is registered before Union32 is built; the two are separate DataType objects
            // with distinct names.
            dutManager.AddDataType(UnionNum16TypeDUT);


            // Union32 has six members over one value: a BOOL array with bounds 0 and 31, WORD and
            // INT arrays with bounds 0 and 1, and single DWORD, DINT and REAL members.
            UnionType uNum32Type = new UnionType();
            uNum32Type.AddVariable(new Variable("uArrB", new ArrayType(new List<Dimension>() { new Dimension(0, 31) }, new ElementaryType(ElementaryDataType.BOOL)), VarScope.Local));
            // uArrW and uArrI each have bounds 0 and 1, pairing two 16-bit elements against the
            // 32-bit members below.
            uNum32Type.AddVariable(new Variable("uArrW", new ArrayType(new List<Dimension>() { new Dimension(0, 1) }, new ElementaryType(ElementaryDataType.WORD)), VarScope.Local));
            uNum32Type.AddVariable(new Variable("uArrI", new ArrayType(new List<Dimension>() { new Dimension(0, 1) }, new ElementaryType(ElementaryDataType.INT)), VarScope.Local));
            // uDW, uDI and uR are the scalar members, and none of the union members is hidden.
            uNum32Type.AddVariable(new Variable("uDW", new ElementaryType(ElementaryDataType.DWORD), VarScope.Local));
            uNum32Type.AddVariable(new Variable("uDI", new ElementaryType(ElementaryDataType.DINT), VarScope.Local));
            uNum32Type.AddVariable(new Variable("uR", new ElementaryType(ElementaryDataType.REAL), VarScope.Local));

            // Like Union16, Union32 sets only IsSystemDefault and IsValid, leaving IsHidden unset.
            DataType UnionNum32TypeDUT = new DataType("Union32", uNum32Type)
            {
                IsSystemDefault = true,
                IsValid = true
            };
            
            // Union32 is the last of the five registrations, and the method returns nothing.
            dutManager.AddDataType(UnionNum32TypeDUT);
        }
        #endregion
    }
}
