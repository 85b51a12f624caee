using System.Windows.Forms;
using PingTest;
using Xunit;

namespace NetworkTools.Tests
{
    public class PingTestTests
    {
        private static string[] Row(ListViewItem item) => new[] { item.Text, item.SubItems[1].Text, item.SubItems[2].Text };

        private static void SetRange(UiProgram app, string from, string to) => app.Run(() =>
        {
            app.Control<Control>("ipEdit_From").Text = from;
            app.Control<Control>("ipEdit_To").Text = to;
        });

        private static bool Idle(UiProgram app) => app.Run(() => app.Control<Button>("bt_StartScanning").Enabled);

        [Fact]
        public void ScanListsTheHostsThatAnswer()
        {
            using (UiProgram app = new UiProgram(() => new PingTestForm()))
            {
                ListView list = app.Control<ListView>("listView1");
                SetRange(app, "127.0.0.1", "127.0.0.1");
                app.Run(() => app.Control<Button>("bt_StartScanning").PerformClick());
                UiProgram.Until(() => app.Run(() => list.Items.Count) == 1 && Idle(app));
                Assert.Equal(new[] { "v", "127.0.0.1", "localhost" }, app.Run(() => Row(list.Items[0])));
            }
        }

        [Fact]
        public void StopEndsTheScan()
        {
            using (UiProgram app = new UiProgram(() => new PingTestForm()))
            {
                ListView list = app.Control<ListView>("listView1");
                SetRange(app, "127.0.0.1", "127.0.0.254");
                app.Run(() =>
                {
                    app.Control<Button>("bt_StartScanning").PerformClick();
                    app.Control<Button>("btnStop").PerformClick();
                });
                System.Threading.Thread.Sleep(2000);
                Assert.True(app.Run(() => list.Items.Count) <= 1);
                Assert.True(Idle(app));
            }
        }

        [Fact]
        public void AddedAddressIsPingedAndListed()
        {
            using (UiProgram app = new UiProgram(() => new PingTestForm()))
            {
                ListView list = app.Control<ListView>("listView1");
                app.Click("bt_AddNewIp");
                Form dialog = UiProgram.WaitForForm(typeof(AddNewIPForm));
                dialog.Invoke(new System.Action(() =>
                {
                    ((Control)UiProgram.Field(dialog, "ipEdit")).Text = "127.0.0.1";
                    ((Button)UiProgram.Field(dialog, "okBtn")).PerformClick();
                }));
                UiProgram.Until(() => app.Run(() => list.Items.Count) == 1);
                Assert.Equal(new[] { "v", "127.0.0.1", "localhost" }, app.Run(() => Row(list.Items[0])));
            }
        }

        [Fact]
        public void AddressAddedAfterAScanLeavesTheInputsEnabled()
        {
            using (UiProgram app = new UiProgram(() => new PingTestForm()))
            {
                ListView list = app.Control<ListView>("listView1");
                SetRange(app, "127.0.0.1", "127.0.0.2");
                app.Run(() => app.Control<Button>("bt_StartScanning").PerformClick());
                UiProgram.Until(() => app.Run(() => list.Items.Count) == 2 && Idle(app));
                app.Click("bt_AddNewIp");
                Form dialog = UiProgram.WaitForForm(typeof(AddNewIPForm));
                dialog.Invoke(new System.Action(() =>
                {
                    ((Control)UiProgram.Field(dialog, "ipEdit")).Text = "127.0.0.3";
                    ((Button)UiProgram.Field(dialog, "okBtn")).PerformClick();
                }));
                UiProgram.Until(() => app.Run(() => list.Items.Count) == 3);
                Assert.True(Idle(app));
            }
        }

        [Fact]
        public void ClearEmptiesTheList()
        {
            using (UiProgram app = new UiProgram(() => new PingTestForm()))
            {
                ListView list = app.Control<ListView>("listView1");
                SetRange(app, "127.0.0.1", "127.0.0.1");
                app.Run(() => app.Control<Button>("bt_StartScanning").PerformClick());
                UiProgram.Until(() => app.Run(() => list.Items.Count) == 1 && Idle(app));
                app.Run(() => app.Control<Button>("bt_Clear").PerformClick());
                Assert.Equal(0, app.Run(() => list.Items.Count));
            }
        }

        [Fact]
        public void RangeThatEndsBeforeItStartsScansNothing()
        {
            using (UiProgram app = new UiProgram(() => new PingTestForm()))
            {
                ListView list = app.Control<ListView>("listView1");
                SetRange(app, "127.0.0.2", "127.0.0.1");
                app.Run(() => app.Control<Button>("bt_StartScanning").PerformClick());
                System.Threading.Thread.Sleep(1000);
                Assert.Equal(0, app.Run(() => list.Items.Count));
                Assert.True(Idle(app));
            }
        }
    }
}
