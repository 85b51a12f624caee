using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.Function.Parameter;
using System;
using System.Collections.Generic;
using System.Windows;

namespace PelreLin.DranoVel.Vfd.Function.Parameter
{
  /// <summary>
  /// Slot number identifies which module's parameters this unit holds.
  /// </summary>
  public interface IVfdParameterSetting
    : IDisposable
  {
    uint SlotNumber { get; }

    /// <summary>
    /// 模組的DeviceDescription
    /// </summary>
    IDeviceDescription ModuleDDF { get; }

    #region Events

    event EventHandler DownloadCompleted;

    #endregion

    /// <summary>
    /// Returns the WPF view for this unit.
    /// </summary>
    FrameworkElement GetView();

    /// <summary>
    /// 取得群組列表
    /// </summary>
    List<string> GetGroupIdList();

    /// <summary>
    /// 根據群組取的參數資訊
    /// </summary>
    /// <returns></returns>
    List<string> GetParametersIdbyGroupId(string groupId);

    /// <summary>
    /// 取的參數資訊單位
    /// </summary>
    /// <param name="groupNum"></param>
    /// <param name="itemNum"></param>
    /// <returns></returns>
    IParameterItem GetParameter(int groupNum, int itemNum);

    /// <summary>
    /// 取得參數的設定值
    /// </summary>
    /// <param name="groupNum">群組編號</param>
    /// <param name="itemNum">項目編號</param>
    /// <param name="parameterValueText">參數值</param>
    /// <param name="outputErrorMsg">是否顯示錯誤訊息，預設為true</param>
    /// <returns>true參數值正常，false 為參數值異常</returns>
    bool GetValueText(int groupNum, int itemNum, out string parameterValueText, bool outputErrorMsg = true);

    /// <summary>
    /// 取得參數設定值
    /// </summary>
    /// <param name="address">address(0x02XXXX)</param>
    /// <param name="parameterValueText">參數值</param>
    /// <param name="outputErrorMsg">是否顯示錯誤訊息</param>
    /// <returns>true: 成功/ false：失敗</returns>
    bool GetValueText(int address, out string parameterValueText, bool outputErrorMsg = true);

    /// <summary>
    /// short and int overloads read one parameter at a given width; false means the value is
    /// unavailable.
    /// </summary>
    bool GetValue(int groupNum, int itemNum, out short parameterValue);

    bool GetValue(int groupNum, int itemNum, out int parameterValue);
  }
}
