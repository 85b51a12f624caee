/*
 * View model for an SFC transition drawn as a 90 by 60 box, kept in two-way step with a
 * TransitionGraphObject and its Condition. Changes to its own Position, Priority and Name are
 * written into the graph object. A replaced Condition, or a changed condition Reference, flows
 * back into Name. Link events on the input connector add or clear the graph object's incoming
 * connection point, and OnValid checks the name through the OnValidName hook. OnDispose detaches
 * every handler it attached and drops its references.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using PelreLin.DranoVel.Programming.GraphicLangModel.Definition;
using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using PelreLin.DranoVel.Programming.Project.GraphObject.SFC;
using PelreLin.DranoVel.Programming.Utility.Function;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public class TransitionViewModel : SFCItemViewModelBase, ISFCMonitorItem
    {        
        private TransitionGraphObject transitionGraphObject = null;
        private Condition conditionObject = null;

        public override double PointOffset { get => pointOffset; protected set => pointOffset = value; }

        private double pointOffset = 45;

        public override double UIWidth { get; set; } = 90;
        public override double UIHeight { get; set; } = 60;

        public int Priority
        {
            get
            {
                return GetProperty(() => Priority);
            }
            set
            {
                SetProperty(() => Priority, value);
            }
        }

        /// <summary>
        /// With no transition object, a new graph object is built from this view model's defaults
        /// (position, size, Priority, ID) plus a Condition named after name. Otherwise the given
        /// object is adopted, and its priority, ID, condition and position are copied in.
        /// </summary>
        public TransitionViewModel(string name = null, TransitionGraphObject transitionObject = null) : base(name)
        {
            if (transitionObject == null)
            {
                if (conditionObject == null)
                {
                    conditionObject = new Condition(name);
                }

                transitionGraphObject = new TransitionGraphObject(0)
                {
                    GraphPosition = new Position((int)Position.X, (int)Position.Y),
                    Width = (int)this.UIWidth,
                    Height = (int)this.UIHeight,
                    Priority = Priority,
                    Condition = conditionObject,
                    GlobalId = ID,
                };
            }
            else
            {
                transitionGraphObject = transitionObject;
                // These assignments run before TransitionViewModel_PropertyChanged is attached
                // near the end of the constructor, so copying values in does not write them
                // straight back to the graph object.
                Priority = transitionObject.Priority;
                ID = transitionGraphObject.GlobalId;
                conditionObject = transitionObject.Condition;
                SetPosition(transitionObject.GraphPosition.X, transitionObject.GraphPosition.Y);
            }

            transitionGraphObject.PropertyChanged += TransitionGraphObject_PropertyChanged;
            if (conditionObject != null)
                conditionObject.PropertyChanged += ConditionObject_PropertyChanged;
            // Attached only after transitionGraphObject and conditionObject are set, since the
            // handler writes into both.
            PropertyChanged += TransitionViewModel_PropertyChanged;
            BorderWidth = UIWidth;
            BorderHeight = UIHeight;
              // Connector position is a fraction of the width: 45 / 90 = 0.5, which centers both
              // connectors. Changing UIWidth without pointOffset moves them off center.
              var offset = pointOffset / UIWidth;
            connectorIn = new SFCConnectorIn(this, offset, 0);
            connectorIn.PropertyChanged += Connector_PropertyChanged;
            connectorOut = new SFCConnectorOut(this, offset,1);
     
        }

        /// <summary>
        /// Copies a new condition Reference into Name. Setting Name writes it back into Reference
        /// through TransitionViewModel_PropertyChanged, so the inequality check is what stops the
        /// two from repeating each other.
        /// </summary>
        private void ConditionObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Reference")
            {
                if (Name != conditionObject.Reference)
                {
                    Name = conditionObject.Reference;
                }
            }
        }

        /// <summary>
        /// When the graph object gets a different Condition, the Reference listener moves from the
        /// old condition to the new one, so only the current condition updates Name. A null
        /// condition just drops the listener.
        /// </summary>
        private void TransitionGraphObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Condition")
            {
                if (transitionGraphObject.Condition != conditionObject)
                {
                    if (conditionObject != null)
                    {
                        conditionObject.PropertyChanged -= ConditionObject_PropertyChanged;
                    }
                    conditionObject = transitionGraphObject.Condition;
                    if (conditionObject != null)
                    {
                        conditionObject.PropertyChanged += ConditionObject_PropertyChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Pushes view model edits into the graph object. Position is cast to int, so 12.7 becomes
        /// 12.
        /// </summary>
        private void TransitionViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Position")
            {
                if (this.transitionGraphObject != null)
                {
                    this.transitionGraphObject.GraphPosition = new Position((int)Position.X, (int)Position.Y);
                }
            }
            else if (e.PropertyName == "Priority")
            {
                if (transitionGraphObject != null)
                {
                    this.transitionGraphObject.Priority = Priority;
                }
            }
            else if (e.PropertyName == "Name")
            {
                // A name change either creates the condition or updates its Reference. The graph
                // object is then pointed at it only if it does not already hold an equal
                // condition, which avoids reassigning the same one.
                if (conditionObject == null)
                {
                    conditionObject = new Condition(Name);
                }
                else
                {
                    conditionObject.Reference = Name;
                }
               
                if (transitionGraphObject != null) 
                {
                    if (!conditionObject.Equals(transitionGraphObject.Condition))
                        transitionGraphObject.Condition = conditionObject;
                }
            }
        }


        private void Connector_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Link events that arrive while the item is closing are ignored, so tearing down the
            // diagram leaves the graph object's connections as they were.
            if (this.IsClosing)
                return;
            if (e.PropertyName == "AddLinkSourceData")
            {
                // An existing connection point is kept, so only the first added link creates one,
                // using the ID from GetConnectItmeID.
                if (this.transitionGraphObject.ConnectionIn == null)
                {
                    ConnectionPointIn transitionConnectionIn = new ConnectionPointIn();
                    transitionConnectionIn.GlobalId = GetConnectItmeID(ConnectPointType.In);
                    this.transitionGraphObject.ConnectionIn = transitionConnectionIn;
                }
            }
            else if (e.PropertyName == "RemoveLinkSourceData")
            {
                this.transitionGraphObject.ConnectionIn = null;
            }
        }

        /// <summary>
        /// Returns CheckResult.Success as text when the name passes, otherwise a localized message
        /// or the check's own error text. The name is first normalized with NormalizeIspAddress,
        /// then OnValidName fills args with what it is: address, step variable, keyword or register
        /// address. Names with a dot that are not first-layer register addresses pass without
        /// further checks, as do names containing '['. A null name goes through the checks.
        /// </summary>
        protected override string OnValid()
        {
            string result = CheckResult.Success.ToString();
            string txtTmp = Name;
            if (txtTmp != null)
                txtTmp = NormalizeUtility.NormalizeIspAddress(txtTmp);

            SFCItemNameValidEventArgs args = new SFCItemNameValidEventArgs(txtTmp);
            OnValidName(args);
            if (txtTmp == null || !txtTmp.Contains(".") || args.IsFirstLayerRegisterAddress)
            {
                if (txtTmp == null || !txtTmp.Contains("["))
                {
                    if (args.IsAddress)
                    {
                        if (args.IsStepVar)
                        {
                            result = UIFrameworkManager.LanguageManager.GetString("PRG_VAR_SPECIAL_CHARACTERS_VIOLATION");
                        }
                        else if (args.IsFirstLayerRegisterAddress && !args.IsAddress)
                        {
                            result = UIFrameworkManager.LanguageManager.GetString("HWC_IOMAP_STR_ADDRESS_ILLEGAL");
                        }
                        else if (!args.IsAddress && args.Location != null)
                        {
                            result = UIFrameworkManager.LanguageManager.GetString("HWC_IOMAP_STR_ADDRESS_ILLEGAL");
                        }
                        else if (!args.IsNotKeyWord && !args.IsAddress)
                        {
                            result = UIFrameworkManager.LanguageManager.GetString("PRG_WARNING_USE_KEYWORD");
                        }
                    }
                    else if (args.IsFirstLayerRegisterAddress && !args.IsAddress)
                    {
                        result = UIFrameworkManager.LanguageManager.GetString("HWC_IOMAP_STR_ADDRESS_ILLEGAL");
                    }
                    else if (!args.IsAddress && args.ErrorContent != null && args.IsNeedVarName)
                    {
                        result = args.ErrorContent;
                    }
                    else if (!args.IsNotKeyWord)
                    {
                        result = UIFrameworkManager.LanguageManager.GetString("PRG_WARNING_USE_KEYWORD");
                    }
                }
            }

            return result;
        }


        #region 地址检查方法
        List<string> GetSplitMemberNames(string prefix)
        {
            string[] Separators = new string[] { "." };
            List<string> prefixList = prefix?.Split(Separators, StringSplitOptions.None).ToList();
            return prefixList;
        }
        #endregion
        #region ISFCItem接口实现
               
        public override ItemType SFCItemType
        {
            get
            {
                return ItemType.Transition;
            }
        }

        public override IXMLObject GraphObject
        {
            get
            {
                return transitionGraphObject;
            }
        }
        #endregion

        /// <summary>
        /// Detaches the handlers attached in the constructor and in condition swaps, then clears
        /// the references before the base dispose. After this, the graph object and condition no
        /// longer hold this view model through their events.
        /// </summary>
        protected override void OnDispose()
        {
            this.PropertyChanged -= TransitionViewModel_PropertyChanged;
            if (connectorIn != null)
            {
                connectorIn.PropertyChanged -= Connector_PropertyChanged;
                this.connectorIn = null;
            }
            if (conditionObject != null)
            {
                this.conditionObject.PropertyChanged -= ConditionObject_PropertyChanged;
                conditionObject = null;
            }
            if (transitionGraphObject != null)
            {
                this.transitionGraphObject.PropertyChanged -= TransitionGraphObject_PropertyChanged;
                transitionGraphObject = null;
            }
            connectorOut = null;
         
            base.OnDispose();
        }
    }
}
