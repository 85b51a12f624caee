using PelreLin.Component.Motion.Axis.Model.GroupViewItem;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Interface.DeviceBase;
using PelreLin.Component.Motion.Axis.Model.ViewItemBase;

namespace PelreLin.Plc.Corner.Motion.Axis.Model
{
    /// <summary>
    /// Binds each axis setting on the page to its DDF parameter value. Null means the binding has
    /// not been set.
    /// </summary>
    public class GroupItem_ParaBindingCorner : GroupViewItemBase
    {
        /// <summary>
        /// 軸名稱顯示
        /// </summary>
        public ReferenceString IdentifierNameRef { get; internal set; }

        #region 公用參數

        /// <summary>
        /// 機械型式
        /// </summary>
        public IDdfParameterValue Para_AxisType { get; internal set; }

        /// <summary>
        /// 虛擬軸
        /// </summary>
        public IDdfParameterValue Para_VirtualMode { get; internal set; }

        /// <summary>
        /// 實體軸是否啟用
        /// </summary>
        public IDdfParameterValue Para_AxisUsed { get; internal set; }

        /// <summary>
        /// 控制器上的專屬伺服節點編號
        /// </summary>
        public IDdfParameterValue Para_NodeID { get; set; }

        /// <summary>
        /// 生產廠商代碼
        /// </summary>
        public IDdfParameterValue Para_VendorId { get; set; }

        /// <summary>
        /// 伺服裝置類型編碼
        /// </summary>
        public IDdfParameterValue Para_DeviceType { get; set; }

        /// <summary>
        /// 型號代碼
        /// </summary>
        public IDdfParameterValue Para_ProductCode { get; set; }

        /// <summary>
        /// 系統修訂版本
        /// </summary>
        public IDdfParameterValue Para_RevNumber { get; set; }

        #endregion

        #region 計算結果(單圈)

        /// <summary>
        /// The accuracy of physical quantity to pulse conversion.
        /// </summary>
        public IDdfParameterValue Para_Accuracy { get; internal set; }

        /// <summary>
        /// 工程單位選擇 
        /// </summary>
        public IDdfParameterValue Para_UnitSelect { get; internal set; }

        /// <summary>
        /// 軸型態
        /// </summary>
        public IDdfParameterValue Para_AxisFormSelect { get; internal set; }

        /// <summary>
        /// 軟體行程設定
        /// </summary>
        public IDdfParameterValue Para_CyclicModeEnable { get; internal set; }

        /// <summary>
        /// 環形軸單位循環軸值範圍上限
        /// </summary>
        public IDdfParameterValue Para_ModuloMaxPos { get; internal set; }

        /// <summary>
        /// 環形軸單位循環軸值範圍下限
        /// </summary>
        public IDdfParameterValue Para_ModuloMinPos { get; internal set; }

        /// <summary>
        /// 軟體行程啟用設定
        /// </summary>
        public IDdfParameterValue Para_SoftwareLimitEnableSetting { get; internal set; }

        /// <summary>
        /// 軟體正限位設定值
        /// </summary>
        public IDdfParameterValue Para_SoftwareLimitMinPosition { get; internal set; }

        /// <summary>
        /// 軟體負限位設定值
        /// </summary>
        public IDdfParameterValue Para_SoftwareLimitMaxPosition { get; internal set; }

        /// <summary>
        /// 一迴轉導程/長度
        /// </summary>
        public IDdfParameterValue Para_CircumferenceOrPitch { get; internal set; }

        /// <summary>
        /// 導程/長度輔助計算值-F
        /// </summary>
        public IDdfParameterValue Para_CircumferenceOrPitchF { get; internal set; }

        /// <summary>
        /// 導程/長度輔助計算值-E
        /// </summary>
        public IDdfParameterValue Para_CircumferenceOrPitchE { get; internal set; }

        /// <summary>
        /// 減速機輸出軸迴轉圈數
        /// </summary>
        public IDdfParameterValue Para_GearBoxOutputD { get; internal set; }

        /// <summary>
        /// 減速機輸入軸迴轉圈數
        /// </summary>
        public IDdfParameterValue Para_GearBoxInputC { get; internal set; }

        /// <summary>
        /// 馬達迴轉量計算值
        /// </summary>
        public IDdfParameterValue Para_RevolutionsOfMotorA { get; internal set; }

