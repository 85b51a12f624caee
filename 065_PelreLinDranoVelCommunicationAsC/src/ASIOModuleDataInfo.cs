using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.ScopeProtocol;
using PelreLin.DranoVel.Communication.Tunnel.AS;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using PelreLin.DranoVel.Communication.CommProcessUtility;
 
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
        // Upper limit of modules in one MPU section.
        return 9;
      }
    }

    /// <summary>
    /// Gets the RTUs amount.
    /// </summary>
    public int RTUAmount
    {
      get { 
            // Zero when RTUGroupList is null or empty.
            return RTUGroupList?.Count ?? 0;
           }
    }
      
    /// <summary>
    /// Gets or sets current RTU index.
    /// </summary>
    public int CurRTUIndex { get; set; }

    /// <summary>
    /// Gets the MPU section amount list.
    /// </summary>
    public ObservableCollection<int> MPUSectionAmount
    {
      // Rebuilt on every read, splitting MPUModuleAmount into sections of at most
      // FragmentModuleAmount; e.g. 20 modules give 9, 9, 2.
      get {
            var sections = new ObservableCollection<int>();
            for (int amount = MPUModuleAmount; amount > 0; amount -= FragmentModuleAmount)
            {
                sections.Add(Math.Min(amount, FragmentModuleAmount));
            }
            return sections;
         }
    }

    /// <summary>
    /// Gets or sets the MPU Module section index cached by GUI.
    /// </summary>
    public int MPUSectionNo { get; set; }

    /// <summary>
    /// Gets or sets the MPU module amount modified in the CommProcess; setting it stands that many modules (their table
    /// not read yet) in CurMPUModuleGrp, which HasMPUModule asks right after the amount is read.
    /// </summary>
    public int MPUModuleAmount
    {
      get { return mpuModuleAmount; }
      set
      {
        mpuModuleAmount = value;
        CurMPUModuleGrp.Clear();
        CurMPUModuleGrp.AddRange(Enumerable.Range(0, value).Select(i => new MPUModuleEntry { ModuleType = ModuleType.Defined }));
      }
    }

    private int mpuModuleAmount;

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
    public ObservableCollection<byte> RemoteModuleAmountList { get; set; }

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
        // order grows by one for each module counted, across the main rack and all remote racks;
        // a main-rack module counts 2 and its list position, a remote one its rack and
        // its group and slot (slot 0 is group 1 slot 0, slot j after it group 2 slot j - 1), i.e. j + 1.
        int sum = 0;
        int order = 1;
        for (int i = 0; i < CPUModuleList?.Count; i++)
        {
            if (CPUModuleList[i].ConfigData.moduleID != 0)
            {
                sum += order++ * (2 + i + ModuleCode(CPUModuleList[i]));
            }
        }
        for (int i = 0; i < RTUGroupList?.Count; i++)
        {
            for (var j = 0; j < RTUGroupList[i].RTUModuleList?.Count; j++)
            {
                if (RTUGroupList[i].RTUModuleList[j].ConfigData.moduleID != 0)
                {
                    sum += order++ * (i + 1 + j + 1 + ModuleCode(RTUGroupList[i].RTUModuleList[j]));
                }
            }
        }
        return (uint)Convert.ToInt64(sum);
    }

    /// <summary>
    /// 因應多張表格，需要明確哪張表格，預設是0, V2版本只能使用於local I/O的的部分
    /// </summary>
    /// <param name="curRTUIndex">RTU index</param>
    public uint CalculateIOTableCodeV2(int curRTUIndex)
    {
        // As the remote part of CalculateIOTableCode, counting only the modules of the rack at
        // position curRTUIndex.
        int sum = 0;
        int order = 1;
        var modules = curRTUIndex < RTUGroupList?.Count ? RTUGroupList[curRTUIndex].RTUModuleList : null;
        for (int j = 0; j < modules?.Count; j++)
        {
            if (modules[j].ConfigData.moduleID != 0)
            {
                sum += order++ * (curRTUIndex + 1 + j + 1 + ModuleCode(modules[j]));
            }
        }
        return (uint)Convert.ToInt64(sum);
    }

    // A module's configuration terms and its parameters: text by its characters, numbers
    // weighted by their 1-based position, floats by the bits of their host-order bytes.
    private static int ModuleCode(PhysicalModule module)
    {
        var c = module.ConfigData;
        int sum = c.ConvertModuleID() + c.ConvertVersion() + c.ConvertInputDeviceName() + c.ConvertInputStartNo() + c.ConvertInputLength()
            + c.ConvertOutputDeviceName() + c.ConvertOutputStartNo() + c.ConvertOutputLength();
        int index = 1;
        foreach (var para in module.ParameterData?.AllParameterDataList.Select(x => x.Value) ?? Enumerable.Empty<object>())
        {
            if (para is byte[] text)
            {
                sum += Encoding.UTF8.GetString(text).Sum(ch => ch);
            }
            else if (para is float || para is double)
            {
                sum += index * (int)Convert.ToInt64(BitConverter.ToString(CommProcessUtilies.ToByteArray(para, BitConverter.IsLittleEndian)).Replace("-", ""), 16);
            }
            else
            {
                sum += index * (int)Convert.ToInt64(para);
            }
            index++;
        }
        return sum;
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
