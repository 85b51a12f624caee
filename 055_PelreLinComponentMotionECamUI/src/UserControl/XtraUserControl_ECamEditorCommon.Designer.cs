#pragma warning disable 1591

namespace PelreLin.Component.Motion.ECam.UI.UserControl {
    /// <summary>
    ///   一個強類型的資源類別，用於查詢當地語系化的字串等等。
    /// </summary>
    // 這個類別是自動以 StronglyTypedResourceBuilder
    // 類別透過類似 ResGen 或 Visual Studio 的工具來產生。
    // 若要加入或移除成員，請編輯您的 .ResX 檔，然後重新執行 ResGen
    // (以 /str 作為命令選項)，或重建您的 VS 專案。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class XtraUserControl_ECamEditorCommon {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal XtraUserControl_ECamEditorCommon() {
        }
        
        /// <summary>
        ///   傳回這個類別所使用的快取過的 ResourceManager 執行個體。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PelreLin.Component.Motion.ECam.UI.UserControl.XtraUserControl_ECamEditorCommon", typeof(XtraUserControl_ECamEditorCommon).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   多載目前執行緒的 CurrentUICulture 屬性，適用於
        ///   所有資源查詢都是用這個強型別、內部類別進行。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string Bar_CamTable_Text {
            get {
                return ResourceManager.GetString("Bar_CamTable.Text", resourceCulture);
            }
        }
        
        public static string Bar_File_Text {
            get {
                return ResourceManager.GetString("Bar_File.Text", resourceCulture);
            }
        }
        
        public static string Bar_Menu_Text {
            get {
                return ResourceManager.GetString("Bar_Menu.Text", resourceCulture);
            }
        }
        
        public static string Bar_TappetTable_Text {
            get {
                return ResourceManager.GetString("Bar_TappetTable.Text", resourceCulture);
            }
        }
        
        public static string BarButtonItem_AddALine_Caption {
            get {
                return ResourceManager.GetString("BarButtonItem_AddALine.Caption", resourceCulture);
            }
        }
        
        public static string BarButtonItem_AddATappetPoint_Caption {
            get {
                return ResourceManager.GetString("BarButtonItem_AddATappetPoint.Caption", resourceCulture);
            }
        }
        
        public static string BarButtonItem_AddNewTrack_Caption {
            get {
                return ResourceManager.GetString("BarButtonItem_AddNewTrack.Caption", resourceCulture);
            }
        }
        
        public static string BarButtonItem_DispalyTappetTable_Caption {
            get {
                return ResourceManager.GetString("BarButtonItem_DispalyTappetTable.Caption", resourceCulture);
            }
        }
        
        public static string BarButtonItem_DisplayCamTable_Caption {
            get {
                return ResourceManager.GetString("BarButtonItem_DisplayCamTable.Caption", resourceCulture);
            }
        }
        
        public static string BarButtonItem_ExportTable_Caption {
            get {
                return ResourceManager.GetString("BarButtonItem_ExportTable.Caption", resourceCulture);
            }
        }
        
        public static string BarButtonItem_ImportTable_Caption {
            get {
                return ResourceManager.GetString("BarButtonItem_ImportTable.Caption", resourceCulture);
            }
        }
        
        public static string BarButtonItem_InsertAPoint_Caption {
            get {
                return ResourceManager.GetString("BarButtonItem_InsertAPoint.Caption", resourceCulture);
            }
        }
        
        public static string BarButtonItem_InsertControlNode_Caption {
            get {
                return ResourceManager.GetString("BarButtonItem_InsertControlNode.Caption", resourceCulture);
            }
        }
        
        public static string BarButtonItem_InsertTappetNode_Caption {
            get {
                return ResourceManager.GetString("BarButtonItem_InsertTappetNode.Caption", resourceCulture);
            }
        }
        
        public static string BarButtonItem_Option_Caption {
            get {
                return ResourceManager.GetString("BarButtonItem_Option.Caption", resourceCulture);
            }
        }
        
        public static string BarButtonItem_Redo_Caption {
            get {
                return ResourceManager.GetString("BarButtonItem_Redo.Caption", resourceCulture);
            }
        }
        
        public static string BarButtonItem_RemoveAPoint_Caption {
            get {
                return ResourceManager.GetString("BarButtonItem_RemoveAPoint.Caption", resourceCulture);
            }
        }
        
        public static string BarButtonItem_RemoveControlNode_Caption {
            get {
                return ResourceManager.GetString("BarButtonItem_RemoveControlNode.Caption", resourceCulture);
            }
        }
        
        public static string BarButtonItem_RemoveTappetNode_Caption {
            get {
                return ResourceManager.GetString("BarButtonItem_RemoveTappetNode.Caption", resourceCulture);
            }
        }
        
        public static string BarButtonItem_Security_Caption {
            get {
                return ResourceManager.GetString("BarButtonItem_Security.Caption", resourceCulture);
            }
        }
        
        public static string BarButtonItem_Select_Caption {
            get {
                return ResourceManager.GetString("BarButtonItem_Select.Caption", resourceCulture);
            }
        }
        
        public static string BarButtonItem_ShowAccelerationChart_Caption {
            get {
                return ResourceManager.GetString("BarButtonItem_ShowAccelerationChart.Caption", resourceCulture);
            }
        }
        
        public static string BarButtonItem_ShowDisplacementChart_Caption {
            get {
                return ResourceManager.GetString("BarButtonItem_ShowDisplacementChart.Caption", resourceCulture);
            }
        }
        
        public static string BarButtonItem_ShowJerkChart_Caption {
            get {
                return ResourceManager.GetString("BarButtonItem_ShowJerkChart.Caption", resourceCulture);
            }
        }
        
        public static string BarButtonItem_ShowVelocityChart_Caption {
            get {
                return ResourceManager.GetString("BarButtonItem_ShowVelocityChart.Caption", resourceCulture);
            }
        }
        
        public static string BarButtonItem_Undo_Caption {
            get {
                return ResourceManager.GetString("BarButtonItem_Undo.Caption", resourceCulture);
            }
        }
        
        public static string BarCheckItem_DisplayLimitLine_Caption {
            get {
                return ResourceManager.GetString("BarCheckItem_DisplayLimitLine.Caption", resourceCulture);
            }
        }
        
        public static string BarCheckItem_DisplayMaxMin_Caption {
            get {
                return ResourceManager.GetString("BarCheckItem_DisplayMaxMin.Caption", resourceCulture);
            }
        }
        
        public static string BarCheckItem_DisplayWarningArea_Caption {
            get {
                return ResourceManager.GetString("BarCheckItem_DisplayWarningArea.Caption", resourceCulture);
            }
        }
        
        public static System.Windows.Forms.DockStyle barDockControlBottom_Dock {
            get {
                return ((System.Windows.Forms.DockStyle)(ResourceManager.GetObject("barDockControlBottom.Dock", resourceCulture)));
            }
        }
        
        public static System.Drawing.Point barDockControlBottom_Location {
            get {
                return ((System.Drawing.Point)(ResourceManager.GetObject("barDockControlBottom.Location", resourceCulture)));
            }
        }
        
        public static System.Drawing.Size barDockControlBottom_Size {
            get {
                return ((System.Drawing.Size)(ResourceManager.GetObject("barDockControlBottom.Size", resourceCulture)));
            }
        }
        
        public static System.Windows.Forms.DockStyle barDockControlLeft_Dock {
            get {
                return ((System.Windows.Forms.DockStyle)(ResourceManager.GetObject("barDockControlLeft.Dock", resourceCulture)));
            }
        }
        
        public static System.Drawing.Point barDockControlLeft_Location {
            get {
                return ((System.Drawing.Point)(ResourceManager.GetObject("barDockControlLeft.Location", resourceCulture)));
            }
        }
        
        public static System.Drawing.Size barDockControlLeft_Size {
            get {
                return ((System.Drawing.Size)(ResourceManager.GetObject("barDockControlLeft.Size", resourceCulture)));
            }
        }
        
        public static System.Windows.Forms.DockStyle barDockControlRight_Dock {
            get {
                return ((System.Windows.Forms.DockStyle)(ResourceManager.GetObject("barDockControlRight.Dock", resourceCulture)));
            }
        }
        
        public static System.Drawing.Point barDockControlRight_Location {
            get {
                return ((System.Drawing.Point)(ResourceManager.GetObject("barDockControlRight.Location", resourceCulture)));
            }
        }
        
        public static System.Drawing.Size barDockControlRight_Size {
            get {
                return ((System.Drawing.Size)(ResourceManager.GetObject("barDockControlRight.Size", resourceCulture)));
            }
        }
        
        public static System.Windows.Forms.DockStyle barDockControlTop_Dock {
            get {
                return ((System.Windows.Forms.DockStyle)(ResourceManager.GetObject("barDockControlTop.Dock", resourceCulture)));
            }
        }
        
        public static System.Drawing.Point barDockControlTop_Location {
            get {
                return ((System.Drawing.Point)(ResourceManager.GetObject("barDockControlTop.Location", resourceCulture)));
            }
        }
        
        public static System.Drawing.Size barDockControlTop_Size {
            get {
                return ((System.Drawing.Size)(ResourceManager.GetObject("barDockControlTop.Size", resourceCulture)));
            }
        }
        
        public static string BarEditItem_TrackSelect_Caption {
            get {
                return ResourceManager.GetString("BarEditItem_TrackSelect.Caption", resourceCulture);
            }
        }
        
        public static System.Drawing.Point BarManager_CurveView_TrayLocation {
            get {
                return ((System.Drawing.Point)(ResourceManager.GetObject("BarManager_CurveView.TrayLocation", resourceCulture)));
            }
        }
        
        public static System.Windows.Forms.DockStyle LabelControl_Acceleration_Dock {
            get {
                return ((System.Windows.Forms.DockStyle)(ResourceManager.GetObject("LabelControl_Acceleration.Dock", resourceCulture)));
            }
        }
        
        public static System.Drawing.Point LabelControl_Acceleration_Location {
            get {
                return ((System.Drawing.Point)(ResourceManager.GetObject("LabelControl_Acceleration.Location", resourceCulture)));
            }
        }
        
        public static System.Drawing.Size LabelControl_Acceleration_Size {
            get {
                return ((System.Drawing.Size)(ResourceManager.GetObject("LabelControl_Acceleration.Size", resourceCulture)));
            }
        }
        
        public static int LabelControl_Acceleration_TabIndex {
            get {
                return ((int)(ResourceManager.GetObject("LabelControl_Acceleration.TabIndex", resourceCulture)));
            }
        }
        
        public static string LabelControl_Acceleration_Text {
            get {
                return ResourceManager.GetString("LabelControl_Acceleration.Text", resourceCulture);
            }
        }
        
        public static System.Windows.Forms.DockStyle LabelControl_Displacement_Dock {
            get {
                return ((System.Windows.Forms.DockStyle)(ResourceManager.GetObject("LabelControl_Displacement.Dock", resourceCulture)));
            }
        }
        
        public static System.Drawing.Point LabelControl_Displacement_Location {
            get {
                return ((System.Drawing.Point)(ResourceManager.GetObject("LabelControl_Displacement.Location", resourceCulture)));
            }
        }
        
        public static System.Drawing.Size LabelControl_Displacement_Size {
            get {
                return ((System.Drawing.Size)(ResourceManager.GetObject("LabelControl_Displacement.Size", resourceCulture)));
            }
        }
        
        public static int LabelControl_Displacement_TabIndex {
            get {
                return ((int)(ResourceManager.GetObject("LabelControl_Displacement.TabIndex", resourceCulture)));
            }
        }
        
        public static string LabelControl_Displacement_Text {
            get {
                return ResourceManager.GetString("LabelControl_Displacement.Text", resourceCulture);
            }
        }
        
        public static System.Windows.Forms.DockStyle LabelControl_Jerk_Dock {
            get {
                return ((System.Windows.Forms.DockStyle)(ResourceManager.GetObject("LabelControl_Jerk.Dock", resourceCulture)));
            }
        }
        
        public static System.Drawing.Point LabelControl_Jerk_Location {
            get {
                return ((System.Drawing.Point)(ResourceManager.GetObject("LabelControl_Jerk.Location", resourceCulture)));
            }
        }
        
        public static System.Drawing.Size LabelControl_Jerk_Size {
            get {
                return ((System.Drawing.Size)(ResourceManager.GetObject("LabelControl_Jerk.Size", resourceCulture)));
            }
        }
        
        public static int LabelControl_Jerk_TabIndex {
            get {
                return ((int)(ResourceManager.GetObject("LabelControl_Jerk.TabIndex", resourceCulture)));
            }
        }
        
        public static string LabelControl_Jerk_Text {
            get {
                return ResourceManager.GetString("LabelControl_Jerk.Text", resourceCulture);
            }
        }
        
        public static System.Windows.Forms.DockStyle LabelControl_Velocity_Dock {
            get {
                return ((System.Windows.Forms.DockStyle)(ResourceManager.GetObject("LabelControl_Velocity.Dock", resourceCulture)));
            }
        }
        
        public static System.Drawing.Point LabelControl_Velocity_Location {
            get {
                return ((System.Drawing.Point)(ResourceManager.GetObject("LabelControl_Velocity.Location", resourceCulture)));
            }
        }
        
        public static System.Drawing.Size LabelControl_Velocity_Size {
            get {
                return ((System.Drawing.Size)(ResourceManager.GetObject("LabelControl_Velocity.Size", resourceCulture)));
            }
        }
        
        public static int LabelControl_Velocity_TabIndex {
            get {
                return ((int)(ResourceManager.GetObject("LabelControl_Velocity.TabIndex", resourceCulture)));
            }
        }
        
        public static string LabelControl_Velocity_Text {
            get {
                return ResourceManager.GetString("LabelControl_Velocity.Text", resourceCulture);
            }
        }
        
        public static System.Windows.Forms.DockStyle LayoutControl_Root_Dock {
            get {
                return ((System.Windows.Forms.DockStyle)(ResourceManager.GetObject("LayoutControl_Root.Dock", resourceCulture)));
            }
        }
        
        public static System.Drawing.Point LayoutControl_Root_Location {
            get {
                return ((System.Drawing.Point)(ResourceManager.GetObject("LayoutControl_Root.Location", resourceCulture)));
            }
        }
        
        public static System.Windows.Forms.Padding LayoutControl_Root_Margin {
            get {
                return ((System.Windows.Forms.Padding)(ResourceManager.GetObject("LayoutControl_Root.Margin", resourceCulture)));
            }
        }
        
        public static System.Drawing.Size LayoutControl_Root_Size {
            get {
                return ((System.Drawing.Size)(ResourceManager.GetObject("LayoutControl_Root.Size", resourceCulture)));
            }
        }
        
        public static int LayoutControl_Root_TabIndex {
            get {
                return ((int)(ResourceManager.GetObject("LayoutControl_Root.TabIndex", resourceCulture)));
            }
        }
        
        public static string LayoutControl_Root_Text {
            get {
                return ResourceManager.GetString("LayoutControl_Root.Text", resourceCulture);
            }
        }
        
        public static System.Drawing.Point pictureEdit_ShowAcceleration_Location {
            get {
                return ((System.Drawing.Point)(ResourceManager.GetObject("pictureEdit_ShowAcceleration.Location", resourceCulture)));
            }
        }
        
        public static System.Drawing.Size pictureEdit_ShowAcceleration_Size {
            get {
                return ((System.Drawing.Size)(ResourceManager.GetObject("pictureEdit_ShowAcceleration.Size", resourceCulture)));
            }
        }
        
        public static int pictureEdit_ShowAcceleration_TabIndex {
            get {
                return ((int)(ResourceManager.GetObject("pictureEdit_ShowAcceleration.TabIndex", resourceCulture)));
            }
        }
        
        public static System.Drawing.Point pictureEdit_ShowDisplacement_Location {
            get {
                return ((System.Drawing.Point)(ResourceManager.GetObject("pictureEdit_ShowDisplacement.Location", resourceCulture)));
            }
        }
        
        public static System.Drawing.Size pictureEdit_ShowDisplacement_Size {
            get {
                return ((System.Drawing.Size)(ResourceManager.GetObject("pictureEdit_ShowDisplacement.Size", resourceCulture)));
            }
        }
        
        public static int pictureEdit_ShowDisplacement_TabIndex {
            get {
                return ((int)(ResourceManager.GetObject("pictureEdit_ShowDisplacement.TabIndex", resourceCulture)));
            }
        }
        
        public static System.Drawing.Point pictureEdit_ShowJerk_Location {
            get {
                return ((System.Drawing.Point)(ResourceManager.GetObject("pictureEdit_ShowJerk.Location", resourceCulture)));
            }
        }
        
        public static System.Drawing.Size pictureEdit_ShowJerk_Size {
            get {
                return ((System.Drawing.Size)(ResourceManager.GetObject("pictureEdit_ShowJerk.Size", resourceCulture)));
            }
        }
        
        public static int pictureEdit_ShowJerk_TabIndex {
            get {
                return ((int)(ResourceManager.GetObject("pictureEdit_ShowJerk.TabIndex", resourceCulture)));
            }
        }
        
        public static System.Drawing.Point pictureEdit_ShowVelocity_Location {
            get {
                return ((System.Drawing.Point)(ResourceManager.GetObject("pictureEdit_ShowVelocity.Location", resourceCulture)));
            }
        }
        
        public static System.Drawing.Size pictureEdit_ShowVelocity_Size {
            get {
                return ((System.Drawing.Size)(ResourceManager.GetObject("pictureEdit_ShowVelocity.Size", resourceCulture)));
            }
        }
        
        public static int pictureEdit_ShowVelocity_TabIndex {
            get {
                return ((int)(ResourceManager.GetObject("pictureEdit_ShowVelocity.TabIndex", resourceCulture)));
            }
        }
        
        public static DevExpress.XtraEditors.Controls.ButtonPredefines repositoryItemComboBox1_Buttons {
            get {
                return ((DevExpress.XtraEditors.Controls.ButtonPredefines)(ResourceManager.GetObject("repositoryItemComboBox1.Buttons", resourceCulture)));
            }
        }
        
        public static System.Drawing.Point standaloneBarDockControl1_Location {
            get {
                return ((System.Drawing.Point)(ResourceManager.GetObject("standaloneBarDockControl1.Location", resourceCulture)));
            }
        }
        
        public static System.Drawing.Size standaloneBarDockControl1_Size {
            get {
                return ((System.Drawing.Size)(ResourceManager.GetObject("standaloneBarDockControl1.Size", resourceCulture)));
            }
        }
        
        public static string standaloneBarDockControl1_Text {
            get {
                return ResourceManager.GetString("standaloneBarDockControl1.Text", resourceCulture);
            }
        }
        
        public static System.Drawing.Point standaloneBarDockControl4_Location {
            get {
                return ((System.Drawing.Point)(ResourceManager.GetObject("standaloneBarDockControl4.Location", resourceCulture)));
            }
        }
        
        public static System.Drawing.Size standaloneBarDockControl4_Size {
            get {
                return ((System.Drawing.Size)(ResourceManager.GetObject("standaloneBarDockControl4.Size", resourceCulture)));
            }
        }
        
        public static System.Windows.Forms.DockStyle standaloneBarDockControl5_Dock {
            get {
                return ((System.Windows.Forms.DockStyle)(ResourceManager.GetObject("standaloneBarDockControl5.Dock", resourceCulture)));
            }
        }
        
        public static System.Drawing.Point standaloneBarDockControl5_Location {
            get {
                return ((System.Drawing.Point)(ResourceManager.GetObject("standaloneBarDockControl5.Location", resourceCulture)));
            }
        }
        
        public static System.Drawing.Size standaloneBarDockControl5_Size {
            get {
                return ((System.Drawing.Size)(ResourceManager.GetObject("standaloneBarDockControl5.Size", resourceCulture)));
            }
        }
        
        public static string standaloneBarDockControl5_Text {
            get {
                return ResourceManager.GetString("standaloneBarDockControl5.Text", resourceCulture);
            }
        }
        
        public static System.Drawing.Point standaloneBarDockControl6_Location {
            get {
                return ((System.Drawing.Point)(ResourceManager.GetObject("standaloneBarDockControl6.Location", resourceCulture)));
            }
        }
        
        public static System.Drawing.Size standaloneBarDockControl6_Size {
            get {
                return ((System.Drawing.Size)(ResourceManager.GetObject("standaloneBarDockControl6.Size", resourceCulture)));
            }
        }
        
        public static string standaloneBarDockControl6_Text {
            get {
                return ResourceManager.GetString("standaloneBarDockControl6.Text", resourceCulture);
            }
        }
        
        public static int tableLayoutPanel1_ColumnCount {
            get {
                return ((int)(ResourceManager.GetObject("tableLayoutPanel1.ColumnCount", resourceCulture)));
            }
        }
        
        public static System.Windows.Forms.DockStyle tableLayoutPanel1_Dock {
            get {
                return ((System.Windows.Forms.DockStyle)(ResourceManager.GetObject("tableLayoutPanel1.Dock", resourceCulture)));
            }
        }
        
        public static System.Windows.Forms.TableLayoutSettings tableLayoutPanel1_LayoutSettings {
            get {
                return ((System.Windows.Forms.TableLayoutSettings)(ResourceManager.GetObject("tableLayoutPanel1.LayoutSettings", resourceCulture)));
            }
        }
        
        public static System.Drawing.Point tableLayoutPanel1_Location {
            get {
                return ((System.Drawing.Point)(ResourceManager.GetObject("tableLayoutPanel1.Location", resourceCulture)));
            }
        }
        
        public static int tableLayoutPanel1_RowCount {
            get {
                return ((int)(ResourceManager.GetObject("tableLayoutPanel1.RowCount", resourceCulture)));
            }
        }
        
        public static System.Drawing.Size tableLayoutPanel1_Size {
            get {
                return ((System.Drawing.Size)(ResourceManager.GetObject("tableLayoutPanel1.Size", resourceCulture)));
            }
        }
        
        public static int tableLayoutPanel1_TabIndex {
            get {
                return ((int)(ResourceManager.GetObject("tableLayoutPanel1.TabIndex", resourceCulture)));
            }
        }
        
        public static int tableLayoutPanel2_ColumnCount {
            get {
                return ((int)(ResourceManager.GetObject("tableLayoutPanel2.ColumnCount", resourceCulture)));
            }
        }
        
        public static System.Windows.Forms.DockStyle tableLayoutPanel2_Dock {
            get {
                return ((System.Windows.Forms.DockStyle)(ResourceManager.GetObject("tableLayoutPanel2.Dock", resourceCulture)));
            }
        }
        
        public static System.Windows.Forms.TableLayoutSettings tableLayoutPanel2_LayoutSettings {
            get {
                return ((System.Windows.Forms.TableLayoutSettings)(ResourceManager.GetObject("tableLayoutPanel2.LayoutSettings", resourceCulture)));
            }
        }
        
        public static System.Drawing.Point tableLayoutPanel2_Location {
            get {
                return ((System.Drawing.Point)(ResourceManager.GetObject("tableLayoutPanel2.Location", resourceCulture)));
            }
        }
        
        public static int tableLayoutPanel2_RowCount {
            get {
                return ((int)(ResourceManager.GetObject("tableLayoutPanel2.RowCount", resourceCulture)));
            }
        }
        
        public static System.Drawing.Size tableLayoutPanel2_Size {
            get {
                return ((System.Drawing.Size)(ResourceManager.GetObject("tableLayoutPanel2.Size", resourceCulture)));
            }
        }
        
        public static int tableLayoutPanel2_TabIndex {
            get {
                return ((int)(ResourceManager.GetObject("tableLayoutPanel2.TabIndex", resourceCulture)));
            }
        }
        
        public static int tableLayoutPanel3_ColumnCount {
            get {
                return ((int)(ResourceManager.GetObject("tableLayoutPanel3.ColumnCount", resourceCulture)));
            }
        }
        
        public static System.Windows.Forms.TableLayoutSettings tableLayoutPanel3_LayoutSettings {
            get {
                return ((System.Windows.Forms.TableLayoutSettings)(ResourceManager.GetObject("tableLayoutPanel3.LayoutSettings", resourceCulture)));
            }
        }
        
        public static System.Drawing.Point tableLayoutPanel3_Location {
            get {
                return ((System.Drawing.Point)(ResourceManager.GetObject("tableLayoutPanel3.Location", resourceCulture)));
            }
        }
        
        public static int tableLayoutPanel3_RowCount {
            get {
                return ((int)(ResourceManager.GetObject("tableLayoutPanel3.RowCount", resourceCulture)));
            }
        }
        
        public static System.Drawing.Size tableLayoutPanel3_Size {
            get {
                return ((System.Drawing.Size)(ResourceManager.GetObject("tableLayoutPanel3.Size", resourceCulture)));
            }
        }
        
        public static int tableLayoutPanel3_TabIndex {
            get {
                return ((int)(ResourceManager.GetObject("tableLayoutPanel3.TabIndex", resourceCulture)));
            }
        }
        
        public static int tableLayoutPanel4_ColumnCount {
            get {
                return ((int)(ResourceManager.GetObject("tableLayoutPanel4.ColumnCount", resourceCulture)));
            }
        }
        
        public static System.Windows.Forms.TableLayoutSettings tableLayoutPanel4_LayoutSettings {
            get {
                return ((System.Windows.Forms.TableLayoutSettings)(ResourceManager.GetObject("tableLayoutPanel4.LayoutSettings", resourceCulture)));
            }
        }
        
        public static System.Drawing.Point tableLayoutPanel4_Location {
            get {
                return ((System.Drawing.Point)(ResourceManager.GetObject("tableLayoutPanel4.Location", resourceCulture)));
            }
        }
        
        public static int tableLayoutPanel4_RowCount {
            get {
                return ((int)(ResourceManager.GetObject("tableLayoutPanel4.RowCount", resourceCulture)));
            }
        }
        
        public static System.Drawing.Size tableLayoutPanel4_Size {
            get {
                return ((System.Drawing.Size)(ResourceManager.GetObject("tableLayoutPanel4.Size", resourceCulture)));
            }
        }
        
        public static int tableLayoutPanel4_TabIndex {
            get {
                return ((int)(ResourceManager.GetObject("tableLayoutPanel4.TabIndex", resourceCulture)));
            }
        }
        
        public static int tableLayoutPanel5_ColumnCount {
            get {
                return ((int)(ResourceManager.GetObject("tableLayoutPanel5.ColumnCount", resourceCulture)));
            }
        }
        
        public static System.Windows.Forms.TableLayoutSettings tableLayoutPanel5_LayoutSettings {
            get {
                return ((System.Windows.Forms.TableLayoutSettings)(ResourceManager.GetObject("tableLayoutPanel5.LayoutSettings", resourceCulture)));
            }
        }
        
        public static System.Drawing.Point tableLayoutPanel5_Location {
            get {
                return ((System.Drawing.Point)(ResourceManager.GetObject("tableLayoutPanel5.Location", resourceCulture)));
            }
        }
        
        public static int tableLayoutPanel5_RowCount {
            get {
                return ((int)(ResourceManager.GetObject("tableLayoutPanel5.RowCount", resourceCulture)));
            }
        }
        
        public static System.Drawing.Size tableLayoutPanel5_Size {
            get {
                return ((System.Drawing.Size)(ResourceManager.GetObject("tableLayoutPanel5.Size", resourceCulture)));
            }
        }
        
        public static int tableLayoutPanel5_TabIndex {
            get {
                return ((int)(ResourceManager.GetObject("tableLayoutPanel5.TabIndex", resourceCulture)));
            }
        }
        
        public static int tableLayoutPanel6_ColumnCount {
            get {
                return ((int)(ResourceManager.GetObject("tableLayoutPanel6.ColumnCount", resourceCulture)));
            }
        }
        
        public static System.Windows.Forms.TableLayoutSettings tableLayoutPanel6_LayoutSettings {
            get {
                return ((System.Windows.Forms.TableLayoutSettings)(ResourceManager.GetObject("tableLayoutPanel6.LayoutSettings", resourceCulture)));
            }
        }
        
        public static System.Drawing.Point tableLayoutPanel6_Location {
            get {
                return ((System.Drawing.Point)(ResourceManager.GetObject("tableLayoutPanel6.Location", resourceCulture)));
            }
        }
        
        public static int tableLayoutPanel6_RowCount {
            get {
                return ((int)(ResourceManager.GetObject("tableLayoutPanel6.RowCount", resourceCulture)));
            }
        }
        
        public static System.Drawing.Size tableLayoutPanel6_Size {
            get {
                return ((System.Drawing.Size)(ResourceManager.GetObject("tableLayoutPanel6.Size", resourceCulture)));
            }
        }
        
        public static int tableLayoutPanel6_TabIndex {
            get {
                return ((int)(ResourceManager.GetObject("tableLayoutPanel6.TabIndex", resourceCulture)));
            }
        }
        
        public static System.Drawing.Point XtraTabControl_EditTable_Location {
            get {
                return ((System.Drawing.Point)(ResourceManager.GetObject("XtraTabControl_EditTable.Location", resourceCulture)));
            }
        }
        
        public static DevExpress.Utils.DefaultBoolean XtraTabControl_EditTable_ShowTabHeader {
            get {
                return ((DevExpress.Utils.DefaultBoolean)(ResourceManager.GetObject("XtraTabControl_EditTable.ShowTabHeader", resourceCulture)));
            }
        }
        
        public static System.Drawing.Size XtraTabControl_EditTable_Size {
            get {
                return ((System.Drawing.Size)(ResourceManager.GetObject("XtraTabControl_EditTable.Size", resourceCulture)));
            }
        }
        
        public static int XtraTabControl_EditTable_TabIndex {
            get {
                return ((int)(ResourceManager.GetObject("XtraTabControl_EditTable.TabIndex", resourceCulture)));
            }
        }
        
        public static System.Drawing.Size XtraTabPage_CamTable_Size {
            get {
                return ((System.Drawing.Size)(ResourceManager.GetObject("XtraTabPage_CamTable.Size", resourceCulture)));
            }
        }
        
        public static string XtraTabPage_CamTable_Text {
            get {
                return ResourceManager.GetString("XtraTabPage_CamTable.Text", resourceCulture);
            }
        }
        
        public static System.Drawing.Size XtraTabPage_TappetTable_Size {
            get {
                return ((System.Drawing.Size)(ResourceManager.GetObject("XtraTabPage_TappetTable.Size", resourceCulture)));
            }
        }
        
        public static string XtraTabPage_TappetTable_Text {
            get {
                return ResourceManager.GetString("XtraTabPage_TappetTable.Text", resourceCulture);
            }
        }
        
        public static System.Windows.Forms.ImeMode XtraUserControl_CurveGraphic_Accleration_ImeMode {
            get {
                return ((System.Windows.Forms.ImeMode)(ResourceManager.GetObject("XtraUserControl_CurveGraphic_Accleration.ImeMode", resourceCulture)));
            }
        }
        
        public static System.Drawing.Point XtraUserControl_CurveGraphic_Accleration_Location {
            get {
                return ((System.Drawing.Point)(ResourceManager.GetObject("XtraUserControl_CurveGraphic_Accleration.Location", resourceCulture)));
            }
        }
        
        public static System.Drawing.Size XtraUserControl_CurveGraphic_Accleration_MinimumSize {
            get {
                return ((System.Drawing.Size)(ResourceManager.GetObject("XtraUserControl_CurveGraphic_Accleration.MinimumSize", resourceCulture)));
            }
        }
        
        public static System.Drawing.Size XtraUserControl_CurveGraphic_Accleration_Size {
            get {
                return ((System.Drawing.Size)(ResourceManager.GetObject("XtraUserControl_CurveGraphic_Accleration.Size", resourceCulture)));
            }
        }
        
        public static int XtraUserControl_CurveGraphic_Accleration_TabIndex {
            get {
                return ((int)(ResourceManager.GetObject("XtraUserControl_CurveGraphic_Accleration.TabIndex", resourceCulture)));
            }
        }
        
        public static System.Windows.Forms.ImeMode XtraUserControl_CurveGraphic_Displacement_ImeMode {
            get {
                return ((System.Windows.Forms.ImeMode)(ResourceManager.GetObject("XtraUserControl_CurveGraphic_Displacement.ImeMode", resourceCulture)));
            }
        }
        
        public static System.Drawing.Point XtraUserControl_CurveGraphic_Displacement_Location {
            get {
                return ((System.Drawing.Point)(ResourceManager.GetObject("XtraUserControl_CurveGraphic_Displacement.Location", resourceCulture)));
            }
        }
        
        public static System.Drawing.Size XtraUserControl_CurveGraphic_Displacement_MinimumSize {
            get {
                return ((System.Drawing.Size)(ResourceManager.GetObject("XtraUserControl_CurveGraphic_Displacement.MinimumSize", resourceCulture)));
            }
        }
        
        public static System.Drawing.Size XtraUserControl_CurveGraphic_Displacement_Size {
            get {
                return ((System.Drawing.Size)(ResourceManager.GetObject("XtraUserControl_CurveGraphic_Displacement.Size", resourceCulture)));
            }
        }
        
        public static int XtraUserControl_CurveGraphic_Displacement_TabIndex {
            get {
                return ((int)(ResourceManager.GetObject("XtraUserControl_CurveGraphic_Displacement.TabIndex", resourceCulture)));
            }
        }
        
        public static System.Windows.Forms.ImeMode XtraUserControl_CurveGraphic_Jerk_ImeMode {
            get {
                return ((System.Windows.Forms.ImeMode)(ResourceManager.GetObject("XtraUserControl_CurveGraphic_Jerk.ImeMode", resourceCulture)));
            }
        }
        
        public static System.Drawing.Point XtraUserControl_CurveGraphic_Jerk_Location {
            get {
                return ((System.Drawing.Point)(ResourceManager.GetObject("XtraUserControl_CurveGraphic_Jerk.Location", resourceCulture)));
            }
        }
        
        public static System.Drawing.Size XtraUserControl_CurveGraphic_Jerk_MinimumSize {
            get {
                return ((System.Drawing.Size)(ResourceManager.GetObject("XtraUserControl_CurveGraphic_Jerk.MinimumSize", resourceCulture)));
            }
        }
        
        public static System.Drawing.Size XtraUserControl_CurveGraphic_Jerk_Size {
            get {
                return ((System.Drawing.Size)(ResourceManager.GetObject("XtraUserControl_CurveGraphic_Jerk.Size", resourceCulture)));
            }
        }
        
        public static int XtraUserControl_CurveGraphic_Jerk_TabIndex {
            get {
                return ((int)(ResourceManager.GetObject("XtraUserControl_CurveGraphic_Jerk.TabIndex", resourceCulture)));
            }
        }
        
        public static System.Windows.Forms.ImeMode XtraUserControl_CurveGraphic_Velocity_ImeMode {
            get {
                return ((System.Windows.Forms.ImeMode)(ResourceManager.GetObject("XtraUserControl_CurveGraphic_Velocity.ImeMode", resourceCulture)));
            }
        }
        
        public static System.Drawing.Point XtraUserControl_CurveGraphic_Velocity_Location {
            get {
                return ((System.Drawing.Point)(ResourceManager.GetObject("XtraUserControl_CurveGraphic_Velocity.Location", resourceCulture)));
            }
        }
        
        public static System.Drawing.Size XtraUserControl_CurveGraphic_Velocity_MinimumSize {
            get {
                return ((System.Drawing.Size)(ResourceManager.GetObject("XtraUserControl_CurveGraphic_Velocity.MinimumSize", resourceCulture)));
            }
        }
        
        public static System.Drawing.Size XtraUserControl_CurveGraphic_Velocity_Size {
            get {
                return ((System.Drawing.Size)(ResourceManager.GetObject("XtraUserControl_CurveGraphic_Velocity.Size", resourceCulture)));
            }
        }
        
        public static int XtraUserControl_CurveGraphic_Velocity_TabIndex {
            get {
                return ((int)(ResourceManager.GetObject("XtraUserControl_CurveGraphic_Velocity.TabIndex", resourceCulture)));
            }
        }
        
        public static System.Windows.Forms.DockStyle XtraUserControl_EditTable_Dock {
            get {
                return ((System.Windows.Forms.DockStyle)(ResourceManager.GetObject("XtraUserControl_EditTable.Dock", resourceCulture)));
            }
        }
        
        public static System.Windows.Forms.ImeMode XtraUserControl_EditTable_ImeMode {
            get {
                return ((System.Windows.Forms.ImeMode)(ResourceManager.GetObject("XtraUserControl_EditTable.ImeMode", resourceCulture)));
            }
        }
        
        public static System.Drawing.Point XtraUserControl_EditTable_Location {
            get {
                return ((System.Drawing.Point)(ResourceManager.GetObject("XtraUserControl_EditTable.Location", resourceCulture)));
            }
        }
        
        public static System.Drawing.Size XtraUserControl_EditTable_Size {
            get {
                return ((System.Drawing.Size)(ResourceManager.GetObject("XtraUserControl_EditTable.Size", resourceCulture)));
            }
        }
        
        public static int XtraUserControl_EditTable_TabIndex {
            get {
                return ((int)(ResourceManager.GetObject("XtraUserControl_EditTable.TabIndex", resourceCulture)));
            }
        }
        
        public static System.Windows.Forms.DockStyle XtraUserControl_TappetTableEx_Dock {
            get {
                return ((System.Windows.Forms.DockStyle)(ResourceManager.GetObject("XtraUserControl_TappetTableEx.Dock", resourceCulture)));
            }
        }
        
        public static System.Windows.Forms.ImeMode XtraUserControl_TappetTableEx_ImeMode {
            get {
                return ((System.Windows.Forms.ImeMode)(ResourceManager.GetObject("XtraUserControl_TappetTableEx.ImeMode", resourceCulture)));
            }
        }
        
        public static System.Drawing.Point XtraUserControl_TappetTableEx_Location {
            get {
                return ((System.Drawing.Point)(ResourceManager.GetObject("XtraUserControl_TappetTableEx.Location", resourceCulture)));
            }
        }
        
        public static System.Drawing.Size XtraUserControl_TappetTableEx_MinimumSize {
            get {
                return ((System.Drawing.Size)(ResourceManager.GetObject("XtraUserControl_TappetTableEx.MinimumSize", resourceCulture)));
            }
        }
        
        public static System.Drawing.Size XtraUserControl_TappetTableEx_Size {
            get {
                return ((System.Drawing.Size)(ResourceManager.GetObject("XtraUserControl_TappetTableEx.Size", resourceCulture)));
            }
        }
        
        public static int XtraUserControl_TappetTableEx_TabIndex {
            get {
                return ((int)(ResourceManager.GetObject("XtraUserControl_TappetTableEx.TabIndex", resourceCulture)));
            }
        }
    }
}

#pragma warning restore 1591