        /// <summary>
        /// 機台行進量計算值
        /// </summary>
        public IDdfParameterValue Para_PulseCountsOfTravelB { get; internal set; }

        /// <summary>
        /// 每一迴轉脈衝解析度計算值
        /// </summary>
        public IDdfParameterValue Para_SpecifiesTheNumberOfPulsesPerRev { get; internal set; }      

        #endregion

        #region 伺服座標設定

        #region Homing

        /// <summary>
        /// 原點復歸的方法
        /// </summary>
        public IDdfParameterValue Para_HomingMethod { get; internal set; }

        /// <summary>
        /// 快速找原點開關的速度(減速檢知開關)
        /// </summary>
        public IDdfParameterValue Para_HomingSpeed1 { get; internal set; }

        /// <summary>
        /// 慢速找原點開關的速度(原點微動開關)
        /// </summary>
        public IDdfParameterValue Para_HomingSpeed2 { get; internal set; }

        /// <summary>
        /// 原點復歸時所有軸速極限值轉換數值
        /// </summary>
        public IDdfParameterValue Para_HomingAcc { get; internal set; }

        #endregion

        #region 軸速度/加速度/加速S曲線


        /// <summary>
        /// 軸速度設定極限值啟用開關
        /// </summary>
        public IDdfParameterValue Para_MaxVelociteySwitch { get; internal set; }

        /// <summary>
        /// 軸速度設定極限值
        /// </summary>
        public IDdfParameterValue Para_MaxVelocitey { get; internal set; }

        /// <summary>
        /// 緊急停止減速度
        /// </summary>
        public IDdfParameterValue Para_EmergencyStopAcceleration { get; internal set; }

        /// <summary>
        /// 緊急停止衝量
        /// </summary>
        public IDdfParameterValue Para_EmergencyStopJerk { get; internal set; }

        /// <summary>
        /// 軸加速度設定極限值啟用開關
        /// </summary>
        public IDdfParameterValue Para_MaxAccelerationSwitch { get; internal set; }

        /// <summary>
        /// 軸加速度設定極限值
        /// </summary>
        public IDdfParameterValue Para_MaxAcceleration { get; internal set; }

        /// <summary>
        /// 軸減速度設定極限值啟用開關
        /// </summary>
        public IDdfParameterValue Para_MaxDecelerationSwitch { get; internal set; }

        /// <summary>
        /// 軸減速度設定極限值
        /// </summary>
        public IDdfParameterValue Para_MaxDeceleration { get; internal set; }

        /// <summary>
        /// 軸衝量設定極限值啟用開關
        /// </summary>
        public IDdfParameterValue Para_MaxJerkSwitch { get; internal set; }

        /// <summary>
        /// 軸衝量設定極限值
        /// </summary>
        public IDdfParameterValue Para_MaxJerk { get; internal set; }
        #endregion

        #region 章動行進設定
        /// <summary>
        /// 預設速度-1
        /// </summary>
        public IDdfParameterValue Para_DefaultVelocitey { get; internal set; }

        /// <summary>
        /// 預設加速度
        /// </summary>
        public IDdfParameterValue Para_DefaultAcceleration { get; internal set; }

        /// <summary>
        /// 預設減速度
        /// </summary>
        public IDdfParameterValue Para_DefaultDeceleration { get; internal set; }

        /// <summary>
        /// 預設衝量
        /// </summary>
        public IDdfParameterValue Para_DefaultJerk { get; internal set; }


        #endregion

        #region 加減速設定

        /// <summary>
        /// 目標速度
        /// </summary>
        public IDdfParameterValue Para_TargetVelocity { get; internal set; }

        /// <summary>
        /// 加減速設定模式 0:與加速度動作設定相同 1：時間設定模式 2：斜率設定模式
        /// </summary>
        public IDdfParameterValue Para_AccDecSettingMode { get; internal set; }

        /// <summary>
        /// 與加速度相同
        /// </summary>
        public IDdfParameterValue Para_SameAsAbove { get; internal set; }

        /// <summary>
        /// 加速啟動至最高速之時間
        /// </summary>
        public IDdfParameterValue Para_AccelerationTime { get; internal set; }

        /// <summary>
        /// 減速時間
        /// </summary>
        public IDdfParameterValue Para_DecelerationTime { get; internal set; }

        /// <summary>
        /// 加速斜率
        /// </summary>
        public IDdfParameterValue Para_AccelerationRatio { get; internal set; }

