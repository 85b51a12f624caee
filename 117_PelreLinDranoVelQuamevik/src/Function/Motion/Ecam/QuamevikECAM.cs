/*
 * Manages the ECAM node of a tree view and a dictionary of table wrappers, each wrapping one ECam
 * data object held by a component resource and keyed by its tree node's content id. The
 * constructor builds the component resource, dictionary, tree manager and variable manager, and
 * subscribes to the resource's three change events. Adding a new table, importing one, or
 * rebuilding tables on load all go through AddEcamTable, which creates the tree node, the wrapper
 * and its removal subscription. Save writes each table's variable names next to the component XML.
 * Load feeds the component XML back first, then rebuilds tables from the resource's data and
 * restores their variables by matching names. Dispose detaches the handlers and disposes the
 * tables, the tree manager and then the component resource.
 */
#region The namespace that this class used
using PelreLin.DranoVel.CommonComponentAdapter;
using PelreLin.DranoVel.Quamevik.Function.Motion.Ecam.Definition;
using PelreLin.DranoVel.Quamevik.Function.Motion.Ecam.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
#endregion
#region The namespace that this class used for corner
using ECAMComponent = PelreLin.Component.Motion.ECam.Model;
using System.Windows.Input;
#endregion

namespace PelreLin.DranoVel.Quamevik.Function.Motion.Ecam
{
    /// <summary>
    /// ECAM node on treeview
    /// </summary>
    public class QuamevikECAM : QuamevikNodeBase, IContextMenu, IEdit, IDisposable
    {
        #region Public Constant
        /// <summary>
        /// ECAM Node Name
        /// </summary>
        public const string NODE_NAME = "ECAM";

        /// <summary>
        /// Format version
        /// </summary>
        public const string FORMAT_VERSION = "FormatVersion";

        /// <summary>
        /// Current Version
        /// </summary>
        public const string CURRENT_VERSION = "V0.0.0.1";
        #endregion

        #region Protected Constants
        /// <summary>
        /// Load searches every descendant of its input for this element name and hands the first
        /// match to the component resource. Save never writes this name itself, so a saved file
        /// reloads its component data only if ecamComponentResource.SaveXml yields an element with
        /// this name.
        /// </summary>
        public const string Component_NODE_NAME = "PelreLin_Component_ECam";

        /// <summary>
        /// Ecam Xml node name
        /// </summary>
        public const string NODE_NAME_ECAM = "ECAM";

        /// <summary>
        /// Ecam Table Data Xml node name
        /// </summary>
        public const string NODE_NAME_EcamTableData = "EcamTableData";

        /// <summary>
        /// Ecam Table Xml node name
        /// </summary>
        public const string NODE_NAME_EcamTable = "EcamTable";

        /// <summary>
        /// Name
        /// </summary>
        public const string Str_Name = "Name";

        /// <summary>
        /// TableVariableName
        /// </summary>
        public const string Str_TableVariableName = "TableVariableName";

        /// <summary>
        /// TappetVariableName
        /// </summary>
        public const string Str_TappetVariableName = "TappetVariableName";
        #endregion

        #region Private

        /// <summary>
        /// ECAM Resource Object
        /// </summary>
        private IQuamevikECAMResource ecamResource;

        /// <summary>
        /// ECAM Tree(Mother)Node
        /// </summary>
        private PelreLin.DranoVel.UIFramework.Modules.TreeView.ITreeNodeItem ecamMotherNode;

        /// <summary>
        /// ECAM Tree Node Manager
        /// </summary>
        private QuamevikECAMTreeNodeManager ecamTreeManager;

        /// <summary>
        /// ECAM Compile ResourceManager
        /// </summary>
        private QuamevikECAMComponentResource ecamComponentResource;

        /// <summary>
        /// ECAM Mother Node MenuViewModel
        /// </summary>
        private QuamevikECAMMotherNodeMenuViewModel ecamMotherNodeMenuViewModel;

        /// <summary>
        /// ECAM Var Manager
        /// </summary>
        private QuamevikEcamVarManager ecamVarManager;
        #endregion

        #region Properties
        /// <summary>
        /// ECAM Table Dictionary
        /// </summary>
        public Dictionary<object, QuamevikECAMTable> ECAMTableDictionary { get; private set; }
        #endregion

