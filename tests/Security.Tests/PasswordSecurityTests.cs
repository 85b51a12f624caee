using System.Collections.Generic;
using PelreLin.DIAStudio.UIFramework.Globalization;
using PelreLin.DranoVel.Security.UI.ViewModels;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Globalization;
using Xunit;

namespace Security.Tests
{
    public class PasswordSecurityTests
    {
        // The program's language manager with no texts loaded: messages show as their keys.
        static PasswordSecurityTests()
        {
            var languageManager = new LanguageManager();
            languageManager.AddResource(new NoTexts());
            UIFrameworkManager.LanguageManager = languageManager;
        }

        private class NoTexts : ILanguageResource
        {
            public System.Globalization.CultureInfo CurrentCulture { get; set; } = new System.Globalization.CultureInfo("en-US");
            public string BaseName => "Common";
            public string GetString(string name) => null;
        }

        // Setting the PLC password on the security page: a short entry and a confirmation that
        // differs are refused on the page; a matching pair goes to the controller with the
        // attempt limit when one is on.
        [Fact]
        public void PlcPasswordIsSentOnlyWhenValidAndConfirmed()
        {
            var page = new PasswordSecurityViewModel(5);
            var plc = page.PlcPasswordVM;
            var sent = new List<(string, int)>();
            plc.CheckPasswordHandler = (pwd, limit) => sent.Add((pwd, limit));

            plc.Password = "abc";
            plc.PasswordValidation = "abc";
            plc.SendPassword();
            Assert.False(plc.Success);
            Assert.Equal("SEC_WrongPwdFormat", plc.StatusMessage);

            plc.Password = "abcd1234";
            plc.PasswordValidation = "abcd1235";
            plc.SendPassword();
            Assert.Equal("SEC_VerificationPwdErr", plc.StatusMessage);
            Assert.Empty(sent);

            plc.IsLimitCount = true;
            plc.PasswordValidation = "abcd1234";
            plc.SendPassword();
            Assert.Equal(new[] { ("abcd1234", 3) }, sent);
        }

        // The project (software) password: its format and length range are checked before it is
        // sent; with no limit the controller gets 0 attempts.
        [Fact]
        public void ProgramPasswordIsCheckedAgainstItsRange()
        {
            var page = new PasswordSecurityViewModel();
            page.SetPlcProgramPwdRange(6, 8);
            var program = page.PlcProgramPasswordVM;
            var sent = new List<(string, int)>();
            program.CheckPasswordHandler = (pwd, limit) => sent.Add((pwd, limit));

            program.Password = "abc12";
            program.PasswordValidation = "abc12";
            program.SendPassword();
            Assert.True(program.HasErrorStatus);
            Assert.False(program.IsValid);
            Assert.Empty(sent);

            program.Password = "abc123";
            program.PasswordValidation = "abc123";
            Assert.True(program.IsValid);
            program.SendPassword();
            Assert.Equal(new[] { ("abc123", 0) }, sent);
        }
    }
}
