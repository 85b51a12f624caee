/*
 * Text-entry view model for an encoder data source identifier with suggestion support.
 * BindingComboparControl wires a ComboBoxEditIntellisense to it. Typing fires OnTextChange, which
 * asks the AppFuncEncoderDataSourceIdentifierSelection object for suggestions matching the text
 * and the supported data types, then fills and opens the drop-down. OnComboboxDrawItem paints each
 * item, and the second button opens a selection dialog through the same object. The edit value
 * lives in the identifier's RString, so control, dialog and model share that one string.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.Model.AppFuncObjects;
using PelreLin.Component.Common.UI.ViewModel;
using PelreLin.Component.Common.UI.ControlEx;
using PelreLin.Component.Common.UI;
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Motion.Axis.UI.Properties;
using PelreLin.Component.Common.Utils;

namespace PelreLin.Component.Motion.Axis.UI.ViewModel
{
    public class VM_GraphicTextEdit_Intellisense : VM_GraphicComboPar
    {
        /// <summary>
        /// The data source identifier object.
        /// </summary>
        protected EncoderDataSourceIdentifier dataSourceIdentifierObj;
        /// <summary>
        /// AxisObject相關的資訊(Manaber... etc)
        /// </summary>
        private AxisSetting axSettingPtr;

        /// <summary>
        /// Internal userable Suggested Logic Object;
        /// </summary>
        private AppFuncEncoderDataSourceIdentifierSelection _IdentifierSelectedObj;

        /// <summary>
        /// 依照Axis Object跟提供的Encoder IdentifierSource, 產生出這個object
        /// 提供 IntelliSense 功能
        /// </summary>
        /// <param name="axSetting"></param>
        /// <param name="dataSourceIdentifier"></param>
        public VM_GraphicTextEdit_Intellisense(AxisSetting axSetting, AppFuncEncoderDataSourceIdentifierSelection identifierSelectedObj, EncoderDataSourceIdentifier dataSourceIdentifier)
        {
            _IdentifierSelectedObj = identifierSelectedObj;              
            axSettingPtr = axSetting;
            dataSourceIdentifierObj = dataSourceIdentifier;
        }

        /// <summary>
        /// The EditValue
        /// </summary>
        public override object EditValue
        {
            get { return dataSourceIdentifierObj.Identifier.RString; }
            set
            {
                // Surrounding blanks are trimmed before storing, so " Axis1.Pos " becomes
                // "Axis1.Pos", and a null value stays null. No PropertyChanged is raised here;
                // only DoAfterEditValueSetted runs.
                string val = value?.ToString().Trim();
                dataSourceIdentifierObj.Identifier.RString = val;
                DoAfterEditValueSetted?.Invoke();
            }
        }

        /// <summary>
        /// Virtual so subclasses can change the text of the tooltip shown on hover when tips are
        /// enabled at binding.
        /// </summary>
        public virtual string Hint
        {
            get
            {
                return ResourceAxis.PleaseInputIdentifierFullName;
            }
        }

        /// <summary>
        /// Get-only with no initializer, so it stays null; the drop-down list is filled by
        /// OnTextChange instead.
        /// </summary>
        public override IEnumerable<string> DisplayValues { get; }

        /// <summary>
        /// 按鈕執行郤, 用Dialog來找到最終需要的結果.
        /// buttoon click => Popup ShowDialog => IdentifierSelected => update EditValue
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void SearchButtonOnClick(object sender, EventArgs e)
        {
            // Without a selection object there is no dialog to open, so the click does nothing.
            if (_IdentifierSelectedObj == null)
                return;
            // RefreshEditValue is hooked only for the duration of the dialog call, so an
            // identifier picked there updates the bound control, while later RString changes are
            // not relayed from here.
            dataSourceIdentifierObj.Identifier.PropertyChanged += RefreshEditValue;
            _IdentifierSelectedObj.ShowDataTypeIdentifierSelectedView(axSettingPtr,
                dataSourceIdentifierObj.SupportDataTypeList, EditValue?.ToString());
            dataSourceIdentifierObj.Identifier.PropertyChanged -= RefreshEditValue;
        }

        public void BindingComboparControl(ComboBoxEditIntellisense comboPar, bool tipsEnabled = false)
        {
            if (comboPar == null)
                return;
            // OnPropertyChanged update mode writes the control's EditValue to the model whenever
            // it changes, rather than waiting for validation.
            comboPar.DataBindings.Add("EditValue", this, "EditValue", true, DataSourceUpdateMode.OnPropertyChanged);
            // The control needs at least two buttons: the one at index 0 is hidden and the one at
            // index 1 opens the search dialog.
            comboPar.Properties.Buttons[0].Visible = false;
            comboPar.TextChanged += OnTextChange;
            comboPar.DrawItem += OnComboboxDrawItem;
            comboPar.Properties.Buttons[1].Click += SearchButtonOnClick;
            if (tipsEnabled == true)
            {
                // The tip is rebuilt from Hint on every mouse enter, so it shows the Hint value
                // current at hover time.
                comboPar.MouseEnter += (sender, e) =>
                {
                    comboPar.SuperTip = TextEditSuperTips.CreateHintTips(Hint);
                };
            }
        }

        protected override void DisposeEvent()
        {
        }

        /// <summary>
        /// 用來畫水果盤的各種繪圖行為.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnComboboxDrawItem(Object sender, DevExpress.XtraEditors.ListBoxDrawItemEventArgs e)
        {
            // The light gray background is used only when the state equals Selected exactly; any
            // combined state is painted white.
            if (e.State == DrawItemState.Selected)
            {
                using (SolidBrush sb = new SolidBrush(Color.LightGray))
                {
                    e.Cache.FillRectangle(sb, e.Bounds);
                }
            }
            else
            {
                using (SolidBrush sb = new SolidBrush(Color.White))
                {
                    e.Cache.FillRectangle(sb, e.Bounds);
                }
            }
            // Text starts 20 pixels right of the item's left edge, leaving room for the 16 by 16
            // icon drawn at the item's top-left corner.
            Rectangle rect = e.Bounds;
            rect.X += 20;
            Point center = new Point(e.Bounds.X, e.Bounds.Y);

            DevExpress.XtraEditors.Controls.ImageListBoxItem item =
                e.Item as DevExpress.XtraEditors.Controls.ImageListBoxItem;

            if (item != null)
            {
                ISuggestedItem i = item.Tag as ISuggestedItem;
                if (i != null)
                {
                    // Only items tagged with an ISuggestedItem get text and icon; others keep just
                    // the background.
                    e.Cache.DrawString(i.Name, e.Appearance.Font, Brushes.Black, rect);

                    e.Cache.DrawImage(item.Image, center);
                    // Here only the Selected bit is tested, so the description tooltip also
                    // appears for combined states. It is sized to the popup width and control
                    // height, and it is skipped for an empty description.
                    if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                    {
                        ComboBoxEditIntellisense cb = sender as ComboBoxEditIntellisense;
                        if (cb != null && !string.IsNullOrEmpty(i.Description))
                        {
                            DevExpress.XtraEditors.Popup.ComboBoxPopupListBoxForm cc;
                            cc = cb.GetPopupEditForm();
                            cb.ShowToolTip(i.Description, cc.Width, cb.Height);
                        }
                    }
                }
            }
            // Marking the event handled keeps the control from painting the item its default way
            // over this drawing.
            e.Handled = true;
        }

        /// <summary>
        /// Key in => Selecte 件數 == 0, =>ShowError; 個數＞０>> 更新Selected 清單.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnTextChange(object sender, EventArgs e)
        {
            var comb = sender as DevExpress.XtraEditors.ComboBoxEdit;
            var prefix = comb.Text;

            // The list is rebuilt on every text change, so suggestions from the previous text
            // never remain.
            comb.Properties.Items.Clear();

            IEnumerable<ISuggestedItem> result;

            // A null result leaves the list empty and does not open the popup.
            result = _IdentifierSelectedObj.GetSpecifyDataTypeIdentifierSuggestedList(prefix, 
                dataSourceIdentifierObj.SupportDataTypeList);

            string fullPath = string.Empty;
            // fullPath keeps everything up to and including the last separator, so each suggestion
            // can be listed as a full path. If GetLastPointPosition returns 3 for "A.B.c",
            // fullPath is "A.B." and a suggestion named "cd" becomes "A.B.cd". With -1, fullPath
            // stays empty.
            var lastPointPosition = IdentifierUtils.GetLastPointPosition(prefix);
            if (lastPointPosition > -1)
            {
                fullPath = prefix.Substring(0, lastPointPosition + 1);
            }

            if (result != null)
            {
                Size imageSize = new Size(16, 16);
                DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryComboBox = comb.Properties;
                // BeginUpdate and EndUpdate batch the additions so the list redraws once instead
                // of once per item.
                repositoryComboBox.Items.BeginUpdate();
                foreach (ISuggestedItem i in result)
                {
                    // Suggestions that are not SuggestedItem instances are skipped, since FullName
                    // must be stored on the item.
                    SuggestedItem item = i as SuggestedItem;
                    if (item != null)
                    {
                        Image myImage = null;
                        DevExpress.XtraEditors.Controls.ImageListBoxItemImageOptions options =
                            new DevExpress.XtraEditors.Controls.ImageListBoxItemImageOptions();
                        // The icon is chosen by ImageId; any other id leaves myImage null and the
                        // item gets no image.
                        switch (i.ImageId)
                        {
                            case ImgId.Keyword:
                                myImage = Resources.PRG_Keyword.ToBitmap();
                                break;
                            case ImgId.NameSpace:
                                myImage = Resources.NameSpace;
                                break;
                            case ImgId.DataType:
                                myImage = Resources.PRG_DataType.ToBitmap();
                                break;
                            case ImgId.GlobalVariable:
                                myImage = Resources.PRG_GlobalVar.ToBitmap();
                                break;
                            case ImgId.LocalVariable:
                                myImage = Resources.PRG_LocalVar.ToBitmap();
                                break;
                            case ImgId.Function:
                                myImage = Resources.PRG_Function.ToBitmap();
                                break;
                            case ImgId.CmdFunction:
                                myImage = Resources.Icons_16x16_SharpReport_Function;
                                break;
                            case ImgId.BopDataType:
                                myImage = Resources.BOP_DataType.ToBitmap();
                                break;
                            case ImgId.DataArray:
                                myImage = Resources.array_16;
                                break;
                            case ImgId.LdPou:
                                myImage = Resources.PRG_activeLD.ToBitmap();
                                break;
                            case ImgId.StPou:
                                myImage = Resources.PRG_activeST;
                                break;
                            case ImgId.SfcPou:
                                myImage = Resources.PRG_SFC.ToBitmap();
                                break;
                            case ImgId.CfcPou:
                                myImage = Resources.PRG_activeCFC.ToBitmap();
                                break;
                            case ImgId.PouType:
                                myImage = Resources.PRG_FunctionBlock;
                                break;
                            case ImgId.Method:
                                myImage = Resources.Method;
                                break;
                            default:
                                break;
                        }

                        if (myImage != null)
                            options.Image = myImage.GetThumbnailImage(imageSize.Width, imageSize.Height, null,
                                IntPtr.Zero);

                        // FullName is written onto the suggestion object itself; both the item's
                        // display text and the popup check below rely on it.
                        item.FullName = fullPath + i.Name;

                        DevExpress.XtraEditors.Controls.ImageListBoxItem imageListItem =
                            new DevExpress.XtraEditors.Controls.ImageListBoxItem(item.FullName, string.Empty, options,null);
                        // The Tag carries the suggestion so OnComboboxDrawItem can read its name,
                        // image and description.
                        imageListItem.Tag = item;

                        repositoryComboBox.Items.Add(imageListItem);
                    }
                }
                repositoryComboBox.Items.EndUpdate();
            }

            // The popup opens only when it is closed and suggestions exist. It stays shut when
            // there is exactly one suggestion whose full name equals the typed text. Typing
            // "A.B.cd" with the single match "A.B.cd" leaves it closed, while two matches, or one
            // match "A.B.cde", open it.
            if (!comb.IsPopupOpen && result != null)
            {
                if (result.Count() != 1 ||
                    result.Any(x => (x as SuggestedItem).FullName.Equals(prefix)) == false)
                {
                    comb.ShowPopup();
                }
            }
        }
    }
}