        #region Command definition
        private System.Windows.Input.ICommand addCommand;
        private System.Windows.Input.ICommand importCommand;
        #endregion
        #region Private Field
        /// <summary>
        /// Starts true. CanAdd, CanImport and CanDisable return it, and CanEnable returns its
        /// negation, so exactly one of CanEnable and CanDisable is true at any time. Add and Import
        /// do not check it themselves.
        /// </summary>
        private bool isEnable = true;
        #endregion

        #region Construction
        /// <summary>
        /// ECAM Constructor
        /// </summary>
        /// <param name="ecamResource"></param>
        public QuamevikECAM(IQuamevikECAMResource ecamResource) : base(ecamResource)
        {
            // Stored before Initial runs, because Initial builds both the component resource and
            // the variable manager from this field.
            this.ecamResource = ecamResource;

            Initial();
        }
        #endregion

        #region Method
        /// <summary>
        /// If any step throws, the error is logged and construction carries on. Fields after the
        /// failing step stay null, e.g. a failing component resource constructor leaves
        /// ECAMTableDictionary null.
        /// </summary>
        private void Initial()
        {
            try
            {
                ecamComponentResource = new QuamevikECAMComponentResource(ecamResource);

                // Keys are the ContentId objects of the tree nodes made by the tree manager. The
                // remove and lookup paths depend on this key matching each table's NodeContentId.
                ECAMTableDictionary = new Dictionary<object, QuamevikECAMTable>();
                ecamTreeManager = new QuamevikECAMTreeNodeManager();
                ecamVarManager = new QuamevikEcamVarManager(ecamResource);

                //AddECAM.EventHandler
                ecamComponentResource.ControlPointChangedEvent += ControlPointChanged;
                // Each of these handlers finds the table whose EcamData is the same object as the
                // event argument and forwards the change to it. Dispose detaches all three.
                ecamComponentResource.TappetPointChangedEvent += TappetPointChanged;
                ecamComponentResource.ECamDataPropertyChangedEvent += ECamDataPropertyChanged;
            }
            catch (Exception exp)
            {
                PelreLin.DranoVel.IO.LogService.Error("QUAMEVIK Ecam initial fail " + exp.ToString());
            }
        }

        /// <summary>
        /// Append Tree Nodes
        /// </summary>
        /// <param name="sourceNode"></param>
        public override void AppendTreeNode(PelreLin.DranoVel.UIFramework.Modules.TreeView.ITreeNodeItem sourceNode)
        {
            base.AppendTreeNode(sourceNode);

            // The mother node is created under the supplied source node and then gets a context
            // menu view model built around this instance.
            ecamMotherNode = ecamTreeManager.AppendEcamMotherNode(sourceNode);

            ecamMotherNodeMenuViewModel = new QuamevikECAMMotherNodeMenuViewModel(this);

            ecamMotherNode.ContextMenuViewModel = ecamMotherNodeMenuViewModel;
        }

        /// <summary>
        /// Compile 前最後設定 Tables 資料
        /// </summary>
        public void SetCompileTablesData()
        {
            // Clears the component's modification flag first, then has every table push its cam
            // point and tappet point initial values into their variables. A null or empty
            // dictionary skips the loop.
            ecamComponentResource.SetModificationStatusFalse();

            if (ECAMTableDictionary?.Values?.Any() == true)
            {
                foreach (var ecamtable in ECAMTableDictionary?.Values)
                {
                    ecamtable?.SetCamPointVariableInitialValue();
                    ecamtable?.SetTappetPointVariableInitialValueNDimension(true);
                }
            }
        }

        /// <summary>
        /// 新增 ECAM Table
        /// </summary>
        private void QuamevikEcam_AddNewEcamTable()
        {
            try
            {
                ECAMComponent.IECamData ecamData;
                System.Windows.Forms.Control ctrl;
                // Both out values come from the component resource. On a false result only an
                // error is logged, and no table or tree node is created.
                if (ecamComponentResource.AddECamData(out ecamData, out ctrl))
                {
                    // The loading indicator covers both table creation and opening its view.
                    // AddEcamTable returns null when it fails, and then no view is opened. If
                    // anything here throws, OnLoading(false) is skipped and the outer catch only
                    // logs.
                    ecamComponentResource.BasicUIProvider.OnLoading(true); // "Loading ..." animation.
                    var ecamtable = AddEcamTable(ecamData, ctrl, true);
                    ecamtable?.OpenECAMTableView();
                    ecamComponentResource.BasicUIProvider.OnLoading(false); // Loading ...
                }
                else
                {
                    PelreLin.DranoVel.IO.LogService.Error("QUAMEVIK ECAMComponentResource AddECamData Result is false.");
                }
            }
            catch (Exception exp)
            {
                PelreLin.DranoVel.IO.LogService.Error(exp);
            }
        }

