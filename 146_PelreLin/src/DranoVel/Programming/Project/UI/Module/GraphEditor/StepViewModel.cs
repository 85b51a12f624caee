using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.GraphObject.Common;
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using PelreLin.DranoVel.Programming.Project.GraphObject.SFC;
using PelreLin.DranoVel.Programming.Utility.Xml;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// SFC step. It mirrors name, position and the initial flag into a Step graph object, and
    /// holds the step's actions; the actions' graph objects live in an ActionBlock joined to the
    /// step, which exists only while the step has actions.
    /// </summary>
    public class StepViewModel : SFCItemViewModelBase, ISFCMonitorItemTime
    {
        private Step stepGraphObject;
        private bool isExpand = true;
        private ActionAdapterItem selectRow;
        private string runningTime;

        public StepViewModel(string name = null, Step stepObject = null) : base(name)
        {
            if (stepObject == null)
            {
                stepGraphObject = new Step(0, name)
                {
                    GraphPosition = new Position((int)Position.X, (int)Position.Y),
                    Width = (int)UIWidth,
                    Height = (int)UIHeight,
                    GlobalId = ID,
                };
            }
            else
            {
                stepGraphObject = stepObject;
                ID = stepObject.GlobalId;
                SetPosition(stepObject.GraphPosition.X, stepObject.GraphPosition.Y);
                IsInitalStep = stepObject.InitialStep;
            }

            PropertyChanged += StepViewModel_PropertyChanged;
            var offset = PointOffset / UIWidth;
            connectorIn = new SFCConnectorIn(this, offset, 0);
            connectorIn.PropertyChanged += Connector_PropertyChanged;
            connectorOut = new SFCConnectorOut(this, offset, 1);
        }

        #region events
        /// <summary>Asks the canvas to add a new action (the add-action dialog).</summary>
        public event Action AddNewActionEvent;

        /// <summary>Asks whether the action with this id exists in the POU.</summary>
        public event Func<Guid, bool> CheckActionExistEvent;

        /// <summary>Asks the canvas for a new action item of the POU's action with this id.</summary>
        public event Func<Guid, ActionAdapterItem> GetActionAdapterItemEvent;

        /// <summary>The step's ActionBlock was made (Add) or dropped (Remove): the sheet adds or removes it.</summary>
        public event Action<ActionBlock, SFCItemChangedAction> UpdateActionBlockObject;

        public event Action StepLostFocusEvent;

        public event Action<ISFCCommon, bool> UpdateIsFoundItemEvent;

        /// <summary>The view reports where an action row is drawn.</summary>
        public event Action<ActionItemUIPosition> GetAcitonItemUIPosition;

        /// <summary>The view fits its action grid's columns.</summary>
        public event Action UpdateColumnsWidth;

        public event Action SetButtonLostFocus;
        #endregion

        /// <summary>The step's actions, in the order they run.</summary>
        public ObservableCollection<ActionAdapterItem> ActionItems { get; } = new ObservableCollection<ActionAdapterItem>();

        /// <summary>The graph object holding the actions; null while the step has none.</summary>
        public ActionBlock ActionBlock { get; private set; }

        public bool HasActionItem => ActionItems.Any();

        public bool IsInitalStep
        {
            get => GetProperty(() => IsInitalStep);
            private set => SetProperty(() => IsInitalStep, value);
        }

        /// <summary>Whether the action grid is shown.</summary>
        public bool IsExpand
        {
            get => isExpand;
            set => SetProperty(ref isExpand, value, "IsExpand");
        }

        public ActionAdapterItem SelectRow
        {
            get => selectRow;
            set => SetProperty(ref selectRow, value, "SelectRow");
        }

        /// <summary>Set by a double click that the view handles once.</summary>
        public bool IsRaiseDoubleClick { get; set; }

        public string RunningTime
        {
            get => runningTime;
            set => SetProperty(ref runningTime, value, "RunningTime");
        }

        public void SetInitalStep(bool isInital)
        {
            IsInitalStep = isInital;
            if (stepGraphObject != null)
            {
                stepGraphObject.InitialStep = isInital;
            }
        }

        /// <summary>Takes the ActionBlock a loaded sheet holds for this step.</summary>
        public void SetActionBlock(ActionBlock block)
        {
            ActionBlock = block;
        }

        /// <summary>
        /// Adds an action at the end. On load (isInit) its graph object is already in the block;
        /// an edit goes through the undo manager.
        /// </summary>
        public void AddActionItem(ActionAdapterItem item, bool isInit)
        {
            if (isInit || undoActionManager == null)
            {
                AddItem(item, -1, !isInit);
            }
            else
            {
                undoActionManager.RecordAction(new AddSFCActionItemUndoableAction(this, item));
            }
        }

        public void RemoveActionItem(ActionAdapterItem item)
        {
            if (undoActionManager == null)
            {
                RemoveItem(item);
            }
            else
            {
                undoActionManager.RecordAction(new DelActionItemUndoableAction(this, item));
            }
        }

        /// <summary>Inserts the action at the index (-1: at the end) and its graph object into the block.</summary>
        public void AddItem(ActionAdapterItem item, int index = -1)
        {
            AddItem(item, index, true);
        }

        private void AddItem(ActionAdapterItem item, int index, bool addToBlock)
        {
            if (item == null || ActionItems.Contains(item))
            {
                return;
            }

            item.ParentObject = this;
            if (index < 0 || index > ActionItems.Count)
            {
                ActionItems.Add(item);
            }
            else
            {
                ActionItems.Insert(index, item);
            }

            if (addToBlock)
            {
                if (ActionBlock == null)
                {
                    ActionBlock = new ActionBlock(0) { ConnectionIn = new ConnectionPointIn { GlobalId = ID } };
                    UpdateActionBlockObject?.Invoke(ActionBlock, SFCItemChangedAction.Add);
                }
                ActionBlock.AddAction(item.GraphObject as ActionGraphObject);
            }
            RaisePropertyChanged("HasActionItem");
        }

        /// <summary>Takes the action and its graph object out; the block goes when its last action does.</summary>
        public void RemoveItem(ActionAdapterItem item)
        {
            if (!ActionItems.Remove(item))
            {
                return;
            }

            if (ActionBlock != null)
            {
                ActionBlock.RemoveAction(item.GraphObject as ActionGraphObject);
                if (!ActionItems.Any())
                {
                    UpdateActionBlockObject?.Invoke(ActionBlock, SFCItemChangedAction.Remove);
                    ActionBlock = null;
                }
            }
            if (SelectRow == item)
            {
                SelectRow = null;
            }
            RaisePropertyChanged("HasActionItem");
        }

        /// <summary>Drops the actions of a name (the action was deleted from the POU).</summary>
        public void RemoveActionByName(string name)
        {
            foreach (var item in ActionItems.Where(a => a.Name == name).ToList())
            {
                RemoveItem(item);
            }
        }

        public bool OnCheckActionExist(Guid actionId) => CheckActionExistEvent?.Invoke(actionId) ?? false;

        /// <summary>An action dragged from the project tree onto the step.</summary>
        public void TreeDragDropAddAction(Guid actionId)
        {
            ActionAdapterItem item = GetActionAdapterItemEvent?.Invoke(actionId);
            if (item != null)
            {
                AddActionItem(item, false);
            }
        }

        public void OnAddNewAction() => AddNewActionEvent?.Invoke();

        public void ActionFocus() => UpdateIsFoundItemEvent?.Invoke(this, true);

        public void SetActionGridLostFocus(object sender)
        {
            SelectRow = null;
            SetButtonLostFocus?.Invoke();
            StepLostFocusEvent?.Invoke();
        }

        /// <summary>The language changed: the view fits its columns to the new texts.</summary>
        public void Layout_CurrentDocumentChanged(object sender, EventArgs e) => UpdateColumnsWidth?.Invoke();

        public ActionItemUIPosition GetActionItemPosition(ActionAdapterItem item)
        {
            var position = new ActionItemUIPosition(item);
            GetAcitonItemUIPosition?.Invoke(position);
            return position;
        }

        private void StepViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (stepGraphObject == null)
            {
                return;
            }
            if (e.PropertyName == "Position")
            {
                stepGraphObject.GraphPosition = new Position((int)Position.X, (int)Position.Y);
            }
            else if (e.PropertyName == "Name")
            {
                stepGraphObject.Name = Name;
            }
        }

        private void Connector_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (IsClosing)
                return;
            if (e.PropertyName == "AddLinkSourceData")
            {
                if (stepGraphObject.ConnectionIn == null)
                {
                    stepGraphObject.ConnectionIn = new ConnectionPointIn { GlobalId = GetConnectItmeID(ConnectPointType.In) };
                }
            }
            else if (e.PropertyName == "RemoveLinkSourceData")
            {
                stepGraphObject.ConnectionIn = null;
            }
        }

        public override ItemType SFCItemType => ItemType.Step;

        public override IXMLObject GraphObject => stepGraphObject;

        protected override void OnDispose()
        {
            PropertyChanged -= StepViewModel_PropertyChanged;
            if (connectorIn != null)
            {
                connectorIn.PropertyChanged -= Connector_PropertyChanged;
                connectorIn = null;
            }
            connectorOut = null;
            stepGraphObject = null;
            base.OnDispose();
        }
    }
}
