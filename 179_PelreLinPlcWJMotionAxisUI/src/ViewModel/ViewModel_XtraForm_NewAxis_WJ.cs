/*
 * Specialises the new-axis dialog for WJ controllers by swapping in a type selector and the WJ
 * driver list, and it enables driver choice only for the first axis type. DoCreateAxis names the
 * axis and adds it to the manager, then sets its type from the selector index and assigns the
 * first unused axis ID. After that it copies the selected driver's data onto the axis. The type
 * selector's PropertyChanged subscription made in the constructor is removed in Dispose.
 */
namespace PelreLin.Plc.WJ.Motion.Axis.UI.ViewModel
{
   using System.Linq;
   using SolsaVel.Common.Utility;
   using PelreLin.Component.Common.UI.ViewModel;
   using PelreLin.Component.Motion.Axis.Model;
   using PelreLin.Component.Motion.Axis.Model.ExternalDevice;
   using PelreLin.Component.Motion.Axis.Model.Interface;
   using PelreLin.Component.Motion.Axis.UI.ViewModel;
   using PelreLin.Plc.WJ.Motion.Axis.Model;

   /// <summary>
   /// WJ Viewmodel of "ViewModel_NewAxisWindow"
   /// </summary>
   public class ViewModel_XtraForm_NewAxis_WJ : ViewModel_XtraForm_NewAxis
   {
      #region 建構函式
      /// <summary>
      /// 建構式
      /// Default constructor
      /// </summary>
      /// <param name="axisManager">參數</param>
      /// <param name="defaultIdentifier">default_Identifier</param>
      public ViewModel_XtraForm_NewAxis_WJ(IAxisPoolManager axisManager, string defaultIdentifier)
      : base(axisManager, defaultIdentifier)
      {
         // Replaces whatever the base constructor assigned; the handler is attached only after
         // both view models are built.
         this.vm_TypeNames = new VM_GraphicComboPar_TypeSelect(axisManager);
         // Uses the base's ServoInformationHelper, so the base constructor must have set it before
         // this line.
         this.vm_Devices = new VM_GraphicComboPar_DriverList_WJ(axisManager, this.ServoInformationHelper);

         this.vm_TypeNames.PropertyChanged += this.TypeSelectPropertyChanged;
      }

      #endregion

      #region public
      /// <summary>
      /// Returns true if driver selection is available
      /// </summary>
      public override bool IsBindingDeviceEnabled
      {
         get
         {
            // Index 0 enables binding; any other type index disables the driver list.
            if (this.vm_TypeNames.SelectedIndex == 0)
            {
               return true;
            }

            return false;
         }
      }

      /// <summary>
      /// 處理 Viewmodel 佔用資源問題
      /// To handle Viewmodel occupation of resources
      /// </summary>
      public override void Dispose()
      {
         // Only unhooks the handler; the base Dispose is not called.
         this.vm_TypeNames.PropertyChanged -= this.TypeSelectPropertyChanged;
      }
      #endregion

      #region Protected
      /// <summary>
      /// Creates WJ axis settings
      /// </summary>
      /// <returns>IAxisSettingWJ</returns>
      protected override IAxisSetting DoCreateAxis()
      {
         IAxisSetting axis = this.Manager.CreateAxis();

         axis.IdentifierName.RString = this.vm_IdentifierName.EditValue.ToString();
         // The axis is added to the manager before its type, ID and driver are set, so if the
         // empty-ID exception below is thrown the axis stays registered.
         this.Manager.AddNewAxis(axis);

         // 設定類型 || Setup type
         axis.AxisType = new ReferenceInt(this.vm_TypeNames.SelectedIndex);

         // Requires the manager to be an AxisPoolManagerWJ; the first unused ID is taken, e.g.
         // unused IDs 2 and 5 give axis ID 2.
         var unUsedAxisIdList = (this.Manager as AxisPoolManagerWJ).GetUnUsedAxisIDList();
         if (unUsedAxisIdList.Count().Equals(0))
         {
            throw new System.Exception("Unused axis ID list is empty!");
         }

         int axisId = (unUsedAxisIdList.Count() > 0) ? unUsedAxisIdList.First() : 0;
         (axis as AxisSettingWJ).AxisID = axisId;

         {
            // 設定驅動器 || Setup driver
            // 將此軸號綁定此NodeId, 應只有eCat可以綁定, CANOpen不支援
            VM_GraphicComboParItem selectedDriver = this.vm_Devices.SelectedItem;
            // With no selection the axis keeps its default node ID and servo information.
            if (selectedDriver != null)
            {
               // EtherCAT axes take the node ID of a selected EtherCAT device, or 0 for the
               // no-binding entry, whose Data is null; both kinds of axis then get servo product
               // information from the selected data.
               if (axis is IAxisSettingEtherCAT)
               {
                  if (selectedDriver.Data is EtherCATServoDevice)
                  {
                     (axis as IAxisSettingEtherCAT).NodeID = (selectedDriver.Data as EtherCATServoDevice).NodeID;
                  }
                  else
                  {
                     (axis as IAxisSettingEtherCAT).NodeID = 0;
                  }

                  (axis as AxisSettingWJ).UpdateServoProductReferenceInformation(selectedDriver.Data as IServoDevice);
               }
               else
               {
                  (axis as AxisSettingWJ).UpdateServoProductReferenceInformation(selectedDriver.Data as IServoDevice);
               }
            }
         }
         return axis;
      }
      #endregion
   }
}
