using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PelreLin.DranoVel.Configuration.CommonModel.EnumData;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Configuration.ModuleSetting.Model;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid.TreeList;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.Base
{
    /// <summary>
    /// Interaction logic for ModuleSettingBaseTableView.xaml
    /// </summary>
    public partial class ModuleSettingBaseTableView : UserControl, IDisposable
    {
        #region Fields

        /// <summary>
        /// Indicates whether this instance is disposed.
        /// </summary>
        private bool _isDisposed;

        /// <summary>
        /// Last D register number
        /// </summary>
        private string _lastDRegNumText;

        /// <summary>
        /// Last X register number
        /// </summary>
        private string _lastXRegNumText;

        /// <summary>
        /// Last Y register number
        /// </summary>
        private string _lastYRegNumText;

        /// <summary>
        /// Module Setting Manager
        /// </summary>
        private ModuleSettingManager _moduleManager;

        /// <summary>
        /// Module Register Allocator
        /// </summary>
        private ModuleRegisterAllocator _moduleRegisterAllocator;

        #endregion

        #region Properties

        /// <summary>
        /// Gets view model object of this view.
        /// </summary>
        public ModuleSettingBaseTableViewModel ViewModel { get; }

        #endregion

        #region Construct and Destruct Section

        /// <summary>
        /// Initializes a new instance of the <see cref="ModuleSettingBaseTableView"/> class.
        /// </summary>
        /// <param name="hwInfo">The hardware information.</param>
        /// <param name="moduleManager">The module manager.</param>
        public ModuleSettingBaseTableView(CommonHWinfo hwInfo, ModuleSettingManager moduleManager)
        {
            this._moduleManager = moduleManager;
            // The cast yields null if the manager holds another allocator type; every register
            // handler checks for null and then does nothing.
            this._moduleRegisterAllocator = moduleManager.ModuleRegisterAllocator as ModuleRegisterAllocator;
            this.ViewModel = new ModuleSettingBaseTableViewModel(hwInfo, moduleManager);
            this.InitializeComponent();
            // ModuleListControl exists only after InitializeComponent, so its DataContext can't be
            // set any earlier.
            this.ModuleListControl.DataContext = this.ViewModel;
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="ModuleSettingBaseTableView"/> class.
        /// </summary>
        ~ModuleSettingBaseTableView()
        {
            // Passes false so the finalizer never touches the view model, which may already be
            // finalized.
            this.Dispose(false);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            // A second Dispose call does nothing.
            if (this._isDisposed)
            {
                return;
            }

            if (disposing)
            {
                this.ViewModel.Dispose();
                // With the allocator cleared, the register handlers stop working after disposal
                // because they test it for null.
                this._moduleRegisterAllocator = null;
                this._moduleManager = null;
            }

            this._isDisposed = true;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Change Register Start Address
        /// </summary>
        /// <param name="startAddr">register start address</param>
        /// <param name="regType">register type</param>
        /// <param name="lastRegNumText">The last register number text.</param>
        private void ChangeStartAddress(string startAddr, RegisterType regType, ref string lastRegNumText)
        {
            int address = 0;
            // The allocator is asked only for numeric text that differs from the last applied
            // value. Anything else falls through to the refresh below, and LostFocus then puts the
            // rack's value back in the box.
            if (int.TryParse(startAddr, out address) && startAddr != lastRegNumText)
            {//addr diff from last
                // The allocator decides whether the requested address is allowed for the selected
                // rack and register type.
                if (this._moduleRegisterAllocator.CanModifyStartAddress(this._moduleManager.VirtualRackList.SelectedRack, regType, address))
                {
                    bool hasMuiltyRack = false;
                    // Gets the rack instances with the same field bus type as the selected rack. A
                    // null or empty list means no address is written.
                    var firstRackInstanceList = this._moduleManager.VirtualRackList.RetRemoteRackInstaceByType(this._moduleManager.VirtualRackList.SelectedRack.FieldBusType, out hasMuiltyRack);
                    if (firstRackInstanceList != null &&
                        firstRackInstanceList.Count > 0 &&
                        this._moduleRegisterAllocator.SetRegisterStartAddressOfRack(
                        firstRackInstanceList,
                        this._moduleManager.VirtualRackList.SelectedRack, regType, address))
                    {
                    }
                }
                else
                {//!CanModifyStartAddress
                    if (regType == RegisterType.DinModule)
                    {
                        startAddr = this._moduleManager.VirtualRackList.SelectedRack.DStartAddress;
                    }
                    else if (regType == RegisterType.InModule)
                    {
                        startAddr = this._moduleManager.VirtualRackList.SelectedRack.XStartAddress;
                    }
                    else if (regType == RegisterType.OutModule)
                    {
                        startAddr = this._moduleManager.VirtualRackList.SelectedRack.YStartAddress;
                    }
                }
            }

            // The refresh runs on every path, including bad input, so the rack's D, X and Y start
            // addresses are current before they are read back.
            this._moduleRegisterAllocator.GetRegistersStartAddrAndRange(this._moduleManager.VirtualRackList.SelectedRack);

            // lastRegNumText takes what the rack actually holds, not what was typed. Entering the
            // same text again then skips the allocator.
            if (regType == RegisterType.DinModule)
            {
                startAddr = this._moduleManager.VirtualRackList.SelectedRack.DStartAddress;
                lastRegNumText = this._moduleManager.VirtualRackList.SelectedRack.DStartAddress;
            }
            else if (regType == RegisterType.InModule)
            {
                startAddr = this._moduleManager.VirtualRackList.SelectedRack.XStartAddress;
                lastRegNumText = this._moduleManager.VirtualRackList.SelectedRack.XStartAddress;
            }
            else if (regType == RegisterType.OutModule)
            {
                startAddr = this._moduleManager.VirtualRackList.SelectedRack.YStartAddress;
                lastRegNumText = this._moduleManager.VirtualRackList.SelectedRack.YStartAddress;
            }
        }
        #endregion
        #region EventHandlers

        private void Comment_Validate(object sender, ValidationEventArgs e )
        {
            if(sender is TextEdit)
            {
                String text = e?.Value?.ToString();
                // A comment may be empty and at most 50 characters long. The same e is returned
                // with its validity set.
                e = this.IsLegalLengthOnTextEdit(0, 50, true, text, e);
                if (e.IsValid)
                {
                    // The comment is written only when the selected module already has a non-null
                    // Comment. A module whose Comment is null is never updated here.
                    if (this.ViewModel?.ModuleManager?.VirtualRackList?.SelectedRack?.SelectedModule?.Comment != null)
                    {
                        this.ViewModel.ModuleManager.VirtualRackList.SelectedRack.SelectedModule.Comment = text;
                    }
                }
            }
        }
        /// <summary>
        /// Handles the KeyDown event of the DRegNumText control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="KeyEventArgs" /> instance containing the event data.</param>
        private void DRegNumText_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Return applies the address. Other keys pass through to the editor.
            if (e.Key == Key.Return)
            {
                if (sender is TextEdit textEdit && this._moduleRegisterAllocator != null)
                {
                    if (this._moduleManager?.VirtualRackList?.SelectedRack != null)
                    {
                        this.ChangeStartAddress(textEdit.Text, RegisterType.DinModule, ref this._lastDRegNumText);
                        // Unlike LostFocus, Enter does not copy the applied value back into the
                        // box. The focus call keeps the user in the box.
                        textEdit.Focus();
                    }
                }
            }
        }

        /// <summary>
        /// Handles the LostFocus event of the DRegNumText control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void DRegNumText_LostFocus(object sender, RoutedEventArgs e)
        {
            if (sender is TextEdit textEdit && this._moduleRegisterAllocator != null)
            {
                if (this._moduleManager?.VirtualRackList?.SelectedRack != null)
                {
                    this.ChangeStartAddress(textEdit.Text, RegisterType.DinModule, ref this._lastDRegNumText);
                    // Shows the start address the rack holds after the change, so rejected or
                    // non-numeric input is replaced.
                    textEdit.Text = this._lastDRegNumText;
                }
            }
        }
        /// <summary>
        /// Handles the Validate event of the DRegNumText control.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DRegNumText_Validate(object sender, ValidationEventArgs e )
        {
            if (sender is TextEdit)
            {
                String text = e?.Value?.ToString();
                // The D start address must be exactly 5 characters, for example "12345". Only a
                // root rack may leave it empty. The returned value isn't needed because e is
                // changed in place.
                if (this.ViewModel?.ModuleManager?.VirtualRackList?.SelectedRack?.RackType == EnumRackType.Root)
                {
                    this.IsLegalLengthOnTextEdit(5, 5, true, text, e);
                }
                else
                {
                    this.IsLegalLengthOnTextEdit(5, 5, false, text, e);
                }
            }
        }
        /// <summary>
        /// Is Legal Length On TextEdit
        /// </summary>
        /// <param name="minLength">Text Min Length</param>
        /// <param name="maxLength">Text Max Length</param>
        /// <param name="canNull">Text can be null</param>
        /// <param name="addr">Text</param>
        /// <param name="e">Validation Event</param>
        /// <returns>ValidationEventArgs</returns>
        private ValidationEventArgs IsLegalLengthOnTextEdit(int minLength, int maxLength, bool canNull, string addr, ValidationEventArgs e)
        {
            // Null or empty text is valid when canNull is true and is never length-checked.
            if (string.IsNullOrEmpty(addr))
            {
                if (!canNull)
                {
                    e.IsValid = false;
                    e.ErrorType = ErrorType.Critical;
                    e.ErrorContent = "Can not be null";
                }
            }
            else if (addr.Length > maxLength || addr.Length < minLength)
            {
                e.IsValid = false;
                e.ErrorType = ErrorType.Critical;
                // Equal bounds give the exact-length message, e.g. "String length must be equal to
                // 5". Otherwise the message reads "between 0 and 50".
                if (maxLength == minLength)
                {
                    e.ErrorContent = "String length must be equal to " + maxLength.ToString();
                }
                else
                {
                    e.ErrorContent = "The string length needs to be between " + minLength.ToString() + " and " + maxLength.ToString();
                }
            }

            // Returns the same instance it received, so callers may ignore the result.
            return e;
        }
        /// <summary>
        /// 自訂model filter
        /// 目前用於屏蔽隱藏模組
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ModuleListView_CustomNodeFilter(object sender, TreeListNodeFilterEventArgs e)
        {
            var instance = e.Node.Content;
            if (instance is IControllerModuleBase)
            {
                var module = instance as IControllerModuleBase;
                // A module with Transparency 0 is hidden. Setting Handled keeps the grid from
                // applying its own filter result to that node. Other modules and non-module nodes
                // get default filtering.
                if (module.Transparency == 0)
                {
                    e.Visible = false;
                    e.Handled = true;
                }
            }
        }
        /// <summary>
        /// Handles the ShowingEditor event of the ModuleListView control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="TreeListShowingEditorEventArgs" /> instance containing the event data.</param>
        private void ModuleListView_ShowingEditor(object sender, TreeListShowingEditorEventArgs e)
        {
            // Rows that aren't IControllerModuleBase keep their editors.
            var hitInfo = e.Source.DataControl.GetRow(e.RowHandle) as IControllerModuleBase;
            if (hitInfo != null)
            {
                if (hitInfo?.IsDummyModule ?? false)
                {
                    // Placeholder modules never open an editor, so none of their cells can be
                    // edited.
                    e.Cancel = true;
                }
            }
        }
        /// <summary>
        /// Handles the KeyDown event of the XRegNumText control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="KeyEventArgs" /> instance containing the event data.</param>
        private void XRegNumText_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (sender is TextEdit textEdit && this._moduleRegisterAllocator != null)
                {
                    if (this._moduleManager?.VirtualRackList?.SelectedRack != null)
                    {
                        this.ChangeStartAddress(textEdit.Text, RegisterType.InModule, ref this._lastXRegNumText);
                        textEdit.Focus();
                    }
                }
            }
        }

        /// <summary>
        /// Handles the LostFocus event of the XRegNumText control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void XRegNumText_LostFocus(object sender, RoutedEventArgs e)
        {
            if (sender is TextEdit textEdit && this._moduleRegisterAllocator != null)
            {
                if (this._moduleManager?.VirtualRackList?.SelectedRack != null)
                {
                    this.ChangeStartAddress(textEdit.Text, RegisterType.InModule, ref this._lastXRegNumText);
                    textEdit.Text = this._lastXRegNumText;
                }
            }
        }

        /// <summary>
        /// Handles the Validate event of the XRegNumText control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ValidationEventArgs" /> instance containing the event data.</param>
        private void XRegNumText_Validate(object sender, ValidationEventArgs e )
        {
            if (sender is TextEdit)
            {
                String text = e?.Value?.ToString();
                // The X start address may be empty or up to 2 characters.
                e = this.IsLegalLengthOnTextEdit(0, 2, true, text, e);
            }
        }

        /// <summary>
        /// Handles the KeyDown event of the YRegNumText control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="KeyEventArgs" /> instance containing the event data.</param>
        private void YRegNumText_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (sender is TextEdit textEdit && this._moduleRegisterAllocator != null)
                {
                    if (this._moduleManager?.VirtualRackList?.SelectedRack != null)
                    {
                        this.ChangeStartAddress(textEdit.Text, RegisterType.OutModule, ref this._lastYRegNumText);
                        textEdit.Focus();
                    }
                }
            }
        }

        /// <summary>
        /// Handles the LostFocus event of the YRegNumText control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void YRegNumText_LostFocus(object sender, RoutedEventArgs e)
        {
            if (sender is TextEdit textEdit && this._moduleRegisterAllocator != null)
            {
                if (this._moduleManager?.VirtualRackList?.SelectedRack != null)
                {
                    this.ChangeStartAddress(textEdit.Text, RegisterType.OutModule, ref this._lastYRegNumText);
                    textEdit.Text = this._lastYRegNumText;
                }
            }
        }

        /// <summary>
        /// Handles the Validate event of the YRegNumText control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ValidationEventArgs" /> instance containing the event data.</param>
        private void YRegNumText_Validate(object sender, ValidationEventArgs e )
        {
            if (sender is TextEdit)
            {
                String text = e?.Value?.ToString();
                // The Y start address follows the same rule as X: empty, or up to 2 characters.
                e = this.IsLegalLengthOnTextEdit(0, 2, true, text, e);
                
            }
        }

        #endregion
    }
}