        /// <summary>
        /// 減速斜率
        /// </summary>
        public IDdfParameterValue Para_DecelerationRatio { get; internal set; }

        /// <summary>
        /// 加速斜率(模擬值)
        /// </summary>
        public IDdfParameterValue Para_AccelerationSimulation { get; internal set; }

        /// <summary>
        /// 減速斜率(模擬值)
        /// </summary>
        public IDdfParameterValue Para_DecelerationSimulation { get; internal set; }

        /// <summary>
        /// S曲線衝量(模擬值)
        /// </summary>
        public IDdfParameterValue Para_JerkSimulation { get; internal set; }


        #endregion

        #region WarningBit與Alarm設定

        #region WarningBit

        /// <summary>
        /// 速度Warning Bit啟用開關
        /// </summary>
        public IDdfParameterValue Para_WarningVelocityPercentageSwitch { get; internal set; }

        /// <summary>
        /// 速度Warning Bit轉速比例
        /// </summary>
        public IDdfParameterValue Para_WarningVelocityPercentage { get; internal set; }

        /// <summary>
        /// 加速度Warning Bit啟用開關
        /// </summary>
        public IDdfParameterValue Para_WarningAccelerationPercentageSwitch { get; internal set; }

        /// <summary>
        /// 加速度Warning Bit轉速比例
        /// </summary>
        public IDdfParameterValue Para_WarningAccelerationPercentage { get; internal set; }

        /// <summary>
        /// 減速度Warning Bit啟用開關
        /// </summary>
        public IDdfParameterValue Para_WarningDeccelerationPercentageSwitch { get; internal set; }

        /// <summary>
        /// 減速度Warning Bit轉速比例
        /// </summary>
        public IDdfParameterValue Para_WarningDeccelerationPercentage { get; internal set; }

        /// <summary>
        /// 衝量Warning Bit啟用開關
        /// </summary>
        public IDdfParameterValue Para_WarningJerkPercentageSwitch { get; internal set; }

        /// <summary>
        /// 衝量Warning Bit轉速比例
        /// </summary>
        public IDdfParameterValue Para_WarningJerkPercentage { get; internal set; }


        #endregion

        #region Alarm

        /// <summary>
        /// 正轉矩條件Warning軸啟用開關
        /// </summary>
        public IDdfParameterValue Para_WarningPositiveTorquePercentageSwitch { get; internal set; }

        /// <summary>
        /// 正轉矩條件Warning軸轉速比例
        /// </summary>
        public IDdfParameterValue Para_WarningPositiveTorquePercentage { get; internal set; }

        /// <summary>
        /// 負轉矩條件Warning軸啟用開關
        /// </summary>
        public IDdfParameterValue Para_WarningNegativeTorquePercentageSwitch { get; internal set; }

        /// <summary>
        /// 負轉矩條件Warning軸轉速比例
        /// </summary>
        public IDdfParameterValue Para_WarningNegativeTorquePercentage { get; internal set; }

        /// <summary>
        /// 位置落差條件Warning啟用開關
        /// </summary>
        public IDdfParameterValue Para_WarningPositionLagSwitch { get; internal set; }

        /// <summary>
        /// 位置落差條件轉速比例
        /// </summary>
        public IDdfParameterValue Para_WarningPositionLag { get; internal set; }

        /// <summary>
        /// 對應警報啟用與否的旗標
        /// </summary>
        public IDdfParameterValue Para_PositionLagAlarmSwitch { get; internal set; }

        /// <summary>
        /// 警報動作對應的位置落差量
        /// </summary>
        public IDdfParameterValue Para_PositionLagAlarm { get; internal set; }
        #endregion

        #endregion

        #region 外部編碼器設定

        /// <summary>
        /// 位置迴授模式
        /// </summary>
        public IDdfParameterValue Para_EncoderMode { get; internal set; }

        /// <summary>
        /// 編碼器傳輸地址
        /// </summary>
        public IDdfParameterValue Para_EncoderDataSourceAdress { get; internal set; }

        #endregion

        #region 工程單位

        /// <summary>
        /// 工程單位名稱
        /// </summary>
        public ViewItemString UnitDisplay { get; internal set; }

        #endregion

        #endregion

        /// <summary>
        /// 機台型態
        /// </summary>
        public IDdfParameterValue Para_MechineType { get; internal set; }

    }
}
