/*
 * A read-only viewer that loads a .docx describing the current homing mode into a rich edit
 * control. BindingControls sets up the viewer (draft view, undo off, rulers and scrollbars hidden,
 * no context menu, no image selection). It then loads the document for the view-model's
 * HomingModeID and subscribes UpdateHomingDocument to UpdateImageByModeID, so later mode changes
 * reload it. UpdateHomingDocument builds the file name from the mode id and a language suffix
 * taken from the thread culture. It tries the shared homing-document folder first, then the
 * device's own folder, and empties the viewer when neither file exists.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.Utils.Menu;
using PelreLin.Component.Common.UI;
using PelreLin.Component.Motion.Axis.UI.ViewModel;
using PelreLin.Component.Motion.Axis.Model;

namespace PelreLin.Component.Motion.Axis.UI.View
{
    public class XtraUserControl_HomingDocmentChanged : XtraUserControlBase
    {
        private System.ComponentModel.IContainer components = null;

        public XtraUserControl_HomingDocmentChanged()
        {
            InitializeComponent();
        }

        protected override void BindingControls()
        {
            // Without a view-model no setup is done, and the editor keeps only its designer
            // settings.
            if (_VModelPtr == null)
            {
                return;
            }

            // With undo disabled, the loads and deletes done below are not kept as undoable steps.
            this.richEditControl_HomingDoc.Options.DocumentCapabilities.Undo = DocumentCapability.Disabled; 

            richEditControl_HomingDoc.ActiveViewType = RichEditViewType.Draft;
            richEditControl_HomingDoc.Options.HorizontalRuler.Visibility = RichEditRulerVisibility.Hidden;
            richEditControl_HomingDoc.Options.HorizontalScrollbar.Visibility = RichEditScrollbarVisibility.Hidden;
            richEditControl_HomingDoc.Options.VerticalScrollbar.Visibility = RichEditScrollbarVisibility.Hidden;
            richEditControl_HomingDoc.ReadOnly = true;

            // The handler empties the menu items, so right-clicking shows no commands.
            richEditControl_HomingDoc.PopupMenuShowing += Editor_PopupMenuShowing;
            // The handler keeps images from staying selected by moving the caret off them.
            richEditControl_HomingDoc.SelectionChanged += new EventHandler(Editor_SelectionChanged);

            ViewModel_HomingImgChanged VM = (ViewModel_HomingImgChanged)_VModelPtr;

            // The current mode is loaded before the event is subscribed, so the viewer is filled
            // right away rather than only after the first mode change.
            UpdateHomingDocument(VM.HomingModeID);

            // Each time the view-model raises this event with a mode id, the matching document is
            // loaded again.
            VM.UpdateImageByModeID += new Action<int>(UpdateHomingDocument);
        }

        protected override void RefreshControls(int id, object obj)
        {
            if (_VModelPtr == null)
                return;

            ViewModel_HomingImgChanged VM = (ViewModel_HomingImgChanged)_VModelPtr;
        }

        private void UpdateHomingDocument(int homingModeID)
        {
            // Any exception while building the path or loading is swallowed, and the viewer keeps
            // whatever it showed before.
            try
            {
                ViewModel_HomingImgChanged VM = (ViewModel_HomingImgChanged)_VModelPtr;

                // The suffix follows the current thread's culture LCID, not its UI culture.
                int lcid = Thread.CurrentThread.CurrentCulture.LCID;

                string homingDocPath = AxisSysDataPath.ApplicationPath + AxisSysDataPath.HomingDocDir;
                string mulLangSuff = "EN";

                // 1028 gives "TC" and 2052 gives "SC"; every other LCID keeps the default "EN".
                switch(lcid)
                {
                    case 1028:
                        mulLangSuff = "TC";
                        break;
                    case 2052:
                        mulLangSuff = "SC";     
                        break;                    
                    default:
                        break;
                }                     
                                
                // The parts are joined as plain strings, so HomingDocDir must end with a
                // separator. For example, mode 17 with LCID 2052 gives ApplicationPath +
                // HomingDocDir + "IDB_HOME_MODE17_SC.docx".
                homingDocPath += "IDB_HOME_MODE" + homingModeID.ToString() + "_" + mulLangSuff + ".docx";

                if (File.Exists(homingDocPath))
                {
                    richEditControl_HomingDoc.LoadDocument(homingDocPath);
                }
                else
                {
                    // The fallback uses the same file name under the view-model's DeviceHomingPath
                    // instead of the shared folder.
                    homingDocPath = AxisSysDataPath.ApplicationPath + VM.DeviceHomingPath;
                    homingDocPath += "IDB_HOME_MODE" + homingModeID.ToString() + "_" + mulLangSuff + ".docx";

                    if (File.Exists(homingDocPath))
                    {
                        richEditControl_HomingDoc.LoadDocument(homingDocPath);
                    }
                    else
                    {
                        // Deleting the whole range clears the viewer, so the document for a
                        // previous mode is not left showing.
                        richEditControl_HomingDoc.Document.Delete(richEditControl_HomingDoc.Document.Range);
                    }
                }
            }
            catch
            { 
            }
        }

        private void Editor_PopupMenuShowing(object sender, PopupMenuShowingEventArgs e)
        {
            // Clearing the items stops the context menu from offering any commands.
            e.Menu.Items.Clear();
        }

        private void Editor_SelectionChanged(object sender, EventArgs e)
        {
            RichEditControl editor = this.richEditControl_HomingDoc;
            // Only a selection that contains exactly one image is changed; any other selection is
            // left as it is.
            ReadOnlyDocumentImageCollection images = editor.Document.Images.Get(editor.Document.Selection);
            if (images.Count != 1) return;
            // The caret becomes an empty range one position before the image start, clamped at 0.
            // An image at position 10 leaves the caret at 9, and one at 0 leaves it at 0.
            editor.Document.Selection = editor.Document.CreateRange(Math.Max(images[0].Range.Start.ToInt() - 1, 0), 0);
        }

        protected override void Dispose(bool disposing)
        {
            // components is never assigned in this InitializeComponent, so only base.Dispose does
            // any work.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.richEditControl_HomingDoc = new DevExpress.XtraRichEdit.RichEditControl();
            this.SuspendLayout();
            // 
            // richEditControl_HomingDoc
            // 
            this.richEditControl_HomingDoc.ActiveViewType = DevExpress.XtraRichEdit.RichEditViewType.Draft;
            this.richEditControl_HomingDoc.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richEditControl_HomingDoc.LayoutUnit = DevExpress.XtraRichEdit.DocumentLayoutUnit.Pixel;
            this.richEditControl_HomingDoc.Location = new System.Drawing.Point(0, 0);
            this.richEditControl_HomingDoc.Name = "richEditControl_HomingDoc";
            this.richEditControl_HomingDoc.Options.HorizontalRuler.Visibility = DevExpress.XtraRichEdit.RichEditRulerVisibility.Hidden;
            this.richEditControl_HomingDoc.Options.HorizontalScrollbar.Visibility = DevExpress.XtraRichEdit.RichEditScrollbarVisibility.Hidden;
            this.richEditControl_HomingDoc.Options.VerticalScrollbar.Visibility = DevExpress.XtraRichEdit.RichEditScrollbarVisibility.Hidden;
            this.richEditControl_HomingDoc.ReadOnly = true;
            this.richEditControl_HomingDoc.Size = new System.Drawing.Size(723, 553);
            this.richEditControl_HomingDoc.TabIndex = 0;
            // 
            // XtraUserControl_HomingDocmentChanged
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.richEditControl_HomingDoc);
            this.Name = "XtraUserControl_HomingDocmentChanged";
            this.Size = new System.Drawing.Size(723, 553);
            this.ResumeLayout(false);

        }

        #endregion

        private RichEditControl richEditControl_HomingDoc;



    }
}
