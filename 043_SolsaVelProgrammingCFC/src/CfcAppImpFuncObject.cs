using PelreLin.Component.Common.Utils.Interface;
using System;

namespace SolsaVel.Programming.CFC
{
    /// <summary>
    /// Adapter that exposes the editor's internal delegates as the host's interface events. It
    /// holds no handlers itself, so every add and remove goes straight to the owning command or
    /// binding object.
    /// </summary>
    public class CfcAppImpFuncObject : IAppImpDataChangedEventHandler, IAppImpFuncObject
    {
        #region Parameters
        private Command.UpdateGraphicInfomation bUpdatInfoObj;
        private Command.ProgramModified bPogramModifiedObj;
        private Binding.BindingControl bBindingControlObj;
        #endregion

        #region Constructor
        public CfcAppImpFuncObject(
            Command.UpdateGraphicInfomation updatInfoObj,
            Command.ProgramModified programModifiedObj,
            Binding.BindingControl bindingControlObj)
        {
            bUpdatInfoObj = updatInfoObj;
            bPogramModifiedObj = programModifiedObj;
            bBindingControlObj = bindingControlObj;
        }
        #endregion

        #region Interface Function Events
        /// <summary>
        /// 更新 Code, 驗證 Code 並更新狀態
        /// </summary>
        public event Action<IDataChangeAction> InformDataChangeEvent
        {
            // Handlers are stored on the ProgramModified object, so removing one here removes it
            // there too.
            add
            {
                bPogramModifiedObj._AppDataChangeEvt += value;
            }
            remove
            {
                bPogramModifiedObj._AppDataChangeEvt -= value;
            }
        }
        /// <summary>
        /// Check if the block name exist
        /// </summary>
        public event Func<string, bool> IsSupportBlockNameEvt
        {
            add
            {
                // This is a Func event. With several subscribers, a multicast invoke returns only
                // the last handler's result, so normally only one host handler should be attached.
                bUpdatInfoObj._IsSupportBlockName += value;
            }

            remove
            {
                bUpdatInfoObj._IsSupportBlockName -= value;
            }
        }
        /// <summary>
        /// Get block full name and return block information, return null if not found
        /// </summary>
        public event Func<string, Command.CfcBlockInfo> GetBlockInfoEvt
        {
            add
            {
                // The same single-subscriber rule applies to every Func-returning event below.
                bUpdatInfoObj._GetBlockInfo += value;
            }
            remove
            {
                bUpdatInfoObj._GetBlockInfo -= value;
            }
        }
        /// <summary>
        /// Get api block full name and return api block information, return null if not found
        /// </summary>
        public event Func<string, Command.CfcBlockInfo> GetApiBlockInfoEvt
        {
            add
            {
                bUpdatInfoObj._GetApiBlockInfo += value;
            }
            remove
            {
                bUpdatInfoObj._GetApiBlockInfo -= value;
            }
        }
        /// <summary>
        /// Get label name and return label information, return null if not found
        /// </summary>
        public event Func<string, Command.CfcBlockInfo> GetLabelInfoEvt
        {
            add
            {
                bUpdatInfoObj._GetLabelInfo += value;
            }
            remove
            {
                bUpdatInfoObj._GetLabelInfo -= value;
            }
        }
        /// <summary>
        /// Get device name and return variable information, return null if not found
        /// </summary>
        public event Func<string, Command.CfcVariableInfo> GetVariableInfoEvt
        {
            add
            {
                bUpdatInfoObj._GetVariableInfo += value;
            }
            remove
            {
                bUpdatInfoObj._GetVariableInfo -= value;
            }
        }
        /// <summary>
        /// Normalize the register device name
        /// </summary>
        public event Func<string, string> GetNormalizeRegisterDeviceNameEvt
        {
            add
            {
                bUpdatInfoObj._NormalizeRegisterDeviceNameEvt += value;
            }
            remove
            {
                bUpdatInfoObj._NormalizeRegisterDeviceNameEvt -= value;
            }
        }
        /// <summary>
        /// Raised by the binding control to ask the host to redraw the control canvas.
        /// </summary>
        public event Action OnRefreshControlCanvasEvt
        {
            add
            {
                // The handler lives on the BindingControl, not on this adapter.
                bBindingControlObj._OnRefreshControlCanvas += value;
            }
            remove
            {
                bBindingControlObj._OnRefreshControlCanvas -= value;
            }
        }
        #endregion
    }
}
