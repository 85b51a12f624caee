/*
 * Base class for the wizard's data-level operations. It holds the module communication object, the
 * DDF parameter values and the AS node operator passed to the constructor, and exposes each
 * protected abstract operation through a public wrapper that runs it on the thread pool with
 * Task.Run. Subclasses do the word-level work, and GetModuleVersion builds on the subclass's
 * GetModuleStatus.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Utility;
using SolsaVel.Network.Operator;
using SolsaVel.Tools.LCWizard.Common;

namespace SolsaVel.Tools.LCWizard.Communication
{
    internal abstract class DataCommunication
    {
        protected ModuleCommunication MyModuleCommunication { get; private set; }

        protected IEnumerable<IDdfParameterValue> DdfParameterValueList { get; private set; }

        protected NodeOperatorAS MyNodeOperator { get; private set; }

        /// <summary>
        /// Each wrapper starts its own Task.Run, so the caller decides whether operations overlap
        /// on the same module connection.
        /// </summary>
        public Task<MyResult> ParameterSettingDownloadAsync(IGroupBase group) => Task.Run<MyResult>((Func<MyResult>)(() => this.ParameterSettingDownload(group)));

        public Task<MyResult> ParameterSettingDownloadAllAsync() => Task.Run<MyResult>((Func<MyResult>)(() => this.ParameterSettingDownloadAll()));

        public Task<MyResult> ParameterSettingUploadAsync(IGroupBase group) => Task.Run<MyResult>((Func<MyResult>)(() => this.ParameterSettingUpload(group)));

        public Task<MyResult> SetUserCommandAsync(object command, DataSource dataSource) => Task.Run<MyResult>((Func<MyResult>)(() => this.SetUserCommand(command, dataSource)));

        public Task<MyResult> SetBlocker4257CommandAsync(Blocker4257StatusCommand command) => Task.Run<MyResult>((Func<MyResult>)(() => this.SetBlocker4257Command(command)));

        public Task<MyResult> IsRightDeviceAsync() => Task.Run<MyResult>((Func<MyResult>)(() => this.IsCorrectDevice()));

        public abstract MyResult GetModuleParameterSettingCommandDecimalPoint(
          DataSource dataSource,
          out List<ushort> dataList);

        public abstract MyResult GetModuleStatus(object command, out List<object> dataList);

        public DataCommunication(
          IEnumerable<IDdfParameterValue> ddfParameterValueList,
          ModuleCommunication moduleCommunication,
          NodeOperatorAS nodeOperator)
        {
            this.MyModuleCommunication = moduleCommunication;
            this.DdfParameterValueList = ddfParameterValueList;
            this.MyNodeOperator = nodeOperator;
        }

        protected abstract MyResult ParameterSettingDownload(IGroupBase group);

        protected abstract MyResult ParameterSettingDownloadAll();

        protected abstract MyResult ParameterSettingUpload(IGroupBase group);

        protected abstract MyResult IsCorrectDevice();

        protected abstract MyResult SetUserCommand(object command, DataSource dataSource);

        protected abstract MyResult SetBlocker4257Command(Blocker4257StatusCommand command);

        /// <summary>
        /// Delegates to ModuleCommunication.CloseCommunication, which does nothing unless that
        /// object keeps its connection open.
        /// </summary>
        public virtual void CloseCommunication() => this.MyModuleCommunication.CloseCommunication();

        protected MyResult<double> GetModuleVersion()
        {
            MyResult<double> moduleVersion = new MyResult<double>();
            // Expects two words: the first is the whole-number part, and the high byte of the
            // second is printed in hex and read back as decimal to give the hundredths.
            MyResult moduleStatus = this.GetModuleStatus((object)As02LcModuleStatus.ModuleVersion, out List<object> dataList);
            if (moduleStatus.Result)
            {
                int num1 = int.Parse(dataList[0].ToString());
                int num2 = int.Parse(dataList[1].ToString()) >> 8;
                string str = num2.ToString("X");
                // Words 1 and 0x0400 give 1 + 4 * 0.01 = 1.04, and a high byte of 0x12 would give
                // 0.12. A high byte with a hex digit A to F, such as 0x0A, makes int.Parse throw
                // FormatException.
                double num3 = (double)num1 + (double)int.Parse(str) * 0.01;
                moduleVersion.Result = true;
                moduleVersion.ReturnValue = num3;
            }
            else
            {
                // A failed status read yields Result false with the read's error message.
                moduleVersion.Result = false;
                moduleVersion.ErrorMessage = moduleStatus.ErrorMessage;
            }
            return moduleVersion;
        }
    }
}
