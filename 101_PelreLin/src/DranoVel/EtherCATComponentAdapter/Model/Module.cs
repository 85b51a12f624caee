/*
 * Models one module next to an EtherCAT device: its ModuleInfo, a variable name, a variable type
 * and a position code. The owning device creates it, gives it a default name and hands out
 * position codes. Its variable type is fixed when it is built.
 */
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;

namespace PelreLin.DranoVel.EtherCATComponentAdapter.Model
{
    public class Module : ViewModelBase, IDisposable
    {
        public Module(ModuleInfo moduleInfo)
        {
            _moduleInfo = moduleInfo;
            // Axis-capable modules get "PHY_ECAT_AXIS", others "ECAT_SLAVE". The name stays null
            // and PositionCode stays 0 until they are set.
            _variableType = moduleInfo.HasSupportedAxis ? "PHY_ECAT_AXIS" : "ECAT_SLAVE";
        }


        private readonly ModuleInfo _moduleInfo;

        private uint _positionCode;
        private string _variableType;
        private string _variable;

        public ModuleInfo ModuleInfo => _moduleInfo;

        public string Variable => _variable;
        /// <summary>
        /// 變數類型
        /// </summary>
        public string VariableType => _variableType;

        public uint PositionCode => _positionCode;

        public void SetPositionCode(uint positionCode)
        {
            _positionCode = positionCode;
        }

        /// <summary>
        /// Unlike Device.SetVariable, this takes null or empty names as given.
        /// </summary>
        public void SetVariable(string var)
        {
            _variable = var;
        }


        internal void SetDefaultVariable(uint address)
        {
            // Module1_GreenConnector_EL9011_0
            SetVariable($"Module{ModuleInfo.Index}_{ModuleInfo.Name}_{address}");
        }

        #region IDisposable

        private bool disposedValue;

        /// <summary>
        /// Only marks the object disposed; the module holds nothing to release.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // 請勿變更此程式碼。請將清除程式碼放入 'Dispose(bool disposing)' 方法
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