        /// <summary>
        /// Remvoe ECAM Table Node
        /// </summary>
        /// <param name="ecamTable"></param>
        /// <returns></returns>
        private bool RemoveECAMTable(IQuamevikECAMTable ecamTable)
        {
            // Raised through the table's RemoveECAMTableEvent. It returns false when the table's
            // id is not a key, and then does nothing. Otherwise it removes the dictionary entry
            // and the tree node, detaches RemoveECAMData from the table's context menu, and
            // disposes the table.
            bool isSuccessfer = false;

            if (ECAMTableDictionary.ContainsKey(ecamTable.NodeContentId))
            {
                ECAMTableDictionary.Remove(ecamTable.NodeContentId);

                ecamTreeManager.RemoveEcamTableNode(ecamTable.NodeContentId);

                // The as casts expect the adapter and its context menu to be these concrete types.
                // If they are not, the result is null and the next line throws.
                var ecamTableContextMenu = (ecamTable.ECAMAdapter as QuamevikECAMTableAdapter).ContextMenu as QuamevikECAMTableContextMenu;

                ecamTableContextMenu.RemoveECAMDataEvent -= RemoveECAMData;

                ecamTable.Dispose();
                ecamTable = null;

                isSuccessfer = true;
            }

            return isSuccessfer;
        }

        /// <summary>
        /// Add ECAM Table
        /// </summary>
        private QuamevikECAMTable AddEcamTable(ECAMComponent.IECamData ecamData, System.Windows.Forms.Control ctrl = null, bool isNewTable = false, bool isRecovered = false)
        {
            QuamevikECAMTable quamevikECAMTable = null;

            try
            {
                // The tree node is labeled with the data's identifier name. isNewTable is passed
                // on to the tree manager, and isRecovered is true only on the Load path.
                var ecamTableNode = ecamTreeManager.AppendEcamTableNode(ecamData.IdentifierName.RString, isNewTable);

                quamevikECAMTable = new QuamevikECAMTable(ecamResource, ecamTableNode, ecamComponentResource, ecamVarManager, ecamData, ctrl, isRecovered);

                quamevikECAMTable.RemoveECAMTableEvent += RemoveECAMTable;

                // Any exception in this block is swallowed. If Add throws, for example on a
                // duplicate ContentId, the wrapper already built and subscribed is still returned
                // but is not stored in the dictionary.
                ECAMTableDictionary.Add(ecamTableNode.ContentId, quamevikECAMTable);
            }
            catch (Exception)
            {
            }

            return quamevikECAMTable;
        }

