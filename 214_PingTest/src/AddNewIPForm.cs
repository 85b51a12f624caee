namespace PingTest {
  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using System.Linq;
  using System.Net;
  using System.Threading;
  using System.Windows.Forms;
  using IPAddressControlLib;

  /// <summary>
  /// Asks for one more address to ping. OK is taken only for a valid IPv4 address that the result
  /// list does not hold yet.
  /// </summary>
  public class AddNewIPForm : Form {
    private readonly List<ResultInfo> resultList;
    private IPAddressControl ipEdit = new IPAddressControl();
    private Button okBtn = new Button();
    private Button cancelBtn = new Button();

    public AddNewIPForm(List<ResultInfo> resultList, string language) {
      this.resultList = resultList;
      if (!string.IsNullOrEmpty(language))
        Thread.CurrentThread.CurrentUICulture = new CultureInfo(language);
      FormBorderStyle = FormBorderStyle.FixedDialog;
      StartPosition = FormStartPosition.CenterParent;
      MaximizeBox = false;
      MinimizeBox = false;
      ClientSize = new System.Drawing.Size(260, 75);
      Controls.Add(new Label { Text = "IP", Left = 10, Top = 13, Width = 50 });
      ipEdit.SetBounds(70, 10, 180, 22);
      okBtn.Text = "OK";
      okBtn.SetBounds(94, 42, 75, 23);
      okBtn.Click += okBtn_Click;
      cancelBtn.Text = "Cancel";
      cancelBtn.DialogResult = DialogResult.Cancel;
      cancelBtn.SetBounds(175, 42, 75, 23);
      Controls.Add(ipEdit);
      Controls.Add(okBtn);
      Controls.Add(cancelBtn);
      AcceptButton = okBtn;
      CancelButton = cancelBtn;
    }

    /// <summary>
    /// the address entered
    /// </summary>
    public string AddIPAddress() {
      return ipEdit.Text;
    }

    private void okBtn_Click(object sender, EventArgs e) {
      IPAddress ip;
      if (!IPAddress.TryParse(ipEdit.Text, out ip) || ipEdit.Text.Split('.').Length != 4
          || resultList.Any(x => x.IPAddress == ipEdit.Text)) {
        MessageBox.Show(ipEdit.Text, "IP");
      }
      else {
        DialogResult = DialogResult.OK;
        Close();
      }
    }
  }
}
