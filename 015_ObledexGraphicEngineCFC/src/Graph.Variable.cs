/*
 * Base for graphics of variable objects that can carry monitoring boxes. The MonitoringRect
 * objects sit in an observable list, and adding or removing items there calls the abstract hooks
 * through which derived classes create or drop the matching monitoring graphics.
 * UpdateMonitoringAddOn fills or refreshes that list from a device name while monitoring display
 * is on, and empties it otherwise. Turning the display setting off also empties the list. Derived
 * classes additionally handle changes to the decimal-place display setting.
 */
namespace Obledex.GraphicEngine.CFC
{
    using Obledex.GraphicEngine.CFC.Utilities;
    using SolsaVel.Common.Utility;
    using SolsaVel.Programming.CFC;
    using SolsaVel.Programming.CFC.Command;
    using SolsaVel.Programming.CFC.GraphicObject;
    using SolsaVel.Programming.CFC.UndoManager;
    using SolsaVel.Programming.MultiLanguage;
    using Dalssoft.DiagramNet;
    using System;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;

    namespace UiComponent
    {
        public abstract class CAVVariableGraphic : CAVGraphicBase
        {
            protected static readonly Font _expressionFont = new Font(FontPattern.CanvasFont, 12F, FontStyle.Regular, FontPattern.CanvasGraphicFormat);
            private IBaseGraphObject varObject;
            private ObservableCollection<MonitoringRect> monitoringRectList = new ObservableCollection<MonitoringRect>();

            protected CAVVariableGraphic(IBaseGraphObject varObj, GraphicParameters gParam, bool isDrawDropShadow,
                IUndoListAdd undoListAdd, IGraphicParent canvas)
            : base(varObj.GraphPosition.X, varObj.GraphPosition.Y, varObj.Width, varObj.Height, gParam, isDrawDropShadow, undoListAdd, canvas )
            {
                this.varObject = varObj;
                this.DrawSequence = GraphicDisplaySequence.VarCCGraphic;

                SetExternalPenSource(GetRectPen);
                SetExternalBrushSource(GetBgBrush);

                // Handlers on the shared display settings and on the list are attached only when a
                // graph object is present.
                if (this.varObject != null)
                {
                    this._gParam.DisplayDecimalPlace.PropertyChanged += DisplayDecimalPlaceChanged;
                    this._gParam.DisplayMonitoringRect.PropertyChanged += this.DisplayMonitoringGraphic;
                    this.MonitoringRectList.CollectionChanged += this.MonitoringRectListChanged;
                }
            }

            public override IBaseGraphObject GraphObject
            {
                get { return this.varObject; }
            }

            protected ObservableCollection<MonitoringRect> MonitoringRectList
            {
                get { return this.monitoringRectList; }
            }

            public override void Dispose()
            {
                this._gParam.DisplayDecimalPlace.PropertyChanged -= DisplayDecimalPlaceChanged;
                this._gParam.DisplayMonitoringRect.PropertyChanged -= this.DisplayMonitoringGraphic;
                this.MonitoringRectList.CollectionChanged -= MonitoringRectListChanged;
                base.Dispose();
            }

            internal void UpdateMonitoringAddOn(string monitoringRealDev)
            {
                // Monitoring boxes are kept only while the display setting is on and a device name
                // is given; otherwise all of them are removed.
                if (this._gParam.DisplayMonitoringRect.Value.Equals(true) && !string.IsNullOrEmpty(monitoringRealDev))
                {
                    IGraphObjWithMonitoringRect owner = this.GraphObject as IGraphObjWithMonitoringRect;
                    if (owner == null) return;
                    // An owner with neither on/off nor value capability leaves the list as it is.
                    if (!owner.CanSetOnOff.Equals(MonitorAttribute.None) || !owner.CanSetValue.Equals(MonitorAttribute.None))
                    {
                        // The first call creates a single MonitoringRect; adding it raises the
                        // list handler, which builds its graphic and assigns its owner.
                        if (this.monitoringRectList.Count == 0)
                        {
                            MonitoringRect monitorAddOn = new MonitoringRect();
                            monitorAddOn.RealDevice = monitoringRealDev;
                            this.monitoringRectList.Add(monitorAddOn);
                        }
                        else
                        {
                            // Later calls only point the existing boxes at the new device, and
                            // switch OnOff off wherever the box's owner cannot set it.
                            foreach (MonitoringRect AddOn in this.monitoringRectList)
                            {
                                AddOn.RealDevice = monitoringRealDev;
                                IGraphObjWithMonitoringRect monitorIGraphObj = AddOn.Owner as IGraphObjWithMonitoringRect;
                                if (monitorIGraphObj != null)
                                    if (monitorIGraphObj.CanSetOnOff.Equals(MonitorAttribute.None))
                                    {
                                        AddOn.OnOff = false;
                                    }
                            }
                        }
                    }
                }
                else
                {
                    RemoveAllMonitoringRectList();
                }
            }

            protected void RemoveAllMonitoringRectList()
            {
                if ((from ri in this.monitoringRectList
                     select ri).Any<MonitoringRect>())
                {
                    // Items are removed one at a time from index 0 so that each removal raises a
                    // Remove notification and reaches RemoveMonitoringGraphic; Clear would raise a
                    // Reset, which the list handler ignores.
                    while (this.monitoringRectList.Count > 0)
                    {
                        this.monitoringRectList.RemoveAt(0);
                    }
                }
            }

            protected Pen GetCommentMaskPen(BaseElement sender)
            {
                return (this._gParam.CommentMaskPen);
            }

            protected Brush GetBgBrush(BaseElement sender, Rectangle r)
            {
                return (this._gParam.BlockBgBrush);
            }

            protected Pen GetRectPen(BaseElement sender)
            {
                return (this._gParam.BlockBorderPen);
            }

            private void DisplayMonitoringGraphic(object sender, PropertyChangedEventArgs e)
            {
                // Turning the setting on adds nothing here; boxes come back only through
                // UpdateMonitoringAddOn.
                if (this._gParam.DisplayMonitoringRect.Value.Equals(false))
                    RemoveAllMonitoringRectList();
            }

            private void MonitoringRectListChanged(object sender, NotifyCollectionChangedEventArgs e)
            {
                // Only Add and Remove are handled. For added items the derived hook runs before
                // Owner is set to this graph object.
                if (e.Action.Equals(NotifyCollectionChangedAction.Add))
                    foreach (MonitoringRect moni in e.NewItems)
                    {
                        AddMonitoringGraphic(moni);
                        moni.Owner = this.GraphObject as IGraphObjWithMonitoringRect;
                    }
                else if (e.Action.Equals(NotifyCollectionChangedAction.Remove))
                {
                    foreach (MonitoringRect moni in e.OldItems)
                    {
                        RemoveMonitoringGraphic(moni);
                    }
                }
            }

            /// <summary>
            /// Called once for each MonitoringRect added to the list.
            /// </summary>
            protected abstract void AddMonitoringGraphic(MonitoringRect moniRect);

            /// <summary>
            /// Called once for each MonitoringRect removed from the list.
            /// </summary>
            protected abstract void RemoveMonitoringGraphic(MonitoringRect moniRect);

            /// <summary>
            /// Receives property changes of the shared decimal-place display setting for as long as
            /// the handler stays attached.
            /// </summary>
            protected abstract void DisplayDecimalPlaceChanged(object sender, PropertyChangedEventArgs e);
        }
    }
}
