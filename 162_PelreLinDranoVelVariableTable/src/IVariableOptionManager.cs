using PelreLin.DranoVel.Programming.Checker.Option;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PelreLin.DranoVel.VariableTable
{
  /// <summary>
  /// Options describing which scopes, qualifiers and address features the target allows in the
  /// variable editor. Each of programs, function blocks, functions and global variables has its own
  /// scope and qualifier list, so a new kind of unit needs its own pair of lists.
  /// </summary>
  public interface IVariableOptionManager : IVariableOption
  {
    /// <summary>
    /// 获取程序中支持的数据范围列表
    /// </summary>
    ObservableCollection<VarScope> GetProgVarScopeList { get; }

    /// <summary>
    /// 获取功能块中支持的数据范围列表
    /// </summary>
    ObservableCollection<VarScope> GetFbVarScopeList { get; }

    /// <summary>
    /// 获取函数中支持的数据范围列表
    /// </summary>
    ObservableCollection<VarScope> GetFuncVarScopeList { get; }

    /// <summary>
    /// 获取全局变量中支持的数据范围列表
    /// </summary>
    ObservableCollection<VarScope> GetGlobalVarScopeList { get; }

    /// <summary>
    /// 获取程序中支持的参数属性列表
    /// </summary>
    ObservableCollection<VarQualifier> GetProgVarQualifierList { get; }

    /// <summary>
    /// 获取功能块中支持的参数属性列表
    /// </summary>
    ObservableCollection<VarQualifier> GetFbVarQualifierList { get; }

    /// <summary>
    /// 获取函数中支持的参数属性列表
    /// </summary>
    ObservableCollection<VarQualifier> GetFuncVarQualifierList { get; }

    /// <summary>
    /// 获取全局变量中支持的参数属性列表
    /// </summary>
    ObservableCollection<VarQualifier> GetGlobalVarQualifierList { get; }

    /// <summary>
    /// 保留变量支持的寄存器类型
    /// </summary>
    ObservableCollection<string> GetRetainRegisterSupportList { get; }

    /// <summary>
    /// 地址是否可修改
    /// </summary>
    bool IsIspAddress { get; }

    /// <summary>
    /// 矩阵变量是否应用于维度为1
    /// </summary>
    bool IsArrayOnlyForDimensionOne { get; }

    /// <summary>
    /// 功能块不可以输入地址
    /// </summary>
    bool CanKeyInAddressInFb { get; }

    /// <summary>
    /// 是否有Dut
    /// </summary>
    bool HasDut { get; }

    /// <summary>
    /// 功能块支持功能块类型
    /// </summary>
    bool SupportFbTypeInFb { get; }

    /// <summary>
    /// 输入变量是否可以输入初始值
    /// </summary>
    bool CanKeyInInitialValueInVarInput { get; }

    /// <summary>
    /// 是否可以重复地址
    /// </summary>
    bool CanKeyInDuplicateAddress { get; }

    /// <summary>
    /// 自动新增变量仅允许地址连号
    /// </summary>
    bool CanAutoAddVarNextAddress { get; }

    /// <summary>
    /// 是否可以自动分配地址
    /// </summary>
    bool CanAutoAllocateAddress { get; }

    /// <summary>
    /// 矩阵变量和结构体变量是否支持功能块类型
    /// </summary>
    bool ArraySupportFb { get; }

    /// <summary>
    /// 矩阵变量和结构体变量是否支持结构体类型
    /// </summary>
    bool ArraySupportDut { get; }

    /// <summary>
    /// 变量类型为照射类型限制范围
    /// </summary>
    bool CanDataTypeSupportRefTo { get; }

    /// <summary>
    /// 功能块中是否生成命名空间节点
    /// </summary>
    bool CanLibNsNodesGenInFbTab { get; }

    /// <summary>
    /// 支持结构体变量成员展开
    /// </summary>
    bool CanExpandVarMember { get; }

    /// <summary>
    /// UpdateSheet前移出全局变量表类型列表
    /// </summary>
    List<GlobalVarSheetType> PreUploadRemoveGlobalVarSheetTypeList { get; }
  }
}
