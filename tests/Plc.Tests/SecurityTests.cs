using System;
using System.Threading;
using PelreLin.DranoVel.Plc.Function.Security;
using PelreLin.DranoVel.Security.UI.ViewModels;
using Xunit;

namespace Plc.Tests
{
    /// <summary>
    /// The security node of an AS controller (SecurityManager): the PLC password page (part 153)
    /// joined to the controller through the node's connector as the security pane joins them.
    /// </summary>
    public class SecurityTests
    {
        private static PlcPasswordViewModel OpenPasswordPage(OnlineAs online)
        {
            var security = online.Plc.SecurityManager;
            var connector = new PlcConnector(security.PlcResource);
            var manager = security.PlcResource.Communication.ProcessManager;
            manager.OnFinishPasswordSettingEvent += connector.ProcessManager_OnFinishPasswordSettingEvent;
            manager.OnFinishPasswordCancelEvent += connector.ProcessManager_OnFinishPasswordCancelEvent;
            // The PLC password and PLC ID pages of the security document (its tab view model is WPF).
            var page = new PlcPasswordViewModel();
            page.CheckPasswordHandler = connector.CheckPassword;
            connector.plcPassword = page.SetData;
            connector.plcID = new PlcIdViewModel().SetData;
            connector.connectStatus = page.UpdateConnectStatus;
            connector.ConntectPlc(null, EventArgs.Empty);
            Assert.True(SpinWait.SpinUntil(() => page.StatusMessage == "SEC_NotSet", 10000), page.StatusMessage);
            return page;
        }

        [Fact]
        public void APasswordSetOnTheControllerIsRequiredToClearIt()
        {
            using (var online = new OnlineAs())
            {
                var page = OpenPasswordPage(online);

                page.Password = page.PasswordValidation = "abcd1234";
                page.SendPassword();
                // The page's state is written after its message, on the communication thread.
                Assert.True(SpinWait.SpinUntil(() => page.StatusMessage == "SEC_IsSet" && page.IsSetting, 10000), page.StatusMessage);
                Assert.Equal("abcd1234", online.Controller.Password);

                // A wrong password is refused by the controller; the password stays.
                page.Password = "wxyz";
                page.SendPassword();
                Assert.True(SpinWait.SpinUntil(() => page.StatusMessage == "SEC_ErrPwd", 10000), page.StatusMessage);
                Assert.Equal("abcd1234", online.Controller.Password);

                page.Password = "abcd1234";
                page.SendPassword();
                Assert.True(SpinWait.SpinUntil(() => page.StatusMessage == "SEC_NotSet", 10000), page.StatusMessage);
                Assert.Null(online.Controller.Password);
            }
        }
    }
}
