using PelreLin.DranoVel.ErrorCodeDefinition;
using Xunit;

namespace Plc.Tests
{
    /// <summary>
    /// A controller exception from the AS hardware configuration's module scan is converted to its common
    /// communication error code, whose language key gives the message shown (123's ASHWCommunicationManager).
    /// </summary>
    public class ErrorCodeTests
    {
        [Theory]
        [InlineData("7401")]
        [InlineData("7404")]
        public void AControllerExceptionShowsItsOwnMessage(string exception)
        {
            string code = EC_CommonComm.ConvertExceptionCodeToEcCommonCommErrorCode(exception);

            Assert.Equal("COM_E_PLC_COMMUNICATION_EXCEPTION_" + exception, EC_CommonComm.GetLanguageKey(code));
        }
    }
}
