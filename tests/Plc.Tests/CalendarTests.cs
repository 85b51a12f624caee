using System;
using System.Threading;
using PelreLin.DranoVel.Plc.Function.Calendar;
using Xunit;

namespace Plc.Tests
{
    /// <summary>
    /// The calendar node an AS controller registers ("PlcCalendar"): the dialog's model it opens
    /// reads the controller's clock and writes a chosen time to it.
    /// </summary>
    public class CalendarTests
    {
        [Fact]
        public void TheCalendarShowsTheControllerClockAndSetsAChosenTime()
        {
            using (var online = new OnlineAs())
            {
                online.Controller.Clock = new byte[] { 0x24, 0x02, 0x29, 0x13, 0x45, 0x30, 0x04 };
                var calendar = (PlcCalendarManager)online.Plc.FunctionNode["PlcCalendar"];
                var viewModel = new PlcCalendarViewModel(calendar.PlcResource);

                // The reply sets date, clock and day in that order, on the communication thread.
                Assert.True(SpinWait.SpinUntil(() => viewModel.ChangePlcDay != string.Empty, 10000), viewModel.CommandStatus);
                Assert.Equal("2024-02-29", viewModel.ChangePlcDate);
                Assert.Equal("13:45:30", viewModel.ChangePlcClock);
                Assert.Equal("Thursday", viewModel.ChangePlcDay);

                viewModel.TimeSelect = TimeSelect.Custom;
                viewModel.ChangeCustomDate = new DateTime(2025, 1, 5);
                viewModel.ChangeCustomClock = new DateTime(2025, 1, 5, 8, 9, 10);
                viewModel.SynchronizeTime.Execute(null);

                Assert.True(SpinWait.SpinUntil(() => viewModel.CommandStatus == "COM_RTC_SET_COMPLETE", 10000), viewModel.CommandStatus);
                Assert.Equal(new byte[] { 0x25, 0x01, 0x05, 0x08, 0x09, 0x10, 0x00 }, online.Controller.Clock);
                Assert.Equal("08:09:10", viewModel.ChangePlcClock);
                viewModel.Dispose();
            }
        }

        [Fact]
        public void AnotherControllerAtTheAddress_TheCalendarReadsNothing()
        {
            using (var online = new OnlineAs())
            {
                online.Controller.Identification[1] = "1FFFF";
                var calendar = (PlcCalendarManager)online.Plc.FunctionNode["PlcCalendar"];
                var viewModel = new PlcCalendarViewModel(calendar.PlcResource);

                Assert.True(SpinWait.SpinUntil(() => viewModel.CommandStatus == "COM_ERROR_CHECK_SETTING", 20000), viewModel.CommandStatus);
                Assert.Equal(string.Empty, viewModel.ChangePlcClock);
                viewModel.Dispose();
            }
        }
    }
}
