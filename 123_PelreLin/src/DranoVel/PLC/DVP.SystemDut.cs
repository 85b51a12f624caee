/*
 * Builds the system-default data types for a DVP device and registers them with the DutManager
 * passed in. A single protected virtual method, AddSystemDut, creates three struct types named
 * STEP, ACTION and TRANSITION and two union types named Union16 and Union32. It hands each one to
 * AddDataType as soon as it is built. Each type is assembled by appending members one call at a
 * time, so the call order fixes the member order, and nothing is read back or checked before
 * registration. Derived device classes can override the method to register a different set.
 */
using System.Collections.Generic;
using System.Windows;
using PelreLin.DranoVel.Auxiliary;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.PLC.Devices;
using PelreLin.DranoVel.Product;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Compilation;
using PelreLin.DranoVel.Programming.Compilation.Function.Compile;
using PelreLin.DranoVel.Programming.Monitor;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.VariableTable;


namespace PelreLin.DranoVel.PLC
{
  public abstract partial class DVP : PLCDeviceBase, IGnuCCompile, IBuildEvent, IFindReplace, IBatchReplaceRegister
  {
    /// <summary>
    /// Every call creates fresh type objects and adds each one once, so calling twice on the same
    /// manager offers it a second set with the same names; what happens then depends on
    /// AddDataType.
    /// </summary>
    protected virtual void AddSystemDut(DutManager dutManager)
    {
      // STEP's struct holds sixteen BOOL members first (four visible, twelve hidden), then one
      // hidden WORD, then nine DWORDs. Members are appended in call order, so inserting or
      // reordering a line here changes the declared member order of STEP.
      StructType typeSamplingTrigger = new StructType();
      typeSamplingTrigger.AddVariable(new Variable("X", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR));
      typeSamplingTrigger.AddVariable(new Variable("done", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR));
      typeSamplingTrigger.AddVariable(new Variable("firstScan", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR));
      typeSamplingTrigger.AddVariable(new Variable("lastScan", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR));
      // statusReserved1 to 4 here and statusReserved5 to 9 below are hidden placeholders that,
      // together with preState, new and old, bring the BOOL run to exactly sixteen: 4 visible + 4
      // + 3 + 5 = 16.
      typeSamplingTrigger.AddVariable(new Variable("statusReserved1", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR) { IsHidden = true });
      typeSamplingTrigger.AddVariable(new Variable("statusReserved2", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR) { IsHidden = true });
      typeSamplingTrigger.AddVariable(new Variable("statusReserved3", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR) { IsHidden = true });
      typeSamplingTrigger.AddVariable(new Variable("statusReserved4", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR) { IsHidden = true });
      // preState, new and old are flagged IsHidden like the reserved members, so the only visible
      // BOOLs in STEP are X, done, firstScan and lastScan.
      typeSamplingTrigger.AddVariable(new Variable("preState", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR) { IsHidden = true });
      typeSamplingTrigger.AddVariable(new Variable("new", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR) { IsHidden = true });
      typeSamplingTrigger.AddVariable(new Variable("old", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR) { IsHidden = true });
      typeSamplingTrigger.AddVariable(new Variable("statusReserved5", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR) { IsHidden = true });
      typeSamplingTrigger.AddVariable(new Variable("statusReserved6", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR) { IsHidden = true });
      typeSamplingTrigger.AddVariable(new Variable("statusReserved7", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR) { IsHidden = true });
      typeSamplingTrigger.AddVariable(new Variable("statusReserved8", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR) { IsHidden = true });
      typeSamplingTrigger.AddVariable(new Variable("statusReserved9", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR) { IsHidden = true });
      // A single hidden WORD sits between the BOOL run and the DWORD block, so removing it moves
      // every following member up one position.
      typeSamplingTrigger.AddVariable(new Variable("reserved1", new ElementaryType(ElementaryDataType.WORD), VarScope.VAR) { IsHidden = true });
      // counter, timePreset, maxTime and T are the visible DWORDs. The hidden timeBase sits
      // between them, and reserved2 to reserved5 follow them, giving nine DWORD members in total.
      typeSamplingTrigger.AddVariable(new Variable("counter", new ElementaryType(ElementaryDataType.DWORD), VarScope.VAR));
      typeSamplingTrigger.AddVariable(new Variable("timePreset", new ElementaryType(ElementaryDataType.DWORD), VarScope.VAR));
      typeSamplingTrigger.AddVariable(new Variable("maxTime", new ElementaryType(ElementaryDataType.DWORD), VarScope.VAR));
      typeSamplingTrigger.AddVariable(new Variable("timeBase", new ElementaryType(ElementaryDataType.DWORD), VarScope.VAR) { IsHidden = true });
      typeSamplingTrigger.AddVariable(new Variable("T", new ElementaryType(ElementaryDataType.DWORD), VarScope.VAR));
      typeSamplingTrigger.AddVariable(new Variable("reserved2", new ElementaryType(ElementaryDataType.DWORD), VarScope.VAR) { IsHidden = true });
      typeSamplingTrigger.AddVariable(new Variable("reserved3", new ElementaryType(ElementaryDataType.DWORD), VarScope.VAR) { IsHidden = true });
      typeSamplingTrigger.AddVariable(new Variable("reserved4", new ElementaryType(ElementaryDataType.DWORD), VarScope.VAR) { IsHidden = true });
      typeSamplingTrigger.AddVariable(new Variable("reserved5", new ElementaryType(ElementaryDataType.DWORD), VarScope.VAR) { IsHidden = true });
      // Wraps the struct as the named type STEP and sets IsSystemDefault, IsHidden and IsValid to
      // true through the object initializer. The member-level IsHidden flags above are separate
      // from this type-level one.
      DataType sysType_STEP = new DataType("STEP", typeSamplingTrigger, AccessSpecifier.PUBLIC, false) { IsSystemDefault = true, IsHidden = true, IsValid= true };
      // Each type is registered right after it is built, so if AddDataType throws, the types
      // already added stay in the manager and the later ones are never created.
      dutManager.AddDataType(sysType_STEP);

      // ACTION's struct holds a first run of sixteen BOOLs (enabled, active, rstDisable, preState
      // and statusReserved1 to 12), a second fully hidden run of sixteen BOOLs, six DWORDs, and
      // two trailing WORDs.
      StructType typeSrmTrigger = new StructType();
      // Among ACTION's members, only enabled, active and rstDisable among the BOOLs, and counter
      // and setTimer among the DWORDs, are left visible; every other member is hidden.
      typeSrmTrigger.AddVariable(new Variable("enabled", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR));
      typeSrmTrigger.AddVariable(new Variable("active", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR));
      typeSrmTrigger.AddVariable(new Variable("rstDisable", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR));
      // preState is the fourth BOOL here, after the three visible flags, whereas in STEP it
      // follows four reserved BOOLs; the two structs do not share a member order.
      typeSrmTrigger.AddVariable(new Variable("preState", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR) { IsHidden = true });
      typeSrmTrigger.AddVariable(new Variable("statusReserved1", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR) { IsHidden = true });
      typeSrmTrigger.AddVariable(new Variable("statusReserved2", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR) { IsHidden = true });
      typeSrmTrigger.AddVariable(new Variable("statusReserved3", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR) { IsHidden = true });
      typeSrmTrigger.AddVariable(new Variable("statusReserved4", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR) { IsHidden = true });
      typeSrmTrigger.AddVariable(new Variable("statusReserved5", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR) { IsHidden = true });
      typeSrmTrigger.AddVariable(new Variable("statusReserved6", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR) { IsHidden = true });
      typeSrmTrigger.AddVariable(new Variable("statusReserved7", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR) { IsHidden = true });
      typeSrmTrigger.AddVariable(new Variable("statusReserved8", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR) { IsHidden = true });
      typeSrmTrigger.AddVariable(new Variable("statusReserved9", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR) { IsHidden = true });
      typeSrmTrigger.AddVariable(new Variable("statusReserved10", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR) { IsHidden = true });
      typeSrmTrigger.AddVariable(new Variable("statusReserved11", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR) { IsHidden = true });
      typeSrmTrigger.AddVariable(new Variable("statusReserved12", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR) { IsHidden = true });
      // This second BOOL run is kept at exactly sixteen members: thirteen named members from D
      // through R_FLAG, plus the three qualifierReserved placeholders that follow.
      typeSrmTrigger.AddVariable(new Variable("D", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR) { IsHidden = true });
      typeSrmTrigger.AddVariable(new Variable("SD", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR) { IsHidden = true });
      typeSrmTrigger.AddVariable(new Variable("DS", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR) { IsHidden = true });
      typeSrmTrigger.AddVariable(new Variable("S", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR) { IsHidden = true });
      typeSrmTrigger.AddVariable(new Variable("L", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR) { IsHidden = true });
      typeSrmTrigger.AddVariable(new Variable("SL", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR) { IsHidden = true });
      typeSrmTrigger.AddVariable(new Variable("R", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR) { IsHidden = true });
      typeSrmTrigger.AddVariable(new Variable("N", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR) { IsHidden = true });
      typeSrmTrigger.AddVariable(new Variable("P", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR) { IsHidden = true });
      typeSrmTrigger.AddVariable(new Variable("P1", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR) { IsHidden = true });
      typeSrmTrigger.AddVariable(new Variable("P0", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR) { IsHidden = true });
      typeSrmTrigger.AddVariable(new Variable("P_FLAG", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR) { IsHidden = true });
      typeSrmTrigger.AddVariable(new Variable("R_FLAG", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR) { IsHidden = true });
      // The three qualifierReserved members complete the second run of sixteen, so removing one
      // shifts every later member of ACTION.
      typeSrmTrigger.AddVariable(new Variable("qualifierReserved1", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR) { IsHidden = true });
      typeSrmTrigger.AddVariable(new Variable("qualifierReserved2", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR) { IsHidden = true });
      typeSrmTrigger.AddVariable(new Variable("qualifierReserved3", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR) { IsHidden = true });
      // counter and setTimer are the only visible DWORDs, and maxTime, timeBase, passTimer and
      // activeTimer follow as hidden DWORDs. counter, maxTime and timeBase share names with STEP
      // members, but they belong to a separate struct, so the names do not clash.
      typeSrmTrigger.AddVariable(new Variable("counter", new ElementaryType(ElementaryDataType.DWORD), VarScope.VAR));
      typeSrmTrigger.AddVariable(new Variable("setTimer", new ElementaryType(ElementaryDataType.DWORD), VarScope.VAR));
      typeSrmTrigger.AddVariable(new Variable("maxTime", new ElementaryType(ElementaryDataType.DWORD), VarScope.VAR) { IsHidden = true });
      typeSrmTrigger.AddVariable(new Variable("timeBase", new ElementaryType(ElementaryDataType.DWORD), VarScope.VAR) { IsHidden = true });
      typeSrmTrigger.AddVariable(new Variable("passTimer", new ElementaryType(ElementaryDataType.DWORD), VarScope.VAR) { IsHidden = true });
      typeSrmTrigger.AddVariable(new Variable("activeTimer", new ElementaryType(ElementaryDataType.DWORD), VarScope.VAR) { IsHidden = true });
      // The two hidden WORDs close ACTION after its DWORD block. This is the reverse of STEP,
      // where the single WORD comes before the DWORDs.
      typeSrmTrigger.AddVariable(new Variable("reserved1", new ElementaryType(ElementaryDataType.WORD), VarScope.VAR) { IsHidden = true });
      typeSrmTrigger.AddVariable(new Variable("reserved2", new ElementaryType(ElementaryDataType.WORD), VarScope.VAR) { IsHidden = true });
      // Registered with the same three flags as STEP, so ACTION is also a hidden system-default
      // type.
      DataType sysType_ACTION = new DataType("ACTION", typeSrmTrigger, AccessSpecifier.PUBLIC, false) { IsSystemDefault = true, IsHidden = true, IsValid = true };
      dutManager.AddDataType(sysType_ACTION);

      // TRANSITION's struct holds one visible BOOL, transOut, followed by fifteen hidden reserved
      // BOOLs for a run of sixteen, then nine hidden reserved WORDs. Unlike STEP and ACTION, it
      // has no DWORD members.
      StructType typeCpoTrigger = new StructType();
      // transOut is the only member of TRANSITION that is not flagged IsHidden.
      typeCpoTrigger.AddVariable(new Variable("transOut", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR));
      typeCpoTrigger.AddVariable(new Variable("statusReserved1", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR) { IsHidden = true });
      typeCpoTrigger.AddVariable(new Variable("statusReserved2", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR) { IsHidden = true });
      typeCpoTrigger.AddVariable(new Variable("statusReserved3", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR) { IsHidden = true });
      typeCpoTrigger.AddVariable(new Variable("statusReserved4", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR) { IsHidden = true });
      typeCpoTrigger.AddVariable(new Variable("statusReserved5", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR) { IsHidden = true });
      typeCpoTrigger.AddVariable(new Variable("statusReserved6", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR) { IsHidden = true });
      typeCpoTrigger.AddVariable(new Variable("statusReserved7", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR) { IsHidden = true });
      typeCpoTrigger.AddVariable(new Variable("statusReserved8", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR) { IsHidden = true });
      typeCpoTrigger.AddVariable(new Variable("statusReserved9", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR) { IsHidden = true });
      typeCpoTrigger.AddVariable(new Variable("statusReserved10", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR) { IsHidden = true });
      typeCpoTrigger.AddVariable(new Variable("statusReserved11", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR) { IsHidden = true });
      typeCpoTrigger.AddVariable(new Variable("statusReserved12", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR) { IsHidden = true });
      typeCpoTrigger.AddVariable(new Variable("statusReserved13", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR) { IsHidden = true });
      typeCpoTrigger.AddVariable(new Variable("statusReserved14", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR) { IsHidden = true });
      typeCpoTrigger.AddVariable(new Variable("statusReserved15", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR) { IsHidden = true });
      // reserved1 to reserved9 are WORDs here, not DWORDs as in STEP's reserved block, so changing
      // their type changes the size of TRANSITION rather than just a name.
      typeCpoTrigger.AddVariable(new Variable("reserved1", new ElementaryType(ElementaryDataType.WORD), VarScope.VAR) { IsHidden = true });
      typeCpoTrigger.AddVariable(new Variable("reserved2", new ElementaryType(ElementaryDataType.WORD), VarScope.VAR) { IsHidden = true });
      typeCpoTrigger.AddVariable(new Variable("reserved3", new ElementaryType(ElementaryDataType.WORD), VarScope.VAR) { IsHidden = true });
      typeCpoTrigger.AddVariable(new Variable("reserved4", new ElementaryType(ElementaryDataType.WORD), VarScope.VAR) { IsHidden = true });
      typeCpoTrigger.AddVariable(new Variable("reserved5", new ElementaryType(ElementaryDataType.WORD), VarScope.VAR) { IsHidden = true });
      typeCpoTrigger.AddVariable(new Variable("reserved6", new ElementaryType(ElementaryDataType.WORD), VarScope.VAR) { IsHidden = true });
      typeCpoTrigger.AddVariable(new Variable("reserved7", new ElementaryType(ElementaryDataType.WORD), VarScope.VAR) { IsHidden = true });
      typeCpoTrigger.AddVariable(new Variable("reserved8", new ElementaryType(ElementaryDataType.WORD), VarScope.VAR) { IsHidden = true });
      typeCpoTrigger.AddVariable(new Variable("reserved9", new ElementaryType(ElementaryDataType.WORD), VarScope.VAR) { IsHidden = true });
      // TRANSITION is the third and last struct, registered hidden and system-default like the
      // other two before the union types are built.
      DataType sysType_TRANSITION = new DataType("TRANSITION", typeCpoTrigger, AccessSpecifier.PUBLIC, false) { IsSystemDefault = true, IsHidden = true, IsValid = true };
      dutManager.AddDataType(sysType_TRANSITION);

      // Union16 gives three views of one 16-bit value: sixteen BOOLs, a WORD and an INT. Because
      // union members share storage, each view is sized to the same sixteen bits.
      UnionType typeUnion16 = new UnionType();
      // Dimension(0, 15) gives indices 0 through 15, which is sixteen BOOL elements. Widening it
      // would make the BOOL view larger than uW and uI.
      typeUnion16.AddVariable(new Variable("uArrB", new ArrayType(new List<Dimension>() { new Dimension(0, 15) }, new ElementaryType(ElementaryDataType.BOOL)),
                                           VarScope.VAR));
      // uW and uI cover the same 16 bits as unsigned and signed readings, so on two's-complement
      // storage the bits that read as 65535 through uW read as -1 through uI.
      typeUnion16.AddVariable(new Variable("uW", new ElementaryType(ElementaryDataType.WORD), VarScope.VAR));
      typeUnion16.AddVariable(new Variable("uI", new ElementaryType(ElementaryDataType.INT), VarScope.VAR));
      // Unlike the three structs, Union16 does not set IsHidden on the type or on any member, so
      // it keeps whatever the default is. It is still marked system default and valid.
      DataType sysType_Union16 = new DataType("Union16", typeUnion16, AccessSpecifier.PUBLIC, false) { IsSystemDefault = true, IsValid= true} ;
      dutManager.AddDataType(sysType_Union16);


      // Union32 gives six views of one 32-bit value: 32 BOOLs, two WORDs, two INTs, a DWORD, a
      // DINT and a REAL.
      UnionType typeUnion32 = new UnionType();
      // Dimension(0, 31) yields 32 BOOL elements, one for each of the 32 bits spanned by uDW, uDI
      // and uR.
      typeUnion32.AddVariable(new Variable("uArrB", new ArrayType(new List<Dimension>() { new Dimension(0, 31) }, new ElementaryType(ElementaryDataType.BOOL)),
                                           VarScope.VAR));
      // The WORD and INT views are arrays of two elements, Dimension(0, 1), because two 16-bit
      // elements fill the same width: 2 × 16 = 32.
      typeUnion32.AddVariable(new Variable("uArrW", new ArrayType(new List<Dimension>() { new Dimension(0, 1) }, new ElementaryType(ElementaryDataType.WORD)),
                                           VarScope.VAR));
      typeUnion32.AddVariable(new Variable("uArrI", new ArrayType(new List<Dimension>() { new Dimension(0, 1) }, new ElementaryType(ElementaryDataType.INT)),
                                           VarScope.VAR));
      // uDW and uDI give unsigned and signed readings of the same 32 bits, the same pairing as uW
      // and uI in Union16.
      typeUnion32.AddVariable(new Variable("uDW", new ElementaryType(ElementaryDataType.DWORD), VarScope.VAR));
      typeUnion32.AddVariable(new Variable("uDI", new ElementaryType(ElementaryDataType.DINT), VarScope.VAR));
      // uR places a REAL in the same storage, so reading uR after writing uDW reinterprets the bit
      // pattern rather than converting the number.
      typeUnion32.AddVariable(new Variable("uR", new ElementaryType(ElementaryDataType.REAL), VarScope.VAR));
      // Like Union16, this type is left without a type-level IsHidden setting, while
      // IsSystemDefault and IsValid are set to true.
      DataType sysType_Union32 = new DataType("Union32", typeUnion32, AccessSpecifier.PUBLIC, false) { IsSystemDefault = true, IsValid= true} ;
      // Union32 is the last type added. The method returns nothing, so callers see the result only
      // through the DutManager they passed in.
      dutManager.AddDataType(sysType_Union32);
    }
  }
}
