/*
 * Shows a live, timestamped hex log of communication packets in a read-only rich text view. While
 * the Start/Stop button is checked, PacketChangeNotify is subscribed to the COMMGR and
 * ModbusMaster packet events and adds each packet to a blocking queue on the UI thread. A
 * background task started on Load drains that queue in WritePacket. For each packet it applies the
 * function-code filter, appends one line and places a pair of custom marks around any byte range
 * to highlight, which CustomMarkDraw later paints. Closing the form unsubscribes and completes the
 * queue, which ends the background loop.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.Commands;
using DevExpress.XtraRichEdit.Services;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Commands = DevExpress.XtraRichEdit.Commands;

using SolsaVel.Common.Communication.Connector;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Appearance;
using SolsaVel.Define.Project;

namespace HWCONFIG.View.ToolBar.Packet
{
    internal sealed class Form_Packet : MyRestoreXtraForm, ISkinChangeable
    {
        /// <summary>
        /// Holds a bindable list of packet view models and a text dump of one packet; setting
        /// OnePacket raises PropertyChanged so bound controls refresh.
        /// </summary>
        private class ViewController : PropertyObservable
        {
            private string _onePacket;
            public ViewController()
            {
            }

            public BindingList<ViewModel> ViewModelList { get; set; } = new BindingList<ViewModel>();

            public string OnePacket
            {
                get
                {
                    return _onePacket;
                }
                set
                {
                    _onePacket = value;
                    OnPropertyChanged("OnePacket");
                }
            }

            /// <summary>
            /// The new ViewModel starts visible, and adding it to the BindingList raises
            /// ListChanged for anything bound to the list.
            /// </summary>
            public void AppendPacket(CommunicationPacket communicationPacket)
            {
                ViewModel viewModel = new ViewModel(communicationPacket);
                ViewModelList.Add(viewModel);
            }

            public void UpdateFocus(CommunicationPacket communicationPacket)
            {
                if (communicationPacket.Data == null)
                { return; }

                // Null Data leaves OnePacket unchanged. Bytes are written as lowercase, unpadded
                // hex with a line break before every tenth byte, including the first, so {0x01,
                // 0x0A} becomes a newline followed by "1 a ".
                var allData = string.Empty;
                for (int index = 0; index < communicationPacket.Data.Length; index++)
                {
                    if (index % 10 == 0)
                    {
                        allData += Environment.NewLine;
                    }

                    allData += Convert.ToString(communicationPacket.Data[index], 16) + " ";
                }

                this.OnePacket = allData;
            }

            /// <summary>
            /// String.Equals is ordinal and case-sensitive, so functionCode must be uppercase like
            /// "0103" to match the codes from GetFunctionCode.
            /// </summary>
            public void Filter(string functionCode)
            {
                foreach (var item in this.ViewModelList)
                {
                    if (item.GetFunctionCode().Equals(functionCode))
                    {
                        item.IsVisible = false;
                    }
                    else
                    {
                        item.IsVisible = true;
                    }
                }
            }
        }

        private class ViewModel
        {
            public ViewModel(CommunicationPacket communicationPacket)
            {
                this.OnePacket = communicationPacket;
                this.IsVisible = true;
            }

            public string Data { get { return this.GetPacketData(); } }

            [Display(AutoGenerateField = false)]
            public CommunicationPacket OnePacket { get; set; }

            [Display(AutoGenerateField = false)]
            public bool IsVisible { get; set; }

            /// <summary>
            /// Gives two-digit uppercase hex separated by spaces, e.g. {0x01, 0xC2} gives "01 C2";
            /// null data gives an empty string.
            /// </summary>
            public string GetPacketData()
            {
                if (this.OnePacket.Data == null)
                {
                    return string.Empty;
                }

                return BitConverter.ToString(this.OnePacket.Data).Replace("-", " ");
            }

            /// <summary>
            /// Joins bytes 0 and 1 as uppercase hex, e.g. {0x01, 0x03} gives "0103"; non-null Data
            /// must hold at least two bytes.
            /// </summary>
            public string GetFunctionCode()
            {
                if (this.OnePacket.Data == null)
                {
                    return string.Empty;
                }

                return this.OnePacket.Data[0].ToString("X2") + this.OnePacket.Data[1].ToString("X2");
            }
        }

        /// <summary>
        /// Forwards every DocumentRange member to the wrapped range and adds a fill color.
        /// WritePacket passes one instance as user data to both the start and end mark of a
        /// highlight, and CustomMarkDraw reads ColorType back from it to pick the brush.
        /// </summary>
        public class CustomDocumentRange : DocumentRange
        {
            private DocumentRange _documentRange;

            public CustomDocumentRange(DocumentRange documentRange, Color color)
            {
                this._documentRange = documentRange;
                this.ColorType = color;
            }

            public Color ColorType { get; private set; }
            public DocumentPosition Start => this._documentRange.Start;

            public DocumentPosition End => this._documentRange.End;

            public int Length => this._documentRange.Length;

            public bool IsFrozen => this._documentRange.IsFrozen;

            public SubDocument BeginUpdateDocument()
            {
                return this._documentRange.BeginUpdateDocument();
            }

            public bool Contains(DocumentPosition pos)
            {
                return this._documentRange.Contains(pos);
            }

            public void EndUpdateDocument(SubDocument document)
            {
                this._documentRange.EndUpdateDocument(document);
            }

            public void Freeze()
            {
                this._documentRange.Freeze();
            }
        }

        private readonly Action _colorModeChangedEventHandler;
        /// <summary>
        /// Both prefix words ("Writes &gt;&gt; " and "Reads  &lt;&lt; ") are ten characters long,
        /// so this offset skips either one when locating the hex bytes in a log line.
        /// </summary>
        private static readonly int TEXT_OFFSET = 10;
        private static readonly string TEXT_SEND_PREFIX_WORD = "Writes >> ";
        private static readonly string TEXT_RECEIVE_PREFIX_WORD = "Reads  << ";
        /// <summary>
        /// Carries packets from PacketChangeNotify to the WritePacket loop; after CompleteAdding,
        /// the loop ends once the queue is empty and any further Add throws.
        /// </summary>
        private readonly BlockingCollection<CommunicationPacket> _packetQueue = new BlockingCollection<CommunicationPacket>();

        private IContainer components;
        private TableLayoutPanel tableLayoutPanelControlUnit;
        private GroupControl groupControl4;
        private TableLayoutPanel tableLayoutPanel5;
        private CheckEdit checkEditHighLightStatus;
        private LabelControl labelControl1;
        private LabelControl labelControl2;
        private SpinEdit spinEditHighLightStartByte;
        private SpinEdit spinEditHighLightLength;
        private GroupControl groupControl3;
        private TableLayoutPanel tableLayoutPanel3;
        private TextEdit textEditFilterFunctionCode;
        private CheckEdit checkEditFilterStatus;
        private GroupControl groupControl1;
        private TableLayoutPanel tableLayoutPanel2;
        private SimpleButton simpleButtonLogClear;
        private TableLayoutPanel tableLayoutPanel1;
        private RichEditControl richEditControlCommuncationData;
        private CheckButton checkButtonPacketSwitchStatus;

        public Form_Packet()
        {
            this.InitializeComponent();

            #region Set skin name to be consistent with LighteningCreator
            // Set default skin to be consistent with LighteningCreator

            var profileSkin = EnvironmentSettingInfo.Instance.GeneralInfo.SkinName;
            if (profileSkin != DevExpress.LookAndFeel.UserLookAndFeel.Default.SkinName)
            {
                DevExpress.LookAndFeel.UserLookAndFeel.Default.SkinName = profileSkin;
            }
            #endregion


            // Register color mode changed action to dispatch function.
            _colorModeChangedEventHandler = () => this.ChangeSkin();

            this.ChangeSkin();
        }

        /// <summary>
        /// Runs on whichever thread raises the packet event. Off the UI thread it re-enters itself
        /// through Invoke, so the Add always happens on the UI thread while the caller waits. If
        /// Add throws, for example after CompleteAdding, unchecking the button removes this handler
        /// from both events.
        /// </summary>
        public void PacketChangeNotify(CommunicationPacket packet)
        {
            try
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new Action(() => this.PacketChangeNotify(packet)));
                    return;
                }
                else
                {
                    _packetQueue.Add(packet);
                }
            }
            catch
            {
                this.checkButtonPacketSwitchStatus.Checked = false;
            }
        }

        public void ChangeSkin()
        {
            this.SafeInvoke(new System.Windows.Forms.MethodInvoker(() =>
            {
                var profileSkin = EnvironmentSettingInfo.Instance.GeneralInfo.SkinName;
                DevExpress.LookAndFeel.UserLookAndFeel.Default.SkinName = profileSkin;

                IColorDefine color = ColorDefine.GetFromSkin;

                // Inverts the RGB bits of the default text color (alpha kept) and tests the
                // inverted blue byte. White text 0xFFFFFFFF inverts to blue 0x00, which is below
                // 0xA0, so the dark 0xFF202222 is used. Black text inverts to blue 0xFF, so the
                // light 0xFFFCFCFC is used.
                int bgColor = color.TEXT_DEFAULT.ToArgb() ^ 0xFFFFFF;
                if ((bgColor & 0xFF) < 0xA0)
                {
                    bgColor = unchecked((int)0xFF202222);
                }
                else
                {
                    bgColor = unchecked((int)0xFFFCFCFC);
                }

                Color c = Color.FromArgb(bgColor);

                this.richEditControlCommuncationData.ActiveView.BackColor = c;
                this.richEditControlCommuncationData.Document.DefaultCharacterProperties.ForeColor = color.TEXT_DEFAULT;
            }));
        }

        /// <summary>
        /// The consumer starts first. Checking the button fires CheckedChanged, which subscribes to
        /// the packet events; packets queued before the loop reads them wait in the collection.
        /// </summary>
        private void From_Packet_Load(object sender, EventArgs e)
        {
            Task.Factory.StartNew(() => this.WritePacket());

            this.checkButtonPacketSwitchStatus.Checked = true;
        }

        private void RichEditControlCommuncationData_PopupMenuShowing(object sender, DevExpress.XtraRichEdit.PopupMenuShowingEventArgs e)
        {
            // The shared PopupMenu handler builds the menu first, and a Select All item backed by
            // the control's own SelectAll command is then appended to it.
            PopupMenu.RichEditControlCommuncationData_PopupMenuShowing(sender, e);

            var command = this.richEditControlCommuncationData.GetService<IRichEditCommandFactoryService>().CreateCommand(RichEditCommandId.SelectAll);
            var item = (DevExpress.XtraRichEdit.Menu.RichEditMenuItem)new DevExpress.XtraRichEdit.Menu.RichEditMenuItemCommandWinAdapter(command).CreateMenuItem(DevExpress.Utils.Menu.DXMenuItemPriority.Normal);
            (e.Menu as DevExpress.Utils.Menu.DXSubMenuItem).Items.Add(item);
        }

        /// <summary>
        /// GetConsumingEnumerable blocks until a packet arrives and finishes only after
        /// CompleteAdding has been called and the queue is empty. Each line is built on this thread
        /// as timestamp, space, prefix, space-separated hex bytes and a trailing space. Appending,
        /// scrolling and mark creation run inside SafeInvoke on the control.
        /// </summary>
        private void WritePacket()
        {
            try
            {
                var oneLine = string.Empty;
                bool isGetExceptionCode = false;
                foreach (var onePacket in this._packetQueue.GetConsumingEnumerable())
                {
                    if (onePacket.Data == null)
                    { continue; }

                    oneLine = string.Empty;

                    // IsFilterPacket returns true for packets to keep; filtered-out packets
                    // produce no line.
                    if (!this.IsFilterPacket(onePacket))
                    {
                        continue;
                    }

                    if (onePacket.IsSend)
                    {
                        oneLine += DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt") + " " + TEXT_SEND_PREFIX_WORD;
                    }
                    else
                    {
                        oneLine += DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt") + " " + TEXT_RECEIVE_PREFIX_WORD;
                    }

                    oneLine += BitConverter.ToString(onePacket.Data).Replace("-", " ");
                    oneLine += " ";

                    // A received packet whose second byte is 0xC2 gets the red mark in place of
                    // the user highlight; this test needs at least two bytes.
                    if (!onePacket.IsSend && (onePacket.Data[1] == 0xC2))
                    {
                        isGetExceptionCode = true;
                    }
                    else
                    {
                        isGetExceptionCode = false;
                    }

                    this.richEditControlCommuncationData.SafeInvoke(new System.Windows.Forms.MethodInvoker(() =>
                    {
                        this.richEditControlCommuncationData.Document.AppendText(oneLine);
                        // Moving the caret to the end and running
                        // EnsureCaretVisibleVerticallyCommand scrolls the view to the new line.
                        this.richEditControlCommuncationData.Document.CaretPosition = this.richEditControlCommuncationData.Document.Range.End;
                        new Commands.EnsureCaretVisibleVerticallyCommand(this.richEditControlCommuncationData).Execute();

                        // Every earlier line ends with a newline, so the last paragraph holds only
                        // the text just appended, and its Start is that line's first character.
                        var paragraph = this.richEditControlCommuncationData.Document.Paragraphs[this.richEditControlCommuncationData.Document.Paragraphs.Count - 1];

                        if (isGetExceptionCode)
                        {
                            // The hex bytes begin after the timestamp, one space and the
                            // ten-character prefix. With a two-letter AM/PM designator the
                            // timestamp is 26 characters, so they begin at offset 37. The
                            // 14-character range covers the first five bytes without the trailing
                            // space, e.g. "01 C2 05 AB 12".
                            var documentRange = new CustomDocumentRange(this.richEditControlCommuncationData.Document.CreateRange(paragraph.Range.Start.ToInt() + TEXT_OFFSET + DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt").Length + 1, 14), Color.FromArgb(100, Color.Red));
                            this.richEditControlCommuncationData.Document.CustomMarks.Create(documentRange.Start, documentRange);
                            this.richEditControlCommuncationData.Document.CustomMarks.Create(documentRange.End, documentRange);
                        }
                        else
                        {
                            // The highlight is drawn only when the checkbox is on and the sum of
                            // TEXT_OFFSET, timestamp length + 1, start*3 and length*3 is smaller
                            // than the current paragraph length.
                            if (this.checkEditHighLightStatus.Checked && (TEXT_OFFSET + DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt").Length + 1 + ((int)this.spinEditHighLightStartByte.Value * 3) + ((int)this.spinEditHighLightLength.Value * 3) < paragraph.Range.Length))
                            {
                                // Start byte s and length n map to character offset 37 + 3s, since
                                // each byte is two hex digits plus a space, and to length 3n - 1,
                                // which drops the last space. For example, s = 2 and n = 3 give
                                // offset 43 and length 8, covering three bytes.
                                var documentRange = new CustomDocumentRange(this.richEditControlCommuncationData.Document.CreateRange(paragraph.Range.Start.ToInt() + TEXT_OFFSET + DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt").Length + 1 + ((int)this.spinEditHighLightStartByte.Value * 3), ((int)this.spinEditHighLightLength.Value * 3) - 1), Color.FromArgb(100, Color.Yellow));
                                this.richEditControlCommuncationData.Document.CustomMarks.Create(documentRange.Start, documentRange);
                                this.richEditControlCommuncationData.Document.CustomMarks.Create(documentRange.End, documentRange);
                            }
                        }

                        // Each packet ends its own line, and a received packet also adds a blank
                        // line after it.
                        this.richEditControlCommuncationData.Document.AppendText(Environment.NewLine);

                        if (!onePacket.IsSend)
                        {
                            this.richEditControlCommuncationData.Document.AppendText(Environment.NewLine);
                        }
                    }));
                }
            }
            catch
            {
                // Any failure stops tracking: unchecking the button removes the handlers, and
                // CompleteAdding makes later Add calls throw into PacketChangeNotify's catch.
                this.checkButtonPacketSwitchStatus.Checked = false;
                this._packetQueue.CompleteAdding();
            }
        }

        private void From_Packet_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Unchecking removes this form's handler from both events, and CompleteAdding lets the
            // consumer drain what is queued and return.
            this.checkButtonPacketSwitchStatus.Checked = false;
            this._packetQueue.CompleteAdding();
        }

        private void SimpleButtonLogClear_Click(object sender, EventArgs e)
        {
            this.richEditControlCommuncationData.Text = string.Empty;
        }

        /// <summary>
        /// Null data gives false, and everything passes while the filter is off. Otherwise the code
        /// must contain the filter text, so an empty filter passes all and "03" matches "0310". For
        /// codes containing "C2" the test is reversed: "C2" is stripped and the filter text must
        /// contain the rest. For example, "C203" becomes "03", which passes with the filter "0103".
        /// </summary>
        private bool IsFilterPacket(CommunicationPacket communicationPacket)
        {
            if (communicationPacket.Data == null)
            {
                return false;
            }

            if (!this.checkEditFilterStatus.Checked)
            {
                return true;
            }

            string functionCode = this.GetFunctionCode(communicationPacket);

            if (functionCode.Contains("C2"))
            {
                return this.textEditFilterFunctionCode.Text.Contains(functionCode.Replace("C2", string.Empty));
            }

            return this.GetFunctionCode(communicationPacket).Contains(this.textEditFilterFunctionCode.Text);
        }

        /// <summary>
        /// Joins bytes 1 and 2 as uppercase hex, so {0x01, 0x03, 0x00} gives "0300"; non-null Data
        /// must hold at least three bytes.
        /// </summary>
        private string GetFunctionCode(CommunicationPacket communicationPacket)
        {
            if (communicationPacket.Data == null)
            {
                return string.Empty;
            }

            return communicationPacket.Data[1].ToString("X2") + communicationPacket.Data[2].ToString("X2");
        }

        /// <summary>
        /// Visual infos are grouped by the range in their UserData, using reference equality
        /// because CustomDocumentRange does not override Equals. The start mark supplies the
        /// rectangle's left and top, and the end mark its right and bottom. Each merged rectangle
        /// is filled with its ColorType, or translucent yellow for any other range; alpha 100 keeps
        /// the text readable.
        /// </summary>
        private void RichEditControlCommuncationData_CustomMarkDraw(object sender, RichEditCustomMarkDrawEventArgs e)
        {
            if (e.VisualInfoCollection != null)
            {
                var customMarkByRange = new Dictionary<DocumentRange, Rectangle>();
                foreach (var visualInfo in e.VisualInfoCollection)
                {
                    DocumentRange range = visualInfo.UserData as DocumentRange;
                    if (!customMarkByRange.ContainsKey(range))
                    {
                        customMarkByRange.Add(range, Rectangle.Empty);
                    }

                    CustomMark foundCustomMark = this.richEditControlCommuncationData.Document.CustomMarks.GetByVisualInfo(visualInfo);
                    Rectangle currentBounds = customMarkByRange[range];

                    if (foundCustomMark.Position == range.Start)
                    {
                        customMarkByRange[range] = Rectangle.FromLTRB(visualInfo.Bounds.Left, visualInfo.Bounds.Top, currentBounds.Right, currentBounds.Bottom);
                    }
                    else
                    {
                        customMarkByRange[range] = Rectangle.FromLTRB(currentBounds.Left, currentBounds.Top, visualInfo.Bounds.Right, visualInfo.Bounds.Bottom);
                    }
                }

                foreach (var pair in customMarkByRange)
                {
                    Brush brush = null;

                    if (pair.Key as CustomDocumentRange is CustomDocumentRange customDocumentRange)
                    {
                        brush = new SolidBrush(customDocumentRange.ColorType);
                    }
                    else
                    {
                        brush = new SolidBrush(Color.FromArgb(100, Color.Yellow));
                    }

                    e.Graphics.FillRectangle(brush, pair.Value);
                }
            }
        }

        /// <summary>
        /// Checked adds PacketChangeNotify to both the COMMGR and ModbusMaster events, and
        /// unchecked removes it. Removal with a new delegate works because delegates with the same
        /// target and method compare equal.
        /// </summary>
        private void CheckButtonPacketSwitchStatus_CheckedChanged(object sender, EventArgs e)
        {
            var action = (sender as CheckButton);
            if (action.Checked)
            {
                action.Text = "Stop";
                COMMGR.PacketChangeNotify_Detailed += new Action<CommunicationPacket>(this.PacketChangeNotify);
                ModbusMaster.PacketChangeNotify_Detailed += new Action<CommunicationPacket>(this.PacketChangeNotify);
            }
            else
            {
                action.Text = "Start";
                COMMGR.PacketChangeNotify_Detailed -= new Action<CommunicationPacket>(this.PacketChangeNotify);
                ModbusMaster.PacketChangeNotify_Detailed -= new Action<CommunicationPacket>(this.PacketChangeNotify);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a 66-pixel top row holding the tracker group (Start/Stop toggle and Clear), the
        /// filter group, whose mask accepts zero to four uppercase hex digits, and the highlight
        /// group, whose start spins over 0 to 999 and length over 1 to 999. Below it sits the
        /// read-only, non-wrapping 12-point Consolas log. It also wires Load, FormClosing, the
        /// toggle, Clear, the context menu and mark drawing to their handlers.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Form_Packet));
            this.tableLayoutPanelControlUnit = new TableLayoutPanel();
            this.groupControl4 = new GroupControl();
            this.tableLayoutPanel5 = new TableLayoutPanel();
            this.checkEditHighLightStatus = new CheckEdit();
            this.labelControl1 = new LabelControl();
            this.labelControl2 = new LabelControl();
            this.spinEditHighLightStartByte = new SpinEdit();
            this.spinEditHighLightLength = new SpinEdit();
            this.groupControl3 = new GroupControl();
            this.tableLayoutPanel3 = new TableLayoutPanel();
            this.textEditFilterFunctionCode = new TextEdit();
            this.checkEditFilterStatus = new CheckEdit();
            this.groupControl1 = new GroupControl();
            this.tableLayoutPanel2 = new TableLayoutPanel();
            this.simpleButtonLogClear = new SimpleButton();
            this.checkButtonPacketSwitchStatus = new CheckButton();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.richEditControlCommuncationData = new RichEditControl();
            this.tableLayoutPanelControlUnit.SuspendLayout();
            ((ISupportInitialize)(this.groupControl4)).BeginInit();
            this.groupControl4.SuspendLayout();
            this.tableLayoutPanel5.SuspendLayout();
            ((ISupportInitialize)(this.checkEditHighLightStatus.Properties)).BeginInit();
            ((ISupportInitialize)(this.spinEditHighLightStartByte.Properties)).BeginInit();
            ((ISupportInitialize)(this.spinEditHighLightLength.Properties)).BeginInit();
            ((ISupportInitialize)(this.groupControl3)).BeginInit();
            this.groupControl3.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            ((ISupportInitialize)(this.textEditFilterFunctionCode.Properties)).BeginInit();
            ((ISupportInitialize)(this.checkEditFilterStatus.Properties)).BeginInit();
            ((ISupportInitialize)(this.groupControl1)).BeginInit();
            this.groupControl1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanelControlUnit
            // 
            this.tableLayoutPanelControlUnit.ColumnCount = 4;
            this.tableLayoutPanelControlUnit.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 192F));
            this.tableLayoutPanelControlUnit.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 168F));
            this.tableLayoutPanelControlUnit.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 392F));
            this.tableLayoutPanelControlUnit.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanelControlUnit.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            this.tableLayoutPanelControlUnit.Controls.Add(this.groupControl4, 2, 0);
            this.tableLayoutPanelControlUnit.Controls.Add(this.groupControl3, 1, 0);
            this.tableLayoutPanelControlUnit.Controls.Add(this.groupControl1, 0, 0);
            this.tableLayoutPanelControlUnit.Dock = DockStyle.Fill;
            this.tableLayoutPanelControlUnit.Location = new Point(3, 3);
            this.tableLayoutPanelControlUnit.Name = "tableLayoutPanelControlUnit";
            this.tableLayoutPanelControlUnit.RowCount = 1;
            this.tableLayoutPanelControlUnit.RowStyles.Add(new RowStyle(SizeType.Absolute, 60F));
            this.tableLayoutPanelControlUnit.Size = new Size(1697, 60);
            this.tableLayoutPanelControlUnit.TabIndex = 14;
            // 
            // groupControl4
            // 
            this.groupControl4.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.groupControl4.Controls.Add(this.tableLayoutPanel5);
            this.groupControl4.Dock = DockStyle.Fill;
            this.groupControl4.GroupStyle = DevExpress.Utils.GroupStyle.Light;
            this.groupControl4.Location = new Point(363, 3);
            this.groupControl4.Name = "groupControl4";
            this.groupControl4.Size = new Size(386, 54);
            this.groupControl4.TabIndex = 3;
            this.groupControl4.Text = "Highlight";
            // 
            // tableLayoutPanel5
            // 
            this.tableLayoutPanel5.ColumnCount = 5;
            this.tableLayoutPanel5.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 65F));
            this.tableLayoutPanel5.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 70F));
            this.tableLayoutPanel5.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 86F));
            this.tableLayoutPanel5.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 79F));
            this.tableLayoutPanel5.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 86F));
            this.tableLayoutPanel5.Controls.Add(this.checkEditHighLightStatus, 0, 0);
            this.tableLayoutPanel5.Controls.Add(this.labelControl1, 1, 0);
            this.tableLayoutPanel5.Controls.Add(this.labelControl2, 3, 0);
            this.tableLayoutPanel5.Controls.Add(this.spinEditHighLightStartByte, 2, 0);
            this.tableLayoutPanel5.Controls.Add(this.spinEditHighLightLength, 4, 0);
            this.tableLayoutPanel5.Dock = DockStyle.Fill;
            this.tableLayoutPanel5.Location = new Point(0, 20);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            this.tableLayoutPanel5.RowCount = 1;
            this.tableLayoutPanel5.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel5.Size = new Size(386, 34);
            this.tableLayoutPanel5.TabIndex = 1;
            // 
            // checkEditHighLightStatus
            // 
            this.checkEditHighLightStatus.Dock = DockStyle.Fill;
            this.checkEditHighLightStatus.Location = new Point(3, 3);
            this.checkEditHighLightStatus.Name = "checkEditHighLightStatus";
            this.checkEditHighLightStatus.Properties.Caption = "Enable";
            this.checkEditHighLightStatus.Size = new Size(59, 28);
            this.checkEditHighLightStatus.TabIndex = 2;
            // 
            // labelControl1
            // 
            this.labelControl1.Dock = DockStyle.Fill;
            this.labelControl1.Location = new Point(68, 3);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new Size(64, 28);
            this.labelControl1.TabIndex = 3;
            this.labelControl1.Text = "Start(Byte)";
            // 
            // labelControl2
            // 
            this.labelControl2.Dock = DockStyle.Fill;
            this.labelControl2.Location = new Point(224, 3);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new Size(73, 28);
            this.labelControl2.TabIndex = 4;
            this.labelControl2.Text = "Length(Byte)";
            // 
            // spinEditHighLightStartByte
            // 
            this.spinEditHighLightStartByte.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.spinEditHighLightStartByte.EditValue = new decimal(new int[] { 0, 0, 0, 0 });
            this.spinEditHighLightStartByte.Location = new Point(138, 7);
            this.spinEditHighLightStartByte.Name = "spinEditHighLightStartByte";
            this.spinEditHighLightStartByte.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinEditHighLightStartByte.Properties.Mask.EditMask = "d";
            this.spinEditHighLightStartByte.Properties.MaxValue = new decimal(new int[] { 999, 0, 0, 0 });
            this.spinEditHighLightStartByte.Size = new Size(80, 20);
            this.spinEditHighLightStartByte.TabIndex = 5;
            // 
            // spinEditHighLightLength
            // 
            this.spinEditHighLightLength.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.spinEditHighLightLength.EditValue = new decimal(new int[] { 1, 0, 0, 0 });
            this.spinEditHighLightLength.Location = new Point(303, 7);
            this.spinEditHighLightLength.Name = "spinEditHighLightLength";
            this.spinEditHighLightLength.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinEditHighLightLength.Properties.Mask.EditMask = "d";
            this.spinEditHighLightLength.Properties.MaxValue = new decimal(new int[] { 999, 0, 0, 0 });
            this.spinEditHighLightLength.Properties.MinValue = new decimal(new int[] { 1, 0, 0, 0 });
            this.spinEditHighLightLength.Size = new Size(80, 20);
            this.spinEditHighLightLength.TabIndex = 6;
            // 
            // groupControl3
            // 
            this.groupControl3.Controls.Add(this.tableLayoutPanel3);
            this.groupControl3.Dock = DockStyle.Fill;
            this.groupControl3.GroupStyle = DevExpress.Utils.GroupStyle.Light;
            this.groupControl3.Location = new Point(195, 3);
            this.groupControl3.Name = "groupControl3";
            this.groupControl3.Size = new Size(162, 54);
            this.groupControl3.TabIndex = 2;
            this.groupControl3.Text = "Filter (Function Code)";
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 2;
            this.tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 86F));
            this.tableLayoutPanel3.Controls.Add(this.textEditFilterFunctionCode, 1, 0);
            this.tableLayoutPanel3.Controls.Add(this.checkEditFilterStatus, 0, 0);
            this.tableLayoutPanel3.Dock = DockStyle.Fill;
            this.tableLayoutPanel3.Location = new Point(0, 20);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 1;
            this.tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel3.Size = new Size(162, 34);
            this.tableLayoutPanel3.TabIndex = 0;
            // 
            // textEditFilterFunctionCode
            // 
            this.textEditFilterFunctionCode.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.textEditFilterFunctionCode.Location = new Point(79, 7);
            this.textEditFilterFunctionCode.Name = "textEditFilterFunctionCode";
            this.textEditFilterFunctionCode.Properties.Mask.EditMask = "[0-9A-F]{0,4}";
            this.textEditFilterFunctionCode.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.textEditFilterFunctionCode.Size = new Size(80, 20);
            this.textEditFilterFunctionCode.TabIndex = 2;
            // 
            // checkEditFilterStatus
            // 
            this.checkEditFilterStatus.Dock = DockStyle.Fill;
            this.checkEditFilterStatus.Location = new Point(3, 3);
            this.checkEditFilterStatus.Name = "checkEditFilterStatus";
            this.checkEditFilterStatus.Properties.Caption = "Enable";
            this.checkEditFilterStatus.Size = new Size(70, 28);
            this.checkEditFilterStatus.TabIndex = 0;
            // 
            // groupControl1
            // 
            this.groupControl1.Controls.Add(this.tableLayoutPanel2);
            this.groupControl1.Dock = DockStyle.Fill;
            this.groupControl1.GroupStyle = DevExpress.Utils.GroupStyle.Light;
            this.groupControl1.Location = new Point(3, 3);
            this.groupControl1.Name = "groupControl1";
            this.groupControl1.Size = new Size(186, 54);
            this.groupControl1.TabIndex = 0;
            this.groupControl1.Text = "Communication Tracker";
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 90F));
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 96F));
            this.tableLayoutPanel2.Controls.Add(this.simpleButtonLogClear, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.checkButtonPacketSwitchStatus, 0, 0);
            this.tableLayoutPanel2.Dock = DockStyle.Fill;
            this.tableLayoutPanel2.Location = new Point(0, 20);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel2.Size = new Size(186, 34);
            this.tableLayoutPanel2.TabIndex = 0;
            // 
            // simpleButtonLogClear
            // 
            this.simpleButtonLogClear.Dock = DockStyle.Fill;
            this.simpleButtonLogClear.Location = new Point(93, 3);
            this.simpleButtonLogClear.Name = "simpleButtonLogClear";
            this.simpleButtonLogClear.Size = new Size(90, 28);
            this.simpleButtonLogClear.TabIndex = 1;
            this.simpleButtonLogClear.Text = "Clear";
            this.simpleButtonLogClear.Click += new EventHandler(this.SimpleButtonLogClear_Click);
            // 
            // checkButtonPacketSwitchStatus
            // 
            this.checkButtonPacketSwitchStatus.Dock = DockStyle.Fill;
            this.checkButtonPacketSwitchStatus.Location = new Point(3, 3);
            this.checkButtonPacketSwitchStatus.Name = "checkButtonPacketSwitchStatus";
            this.checkButtonPacketSwitchStatus.Size = new Size(84, 28);
            this.checkButtonPacketSwitchStatus.TabIndex = 2;
            this.checkButtonPacketSwitchStatus.Text = "Start";
            this.checkButtonPacketSwitchStatus.CheckedChanged += new EventHandler(this.CheckButtonPacketSwitchStatus_CheckedChanged);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanelControlUnit, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.richEditControlCommuncationData, 0, 1);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 66F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new Size(1703, 335);
            this.tableLayoutPanel1.TabIndex = 14;
            // 
            // richEditControlCommuncationData
            // 
            this.richEditControlCommuncationData.ActiveViewType = RichEditViewType.Simple;
            this.richEditControlCommuncationData.Appearance.Text.Font = new Font("Consolas", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.richEditControlCommuncationData.Appearance.Text.Options.UseFont = true;
            this.richEditControlCommuncationData.Dock = DockStyle.Fill;
            this.richEditControlCommuncationData.LayoutUnit = DocumentLayoutUnit.Pixel;
            this.richEditControlCommuncationData.Location = new Point(3, 69);
            this.richEditControlCommuncationData.Name = "richEditControlCommuncationData";
            this.richEditControlCommuncationData.Options.HorizontalScrollbar.Visibility = RichEditScrollbarVisibility.Visible;
            this.richEditControlCommuncationData.Options.VerticalScrollbar.Visibility = RichEditScrollbarVisibility.Visible;
            this.richEditControlCommuncationData.ReadOnly = true;
            this.richEditControlCommuncationData.Size = new Size(1697, 263);
            this.richEditControlCommuncationData.TabIndex = 15;
            this.richEditControlCommuncationData.Views.SimpleView.WordWrap = false;
            this.richEditControlCommuncationData.PopupMenuShowing += new DevExpress.XtraRichEdit.PopupMenuShowingEventHandler(this.RichEditControlCommuncationData_PopupMenuShowing);
            this.richEditControlCommuncationData.CustomMarkDraw += new RichEditCustomMarkDrawEventHandler(this.RichEditControlCommuncationData_CustomMarkDraw);
            // 
            // Form_Packet
            // 
            this.AutoScaleDimensions = new SizeF(7F, 14F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1703, 335);
            this.Controls.Add(this.tableLayoutPanel1);
            this.IconOptions.Icon = ((Icon)(resources.GetObject("Form_Packet.IconOptions.Icon")));
            this.Name = "Form_Packet";
            this.Text = "Packet";
            this.FormClosing += new FormClosingEventHandler(this.From_Packet_FormClosing);
            this.Load += new EventHandler(this.From_Packet_Load);
            this.tableLayoutPanelControlUnit.ResumeLayout(false);
            ((ISupportInitialize)(this.groupControl4)).EndInit();
            this.groupControl4.ResumeLayout(false);
            this.tableLayoutPanel5.ResumeLayout(false);
            this.tableLayoutPanel5.PerformLayout();
            ((ISupportInitialize)(this.checkEditHighLightStatus.Properties)).EndInit();
            ((ISupportInitialize)(this.spinEditHighLightStartByte.Properties)).EndInit();
            ((ISupportInitialize)(this.spinEditHighLightLength.Properties)).EndInit();
            ((ISupportInitialize)(this.groupControl3)).EndInit();
            this.groupControl3.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            ((ISupportInitialize)(this.textEditFilterFunctionCode.Properties)).EndInit();
            ((ISupportInitialize)(this.checkEditFilterStatus.Properties)).EndInit();
            ((ISupportInitialize)(this.groupControl1)).EndInit();
            this.groupControl1.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