        /// <summary>
        /// 移除 ECAM Table.
        /// </summary>
        /// <param name="ecamData"></param>
        /// <returns></returns>
        private bool RemoveECAMData(ECAMComponent.IECamData ecamData)
        {
            bool isSuccess = false;
            try
            {
                // The lookup compares EcamData by reference. When no table matches, ecamTable is
                // null, the next line throws, and the empty catch makes the method return false.
                IQuamevikECAMTable ecamTable = ECAMTableDictionary.Values.Where(x => x.EcamData == ecamData).FirstOrDefault();

                if (ECAMTableDictionary.ContainsKey(ecamTable.NodeContentId))
                {
                    ECAMTableDictionary.Remove(ecamTable.NodeContentId);

                    ecamTreeManager.RemoveEcamTableNode(ecamTable.NodeContentId);

                    // This does the same cleanup as RemoveECAMTable, reached through the data
                    // object instead of the table.
                    var ecamTableContextMenu = (ecamTable.ECAMAdapter as QuamevikECAMTableAdapter).ContextMenu as QuamevikECAMTableContextMenu;

                    ecamTableContextMenu.RemoveECAMDataEvent -= RemoveECAMData;

                    ecamTable.Dispose();
                    ecamTable = null;

                    isSuccess = true;
                }
            }
            catch (Exception)
            {
            }
            return isSuccess;
        }
        #endregion Method
        /// <summary>
        /// 檢查目前是否allow到外部執行.
        /// </summary>
        private bool CanAddExecute()
        {
            return true;
        }
        /// <summary>
        /// 執行Add.
        /// </summary>
        private void AddEcamTableExecute()
        {
            this.QuamevikEcam_AddNewEcamTable();
        }
        /// <summary>
        /// 檢查目前是否allow到外部執行.
        /// </summary>
        private bool CanImportExecute()
        {
            return true;
        }
        /// <summary>
        /// 執行Import
        /// </summary>
        private bool ImportExistingTable()
        {
            // Relies on the import appending the new data at the end of GetECAMDatas, because the
            // last entry is taken as the imported table. Both the import returning true and a
            // non-null last entry are needed before a table is added.
            bool result = false;
            try
            {
                //執行Import
                result = ecamComponentResource.ImportExistECamTable();
                //指定最後一筆為資料，目前暫不檢查object的有效性.
                ECAMComponent.IECamData ecamData = ecamComponentResource.GetECAMDatas().LastOrDefault();
                if (result && ecamData != null)
                {
                    ecamComponentResource.BasicUIProvider.OnLoading(true);
                    // Created as a new table with no control. Unlike the add path, no table view
                    // is opened afterwards.
                    var ecamtable = AddEcamTable(ecamData, null, true);
                    ecamComponentResource.BasicUIProvider.OnLoading(false);
                    result = true;
                }
                else
                {
                    result = false;
                }
            }
            catch (Exception)
            {

            }
            return result;
        }
        /// <summary>
        /// 執行Import
        /// </summary>
        private void ImportExistingEcamTableExecute()
        {
            this.ImportExistingTable();
        }
        /// <summary>
        /// 内部更改訊息
        /// </summary>
        private bool ECamDataPropertyChanged(ECAMComponent.IECamData ecamData)
        {
            bool isSuccess = false;

            // When no table wraps this data object, the method returns false and nothing else
            // happens.
            var ecamTable = ECAMTableDictionary.Values.Where(x => x.EcamData == ecamData).FirstOrDefault();

            if (ecamTable != null)
            {
                isSuccess = ecamTable.ECamDataPropertyChange();
            }

            return isSuccess;
        }
        /// <summary>
        /// 内部更改訊息
        /// </summary>
        private bool TappetPointChanged(ECAMComponent.IECamData ecamData)
        {
            bool isSuccess = false;

            var ecamTable = ECAMTableDictionary.Values.Where(x => x.EcamData == ecamData).FirstOrDefault();

            if (ecamTable != null)
            {
                isSuccess = ecamTable.TappetPointsChange();
                // After the points change, the tappet variable's initial values are pushed again
                // with the same flag SetCompileTablesData uses. The return value reflects only
                // TappetPointsChange.
                ecamTable.SetTappetPointVariableInitialValueNDimension(true);
            }

            return isSuccess;
        }
        /// <summary>
        /// 内部更改訊息
        /// </summary>
        private bool ControlPointChanged(ECAMComponent.IECamData ecamData)
        {
            bool isSuccess = false;

            var ecamTable = ECAMTableDictionary.Values.Where(x => x.EcamData == ecamData).FirstOrDefault();

            if (ecamTable != null)
            {
                isSuccess = ecamTable.ControlPointsChange();
                // Cam point variable initial values are refreshed after the control points change.
                // The return value reflects only ControlPointsChange.
                ecamTable.SetCamPointVariableInitialValue();
            }

            return isSuccess;
        }
        #region Implementation of IContextMenu
        /// <summary>
        /// Implementation of IContextMenu
        /// </summary>
        public void Add()
        {
            //Add ECAM
            QuamevikEcam_AddNewEcamTable();
        }
        /// <summary>
        /// Implementation of IContextMenu
        /// </summary>
        /// <returns></returns>
        public bool CanAdd()
        {
            // Add and Import are offered only while the node is enabled.
            return this.isEnable;
        }
        /// <summary>
        /// Implementation of IContextMenu
        /// </summary>
        public void ShowProperty()
        {

        }
        /// <summary>
        /// Implementation of IContextMenu
        /// </summary>
        /// <returns></returns>
        public bool CanShowProperty()
        {
            // No property view exists for this node, so ShowProperty is an empty body.
            return false;
        }
        #endregion
        #region Implementation of IEdit
        /// <summary>
        /// Implementation of IEdit
        /// </summary>
        public void Import()
        {
            //Improt ECAM
            this.ImportExistingTable();
        }
        /// <summary>
        /// Implementation of IEdit
        /// </summary>
        /// <returns></returns>
        public bool CanImport()
        {
            return this.isEnable;
        }
        /// <summary>
        /// Implementation of IEdit
        /// </summary>
        public void Export()
        { }
        /// <summary>
        /// Implementation of IEdit
        /// </summary>
        /// <returns></returns>
        public bool CanExport()
        {
            return false;
        }
        #region IEdit
        /// <summary>
        /// Clipboard, delete and undo/redo are not supported on this node. Every Can method returns
        /// false and every action is empty.
        /// </summary>
        public bool CanCopy()
        {
            return false;
        }
        public void Copy()
        {
        }
        public bool CanDelete()
        {
            return false;
        }
        public void Delete()
        {
        }
        public bool CanCut()
        {
            return false;
        }
        public void Cut()
        {
        }
        public bool CanPaste()
        {
            return false;
        }
        public void Paste()
        {
        }
        public void Redo()
        {
        }
        public bool CanRedo()
        {
            return false;
        }
        public void Undo()
        {
        }
        public bool CanUndo()
        {
            return false;
        }
        #endregion
        #endregion
        #region Implementation of Action
        /// <summary>
        /// Sets the flag, then enables the tree node and each table. Disable mirrors this in the
        /// same order.
        /// </summary>
        public void Enable()
        {
            this.isEnable = true;
            this.ecamTreeManager.EnableECAMNode();
            if (this.ECAMTableDictionary?.Values?.Any() == true)
            {
                foreach (var item in ECAMTableDictionary.Values)
                {
                    item.Enable();
                }
            }
        }
        /// <summary>
        /// Implementation of Action
        /// </summary>
        /// <returns></returns>
        public bool CanEnable()
        {
            // Enable is offered only while the node is disabled.
            return (!this.isEnable);
        }
        /// <summary>
        /// Implementation of Action
        /// </summary>
        public void Disable()
        {
            this.isEnable = false;
            this.ecamTreeManager.DisableECAMNode();
            if (this.ECAMTableDictionary?.Values?.Any() == true)
            {
                foreach (var item in ECAMTableDictionary.Values)
                {
                    item.Disable();
                }
            }
        }
        /// <summary>
        /// Implementation of Action
        /// </summary>
        /// <returns></returns>
        public bool CanDisable()
        {
            return this.isEnable;
        }
        #endregion
        #region Implementation of Dispose
        /// <summary>
        /// Dispose order: base first, then the event handlers are detached so no change reaches
        /// disposed tables, then the tables, then the tree manager. The component resource goes
        /// last because every table was built with it. Fields set to null make a repeat call skip
        /// those blocks, but base.Dispose runs again.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            if (ecamComponentResource != null)
            {
                ecamComponentResource.ControlPointChangedEvent -= ControlPointChanged;
                ecamComponentResource.TappetPointChangedEvent -= TappetPointChanged;
                ecamComponentResource.ECamDataPropertyChangedEvent -= ECamDataPropertyChanged;
            }

