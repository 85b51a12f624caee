using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.ScopeProtocol;
using PelreLin.DranoVel.Communication.Tunnel.AS;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
 
namespace PelreLin.DranoVel.Communication.AsCommProcessMgr
{  
    /// <summary>
    /// Describes the telegram in AS system.
    /// </summary> 
  public partial class ASIOModuleDataInfo : IOModuleDataInfo
  { 
    public enum FunctionCard : uint
    {
        CARD1 = 0x107,
        CARD2 = 0x109,
        CARD2_FCOPM_MODE = 0xCF,
    }

    public ASIOModuleDataInfo(bool scanParameter = false) : base(scanParameter) { }

    /// <summary> 
    /// Gets the fragment module's amount.
    /// </summary>
    public int FragmentModuleAmount
    {
      get
      {
        // The amount is 0 for every state of this object.
        return 0;
      }
    }

    /// <summary>
    /// Gets the RTUs amount.
    /// </summary>
    public int RTUAmount
    {
      get { 
            // The amount is 0 for every state of this object.
            return 0;
           }
    }
      
    /// <summary>
    /// Gets or sets current RTU index.
    /// </summary>
    public int CurRTUIndex
    {
      get
      {
        // The index is always 0, so the first table is the one in use.
        return 0;
      }

      // The assigned value is not stored, so reading CurRTUIndex afterwards still gives 0.
      set
      {    
      }
    }

    /// <summary>
    /// Gets the MPU section amount list.
    /// </summary>
    public ObservableCollection<int> MPUSectionAmount
    {
      get {
            // Callers always get null here, so enumerating the result needs a null check first.
            return null;
         }
    }

    /// <summary>
    /// Gets or sets the MPU Module section index cached by GUI.
    /// </summary>
    public int MPUSectionNo
    {
      get
      {
        return 0;
      }

      // The assigned value is not stored, so reading MPUSectionNo afterwards still gives 0.
      set
      {    
      }
    }

    /// <summary>
    /// Gets or sets the MPU module amount modified in the CommProcess.
    /// </summary>
    public int MPUModuleAmount 
    {
      get
      {
        return 0;
      }

      // The assigned value is not stored, so reading MPUModuleAmount afterwards still gives 0.
      set
      {    
      }
    }

    /// <summary>
    /// Gets the flag indicate whether has available MPU module.
    /// </summary>
    public bool HasMPUModule
    {
      get
      {
        // A module whose type is UnDefine does not count, so a group holding only UnDefine entries
        // leaves this false.
        bool available = this.CurMPUModuleGrp.Get(
                                m => m.ModuleType != ModuleType.UnDefine);
        return available;
      }
    }

    /// <summary>
    /// Gets or sets the remote module amount list.
    /// </summary>
    public ObservableCollection<byte> RemoteModuleAmountList
    {
      get
      {
        // The getter always yields null, so a list given to the setter is not read back.
        return null;
      }

      set
      {
      }
    }

    /// <summary>
    /// Gets the flag indicate whether has available remote module.
    /// </summary>
    public bool HasRemoteModule
    {
      get
      {
        // A remote group counts only when its Data holds at least one entry, so a group that is
        // present but empty is passed over.
        bool available = this.RemoteIOModuleGrp.Get(
                                m => m.Data.Count > 0);
        return available;
      }
    }

    /// <summary>
    /// 當讀到新的模組個數時，更新2d array
    /// </summary>
    /// <param name="groupId">當前設置的groupId</param>
    /// <param name="moduleAmount">當前設置的MPU Module的第groupId組的個數</param>
    internal void UpdateMPUModuleInfo(int groupId, int moduleAmount) 
    {
    }
        
    /// <summary>
    /// 以當前選定的group編號為基礎當做新的CurMPUModuleGrp
    /// </summary>
    /// <param name="curRTUGroup">當前被選定的RTUGroup</param>
    /// <param name="groupId">當前被選定的RTUGroup中的MPU Module Group</param>
    /// <param name="moduleAmount">當前MPU Module的個數</param>
    internal void UpdateCurMPUModuleGrp(ref RTUGroup curRTUGroup, int groupId, int moduleAmount) 
    {
    }
        
    /// <summary>
    /// 因應多張表格專用 - 依據硬件掃描出來的資料，產生軟體需要的內部資訊。
    /// </summary>
    /// <param name="rtuId">RTU的編號</param>
    /// <param name="slotConfigDataList">RTU裡每個硬件模塊的資訊</param>
    internal void FetchingConfigurationV2(UInt16 rtuId, List<ReadLocalIOTableDataResponse0x4252.SlotConfigData> slotConfigDataList) 
    {
    }

