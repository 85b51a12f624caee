/*
 * Hosts the hardware configuration screen. The constructor builds a HardwareConfigurationViewModel
 * over the given module setting and makes it the DataContext. Disposing the control disposes that
 * view model.
 */
using System;
using System.Windows.Controls;
using PelreLin.DranoVel.Configuration.ModuleSetting.ModelQUAMEVIK.Definitions;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.BaseQUAMEVIK
{
    /// <summary>
    /// HardwareConfigurationView.xaml 的交互逻辑
    /// </summary>
    public partial class HardwareConfigurationView : UserControl, IDisposable
    {
        private HardwareConfigurationViewModel vm;
        private bool disposedValue;
        public HardwareConfigurationView(IModuleSetting moduleSettingManager)
        {
            InitializeComponent();
            this.vm = new HardwareConfigurationViewModel(moduleSettingManager);

            this.DataContext = this.vm;
        }

        protected virtual void Dispose(bool disposing)
        {
            // disposedValue makes repeated Dispose calls harmless. The view model is disposed and
            // cleared only on the first call, and the disposing flag does not change what is
            // released.
            if (!disposedValue)
            {
                if (vm != null)
                {
                    vm.Dispose();
                    vm = null;
                }
                disposedValue = true;
            }
        }

        // 添加此代码以正确实现可处置模式。
        void IDisposable.Dispose()
        {
            // 请勿更改此代码。将清理代码放入以上 Dispose(bool disposing) 中。
            Dispose(true);
        }
    }
}