            if (ECAMTableDictionary?.Any() == true)
            {
                // The loop only reads the dictionary and does not change it, so enumerating Keys
                // is valid. Clearing happens after the loop. An empty dictionary is left in place
                // and not set to null.
                foreach (var keyObj in ECAMTableDictionary.Keys)
                {
                    var ecamTableContextMenu = (ECAMTableDictionary[keyObj].ECAMAdapter as QuamevikECAMTableAdapter).ContextMenu as QuamevikECAMTableContextMenu;
                    ecamTableContextMenu.RemoveECAMDataEvent -= RemoveECAMData;

                    ECAMTableDictionary[keyObj].Dispose();
                }

                ECAMTableDictionary.Clear();
                ECAMTableDictionary = null;
            }

            if (ecamTreeManager != null)
            {
                ecamTreeManager.Dispose();
                ecamTreeManager = null;
            }

            if (ecamComponentResource != null)
            {
                ecamComponentResource.Dispose();
                ecamComponentResource = null;
            }
        }
        #endregion
        #region Save Load
        /// <summary>
        /// 儲存Xml檔案.
        /// </summary>
        /// <param name="srcXml"></param>
        /// <returns></returns>
        public bool Save(System.Xml.Linq.XElement srcXml)
        {
            bool isSuccessflly = false;

            // The saved shape is an ECAM element that holds an EcamTableData element followed by
            // the component's own XML, appended as a new child of srcXml.
            System.Xml.Linq.XElement ecamNode = new XElement(NODE_NAME);

            System.Xml.Linq.XElement ecamTabletData = SaveEcamsVariableData();

            System.Xml.Linq.XElement commonContainer = ecamComponentResource.SaveXml();

            ecamNode.Add(ecamTabletData);
            ecamNode.Add(commonContainer);

            srcXml.Add(ecamNode);

            // After a save, the component is marked unmodified.
            ecamComponentResource.SetModificationStatusFalse();

            return isSuccessflly;
        }

