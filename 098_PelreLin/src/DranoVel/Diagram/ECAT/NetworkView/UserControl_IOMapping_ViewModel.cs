/*
 * Wraps one IIoMappingInfo item as a row for a DevExpress TreeList, showing its fields as display
 * strings and allowing edits only to Symbol and Comment. The constructor subscribes to the item's
 * PropertyChanged event. ViewModel_PropertyChanged re-raises Symbol and Comment changes so the
 * bound row refreshes, and Dispose removes that subscription. Each instance takes the next ID from
 * a static counter shared by all instances, and ParentID links it to another node to build the
 * tree. The tree calls CustomNodeCellEdit, GetCellColor and the IsCell methods per column to pick
 * editors, colors and editability.
 */
using PelreLin.DranoVel.Network.EtherCAT.IoMapping;
using SolsaVel.Common.CustomUI;
using SolsaVel.Language;
using SolsaVel.Common.Utility;
using System;
using System.ComponentModel.DataAnnotations;
using PelreLin.DranoVel.Diagram.ECAT.NetworkView.EditAreaPage;
using DevExpress.XtraTreeList;
using DevExpress.XtraEditors.Repository;
using System.ComponentModel;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView
{
    /// <summary>
    /// ViewModel for Tree Control
    /// </summary>
    public class UserControl_IOMapping_ViewModel : PropertyObservable, IDisposable
    {
        #region Static Private Members
        // This variable must be 'static'
        protected static int _autoId = 1;
        #endregion

        #region Constructor
        /// <summary>
        /// data must be a PropertyObservable, because the result of the as-cast is dereferenced at
        /// once. The ID is read from _autoId and then the counter is incremented, so the first
        /// instance gets 1 and the next gets 2.
        /// </summary>
        public UserControl_IOMapping_ViewModel(IIoMappingInfo data, int parentID)
        {
            this.Item = data;
            (this.Item as PropertyObservable).PropertyChanged += ViewModel_PropertyChanged;

            // Do AutoID
            ID = _autoId++;
            // parentID is stored as given, with no check that a node with that ID exists.
            ParentID = parentID;
        }
        #endregion

        #region Public Members (for binding with Devexpress' TreeList Control)
        // It's a bean class, only for displaying data in a Tree Control
        [Display(AutoGenerateField = false)]
        public IIoMappingInfo Item { get; private set; }

        /// <summary>
        /// Used for storing node's id
        /// </summary>
        [Display(AutoGenerateField = false)]
        public int ID
        {
            get; 
            protected set;
        }

        /// <summary>
        /// Used for storing node's parent id
        /// Key: root's ID
        /// </summary>
        [Display(AutoGenerateField = false)]
        public int ParentID 
        { get; protected set; }
        #endregion

        #region Public Interface for Binding - Item
        /// <summary>
        /// 各欄位binding的Name，能抓到Item內的資料
        /// </summary>
        [Display(Name = "Name")]
        public string Name
        {
            get
            {
                // Like the other getters in this region, this returns an empty string instead of
                // failing when there is no item.
                if (this.Item != null)
                    return this.Item.Name;
                return string.Empty;
            }
        }

        /// <summary>
        /// 各欄位binding的DataType，能抓到Item內的資料
        /// </summary>
        [Display(Name = "DataType")]
        public string DataType
        {
            get
            {
                if (this.Item != null)
                    return this.Item.DataType;
                return string.Empty;
            }
        }

        /// <summary>
        /// 各欄位binding的Offset，能抓到Item內的資料
        /// </summary>
        [Display(Name = "Offset")]
        public string Offset
        {
            get
            {
                if (this.Item != null)
                    return this.Item.Offset;
                return string.Empty;
            }
        }

        /// <summary>
        /// 各欄位binding的BitLen，能抓到Item內的資料
        /// </summary>
        [Display(Name = "Size")]
        public string BitLenText
        {
            get
            {
                // The unit is singular only for BitLen 1 or less: BitLen 1 gives "1 bit", BitLen 8
                // gives "8 bits", and BitLen 0 gives "0 bit".
                if (this.Item != null)
                    return this.Item.BitLen.ToString() + " " + ((Item.BitLen > 1) ? "bits" : "bit");

                return string.Empty;
            }
        }

        /// <summary>
        /// 各欄位binding的Symbol，能抓到Item內的資料
        /// </summary>
        [Display(Name = "Symbol")]
        public string Symbol
        {
            get
            {
                if (this.Item != null)
                {
                    return this.Item.Symbol;
                }

                return string.Empty;
            }

            set
            {
                // The old symbol is saved before SetNewValue, so it can be written back if the new
                // value is rejected.
                string oldValue = this.Item.Symbol;

                // A false Result from SetNewValue shows a modal error dialog and then restores the
                // saved symbol.
                if (!(this.Item.SetNewValue(value).Result))
                {
                    MyRestrictMessageBox.ShowDialog(
                        Message.ErrorSymbol,
                        SolsaVel.Language.Common.Error,
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Hand,
                        System.Windows.Forms.MessageBoxDefaultButton.Button1);

                    // rollback old value
                    this.Item.Symbol = oldValue;
                }

                // The change is raised whether the value was accepted or rolled back, so the cell
                // redraws with whatever value Item now holds.
                OnPropertyChanged("Symbol");
            }
        }

        /// <summary>
        /// 各欄位binding的Comment，能抓到Item內的資料
        /// </summary>
        [Display(Name = "Comment")]
        public string Comment
        {
            get
            {
                if (this.Item != null)
                {
                    return this.Item.Comment;
                }

                return string.Empty;
            }

            set
            {
                // No validation is done here; comment length is limited only by the 1000-character
                // MaxLength of the editor built in CustomNodeCellEdit.
                this.Item.Comment = value;
                OnPropertyChanged("Comment");
            }
        }

        /// <summary>
        /// Sets whether to visible on the ui
        /// Show for edit mode; Hide for active mode
        /// </summary>
        [Display(AutoGenerateField = false)]
        public virtual bool Visible { get { return true; } }
        #endregion

        #region Public Interface for Binding - Item Controlling
        /// <summary>
        /// Do customize color via column name.
        /// </summary>
        /// <param name="columnFieldName"></param>
        /// <returns></returns>
        public (CellForeColor foreColor, CellBackColor backColor) 
            GetCellColor(string columnFieldName)
        {
            // Background is always LeafEnabled. Only a Symbol column holding a non-empty symbol
            // switches the foreground to Edited; every other case stays Normal.
            CellForeColor foreColor = CellForeColor.Normal;
            CellBackColor backColor = CellBackColor.LeafEnabled;

            if (columnFieldName == "Symbol")
            {
                if(this.Symbol != string.Empty)
                    foreColor = CellForeColor.Edited;
            }

            return (foreColor, backColor);
        }
        #endregion

        public void CustomNodeCellEdit(object sender, GetCustomNodeCellEditEventArgs e)
        {
            // Handler for the tree's custom cell-editor event. It reads the node's own record
            // instead of this, so the result depends on the row being edited, not on which
            // instance the handler is attached to.
            var currentTree = sender as TreeList;
            if (currentTree == null)
                return;

            // Nodes whose record is not this view-model type keep their default editor.
            if (!(currentTree.GetDataRecordByNode(e.Node) is UserControl_IOMapping_ViewModel currentRecord))
                return;

            var fieldName = e.Column.FieldName;
            if (fieldName == nameof(this.Symbol))
            {
                // A new editor is created on every call. Focus and read-only both follow the
                // record's IsSymbolEditable, so a non-editable symbol can neither be focused nor
                // changed.
                var item = new RepositoryItemTextEdit
                {
                    AllowFocused = currentRecord.IsSymbolEditable,
                    ReadOnly = !currentRecord.IsSymbolEditable
                };
                item.Validating += TextItem_Validating_Symbol;

                e.RepositoryItem = item;
            }
            else if(fieldName == nameof(this.Comment))
            {
                var item = new RepositoryItemTextEdit
                {
                    AllowFocused = true, // set it enabled
                    ReadOnly = false // mark it to be editable
                };
                item.MaxLength = 1000;

                e.RepositoryItem = item;
            }
            else
            {
                // Every column other than Symbol and Comment gets a read-only editor that cannot
                // take focus.
                var item = new RepositoryItemTextEdit
                {
                    AllowFocused = false, // set it disabled
                    ReadOnly = true // mark it to be read-only
                };

                e.RepositoryItem = item;
            }
        }

        public bool IsSymbolEditable { get { return Item.IsSymbolEditable; } }

        #region IDisposable Interface
        /// <summary>
        /// Until this is called, the item's event keeps a reference to this view model.
        /// </summary>
        public void Dispose()
        {
            (this.Item as PropertyObservable).PropertyChanged -= ViewModel_PropertyChanged;
        }
        #endregion

        /// <summary>
        /// Virtual so that subclasses can change the rule. The base version allows selection only
        /// in the Symbol and Comment columns.
        /// </summary>
        public virtual bool IsCellContentSelectable(string columnFieldName)
        {
            if (columnFieldName == nameof(this.Symbol) || columnFieldName == nameof(this.Comment))
                return true;

            return false;
        }

        /// <summary>
        /// This returns true for Symbol even when IsSymbolEditable is false; in that case the
        /// read-only editor from CustomNodeCellEdit is what blocks the edit.
        /// </summary>
        public virtual bool IsCellEditable(string columnFieldName)
        {
            if (columnFieldName == nameof(this.Symbol) || columnFieldName == nameof(this.Comment))
                return true;

            return false;
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch(e.PropertyName)
            {
                // Only Symbol and Comment changes on the item are forwarded. Changes to other item
                // properties raise nothing here, so cells such as Name or Size do not refresh
                // through this path.
                case nameof(this.Symbol):
                    OnPropertyChanged(nameof(this.Symbol));
                    break;
                case nameof(this.Comment):
                    OnPropertyChanged(nameof(this.Comment));
                    break;
                default:
                    break;
            }
        }

        private void TextItem_Validating_Symbol(object sender, CancelEventArgs e)
        {
        }
    }
}