    /// <summary>
    /// 因應多張表格專用 - 依據硬件掃描出來的資料，產生軟體需要的內部資訊。
    /// </summary>
    /// <param name="rtuId">RTU的編號</param>
    /// <param name="slotConfigDataList">RTU裡每個硬件模塊的資訊</param>
    internal void FetchingConfigurationV2(UInt16 rtuId, List<ReadLocalIOTableDataResponse0x4258.SlotConfigData> slotConfigDataList) 
      {
      }

    /// <summary>
    /// Get the new RTUGroup by the new IO configuration read from the AS.
    /// </summary>
    /// <param name="rtuId">The RTU ID.</param>
    /// <param name="slotConfigDataList">The information of modules.</param>
    internal RTUGroup GetRTUGroup(UInt16 rtuId, List<ReadLocalIOTableDataResponse0x4252.SlotConfigData> slotConfigDataList)
    {
        // Callers always get null here and must check it before reading the group.
        return null;
    }
        
    /// <summary>
    /// Get the new RTUGroup by the new IO configuration read from the AS.
    /// V2 Version is for the MPU only, Remote I/O will have the own command set.
    /// </summary>
    /// <param name="rtuId">The RTU ID.</param>
    /// <param name="slotConfigDataList">The information of modules.</param>
    internal RTUGroup GetRTUGroupV2(UInt16 rtuId, List<ReadLocalIOTableDataResponse0x4258.SlotConfigData> slotConfigDataList)
    {
        // Callers always get null here and must check it before reading the group.
        return null;
    }
        
    /// <summary>
    /// Fetching the IO configuration information in the IO configuration file.
    /// </summary>
    /// <param name="groupID">The RTU ID.</param>
    /// <param name="packageReadedBytes">The RTU information.</param>
    internal void FetchingConfiguration(int groupID, byte[] packageReadedBytes)
    {
    }

    /// <summary>
    /// Fetching the IO configuration information in the IO configuration file, V2 Version is for the remote I/O only.
    /// </summary>
    /// <param name="groupID">The RTU ID.</param>
    /// <param name="moduleNo">The module no.</param>
    /// <param name="rtuInfo">The RTU information.</param>
    internal void FetchingRemoteConfiguration(int groupID, int moduleNo, byte[] rtuInfo) 
    {
    }

    /// <summary>
    /// 設定MPU Module的資訊
    /// </summary>
    /// <param name="fc">Function Card</param>
    /// <param name="moduleNo">Module index no</param>
    internal void SetMPUModuleInfo(ASIOModuleDataInfo.FunctionCard fc, int moduleNo) 
    {
    }

    /// <summary>
    /// 設定MPU Module的資訊 - 以MGN的方式來搜尋正確的Module的位置
    /// </summary>
    /// <param name="fc">Function Card</param>
    /// <param name="slotNo">slot no</param>
    /// <param name="subslotNo">suslot No</param>
    /// <param name="mgn">module group number</param>
    internal void SetMPUModuleInfoByMgn(ASIOModuleDataInfo.FunctionCard fc, int slotNo, int subslotNo, int mgn) 
    {
    }

    /// <summary>
    /// Takes the same slot, subslot and mgn values as SetMPUModuleInfoByMgn, and its body changes
    /// no state.
    /// </summary>
    internal void SetFunctionCardByMgn(ASIOModuleDataInfo.FunctionCard fc, int slotNo, int subslotNo, int mgn)
    {
    }
      
    /// <summary>
    /// To calculate the IO table code
    /// </summary>
    public uint CalculateIOTableCode()
    {
        // The result is always 0, whatever modules are currently loaded.
        return 0;
    }

    /// <summary>
    /// 因應多張表格，需要明確哪張表格，預設是0, V2版本只能使用於local I/O的的部分
    /// </summary>
    /// <param name="curRTUIndex">RTU index</param>
    public uint CalculateIOTableCodeV2(int curRTUIndex)
    {
        // The result is 0 for every curRTUIndex, so every table yields the same code.
        return 0;
    }
        
    /// <summary>
    /// Initialize the system-wide information of some communication moudles.
    /// </summary>
    /// <param name="info">The system information</param>
    internal void InitializeSystemInformation(ASSystemInformation info)
    {
    }
  }
}