        /// <summary>
        /// 儲存 Ecams Variable 資料
        /// </summary>
        /// <returns></returns>
        private XElement SaveEcamsVariableData()
        {
            // Writes one EcamTable element per table with Name, TableVariableName and
            // TappetVariableName attributes. With XLinq, SetAttributeValue with a null value
            // leaves the attribute out, so a table without a tappet variable has no
            // TappetVariableName. An exception is swallowed, and the elements written so far are
            // returned.
            XElement ecamTableDatasNode = new XElement(NODE_NAME_EcamTableData);
            
            try
            {
                if (ECAMTableDictionary?.Any() == true)
                {
                    foreach (var ecamTable in ECAMTableDictionary.Values)
                    {
                        var ecamTableNode = new XElement(NODE_NAME_EcamTable);

                        {
                            var ecamTableName = ecamTable?.EcamData?.IdentifierName?.RString;

                            ecamTableNode.SetAttributeValue(Str_Name, ecamTableName);

                            ecamTableNode.SetAttributeValue(Str_TableVariableName, ecamTable?.TableVariable?.Name);

                            ecamTableNode.SetAttributeValue(Str_TappetVariableName, ecamTable?.TappetVariable?.Name);

                            ecamTableDatasNode.Add(ecamTableNode);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return ecamTableDatasNode;
        }
        /// <summary>
        /// 讀取XmL檔案.
        /// </summary>
        /// <param name="srcXml"></param>
        /// <returns></returns>
        public bool Load(System.Xml.Linq.XElement srcXml)
        {
            bool isSuccessfully = false;

            // Descendants searches the whole subtree and takes the first match in document order.
            // srcXml can therefore be the ECAM element or any ancestor of it.
            var componentNode = srcXml?.Descendants(Component_NODE_NAME)?.FirstOrDefault();

            if (componentNode != null)
            {
                // The component must load before RecoverECAMDatas runs, because the tables are
                // rebuilt from the data the component holds.
                ecamComponentResource.LoadXml(componentNode);
            }

            var ecamtableDatasNode = srcXml?.Descendants(NODE_NAME_EcamTableData)?.FirstOrDefault();
            // When no EcamTableData element exists, null is passed. Tables are still rebuilt, but
            // no variable data is restored.
            RecoverECAMDatas(ecamtableDatasNode);

            return isSuccessfully;
        }
        /// <summary>
        /// Recover ECAMDatas
        /// </summary>
        /// <param name="srcXml"></param>
        private void RecoverECAMDatas(XElement srcXml)
        {
            var ecamDatas = ecamComponentResource.GetECAMDatas();

            if (ecamDatas != null
                && ecamDatas.Any() == true)
            {
                foreach (var ecamData in ecamDatas)
                {
                    // Rebuilt tables are not marked new, and they are flagged as recovered. Tables
                    // already in the dictionary stay, and these are added next to them.
                    AddEcamTable(ecamData, null, false, true);
                }
            }

            if (srcXml != null)
            {
                // 設定變數內容.
                var ecamTableNodes = srcXml.Descendants(NODE_NAME_EcamTable);

                foreach (var tableXml in ecamTableNodes)
                {
                    // Matches by identifier name text, e.g. an element with Name="Cam1" goes to
                    // the table whose IdentifierName.RString is "Cam1". If names repeat, the first
                    // table in dictionary order is chosen. Elements with no matching table are
                    // ignored.
                    var ecamTable = ECAMTableDictionary.Values.Where(x => (x.EcamData?.IdentifierName?.RString == tableXml?.Attribute(Str_Name)?.Value))?.FirstOrDefault();

                    if (ecamTable != null)
                    {
                        ecamTable.RestorVariableData(tableXml);
                    }
                }
            }
        }
        #endregion Save Load
    }
}
