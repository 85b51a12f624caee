/*
 * Draws a rack in a device diagram that can show a second, standby rack next to the primary one,
 * joined by two CPU connector lines and marked by master and standby label areas. Setting
 * IsRedundancy to true builds these pieces as needed, redraws the standby rack, makes it
 * unselectable, adds everything to the container's Items and lays it out. Setting it to false
 * removes them from Items but keeps the objects for reuse. Redraw and the standby module add and
 * remove methods re-sync Items and call Alignment. Alignment places the label, primary rack,
 * standby rack and statistics area left to right, sets the container size and routes both
 * connectors between the two racks' main-module slots. GetModule falls back to the standby rack
 * when the primary has no match, and GetRackPort does so when a backup port is asked for.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using DevExpress.XtraDiagram;
using DevExpress.Utils;
using SolsaVel.Common.CustomUI;
using SolsaVel.Network.Structure;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Appearance;

namespace Obledex.Diagram.AH.DeviceView
{
    /// <summary>
    /// Builds on the base rack's label area, primary rack area, statistics area, pre-add shape,
    /// Space and node operator, and adds a standby-rack layer on top of them.
    /// </summary>
    public class DiagramContainer_MasterEntityRack : DiagramContainer_EntityRack
    {
        #region Variables

        /// <summary>
        /// Extra horizontal gap of one module height, added to Space, between the primary rack's
        /// right edge and the standby rack. The right label area is drawn half a module height left
        /// of the standby rack, so it falls inside this gap.
        /// </summary>
        private static readonly float RedundantSpace = AppearanceDefine.MODULE_HEIGHT;

        /// <summary>
        /// Standby rack area. It stays null until redundancy is first enabled with a non-empty
        /// RedundantRackId, and it is rebuilt when that id changes.
        /// </summary>
        private DiagramContainer_EntityRackArea _diagramContainer_RedundantEntityRackArea = null;
        /// <summary>
        /// The Rx and Tx connectors are created once on first enable and never replaced. They stay
        /// in these fields while redundancy is off.
        /// </summary>
        private DiagramConnector_CpuRedundantLine _diagramConnector_CpuRedundantLineRx = null;
        private DiagramConnector_CpuRedundantLine _diagramConnector_CpuRedundantLineTx = null;
        /// <summary>
        /// True only if RedundantRackId was non-empty when IsRedundancy was last set to true.
        /// </summary>
        private bool _isRedundancy = false;
        /// <summary>
        /// Left (master) and right (standby) label areas. They are created once and reused like the
        /// connectors.
        /// </summary>
        private DiagramContainer_RedundantLabelArea _diagramContainer_LabelRedundantLeftArea = null;
        private DiagramContainer_RedundantLabelArea _diagramContainer_LabelRedundantRightArea = null;
        /// <summary>
        /// Last value passed to SetSelectableToRedundantRack, so that modules added later by
        /// AddRedundantModule get the same selectability.
        /// </summary>
        private bool _canSelectRedundantRackItem = false;

        #endregion Variables

        #region Construct And Destruct
        public DiagramContainer_MasterEntityRack(NodeInfoShell nodeInfoShell, Guid nodeId, Guid rackId, ReferenceBool showInfomation) : base(nodeInfoShell, nodeId, rackId, showInfomation)
        {
        }
        #endregion Construct And Destruct

        #region Propperties
        /// <summary>
        /// RedundantRackId must be assigned before this is set to true; otherwise the setter stores
        /// false and takes the removal path. With redundancy on, Alignment needs a main-module slot
        /// in both racks.
        /// </summary>
        public bool IsRedundancy
        {
            get
            {
                return _isRedundancy;
            }
            set
            {
                // Without a standby rack id there is no standby rack to draw, so redundancy is
                // kept off.
                _isRedundancy = value && RedundantRackId != Guid.Empty;

                if (_isRedundancy)
                {

                    // Because _isRedundancy already implies a non-empty id, reaching the else
                    // branch means the area exists. It is rebuilt only if RedundantRackId changed
                    // after it was made. For example, switching from standby rack A to B drops A's
                    // area from Items and builds one for B. IsRedundancy is already true when it
                    // is passed to the constructor here.
                    if (_diagramContainer_RedundantEntityRackArea == null && RedundantRackId != Guid.Empty)
                    {
                        _diagramContainer_RedundantEntityRackArea = new DiagramContainer_EntityRackArea(NodeId, RedundantRackId, _nodeInfoShell, _showInfomation, IsRedundancy);
                    }
                    else if (_diagramContainer_RedundantEntityRackArea.RackId != RedundantRackId)
                    {
                        // RemovePrevious
                        if (Items.Any(x => x == _diagramContainer_RedundantEntityRackArea))
                        {
                            Items.Remove(_diagramContainer_RedundantEntityRackArea);
                        }
                        // Create new
                        _diagramContainer_RedundantEntityRackArea = new DiagramContainer_EntityRackArea(NodeId, RedundantRackId, _nodeInfoShell, _showInfomation, IsRedundancy);
                    }

                    // Both connectors are tied to the master RackId and use 1x1 arrow sizes. Only
                    // the line type later passed in Alignment sets them apart.
                    if (_diagramConnector_CpuRedundantLineRx == null)
                    {
                        _diagramConnector_CpuRedundantLineRx = new DiagramConnector_CpuRedundantLine(RackId)
                        {
                            BeginArrowSize = new SizeF(1, 1),
                            EndArrowSize = new SizeF(1, 1),
                        };
                    }

                    if (_diagramConnector_CpuRedundantLineTx == null)
                    {
                        _diagramConnector_CpuRedundantLineTx = new DiagramConnector_CpuRedundantLine(RackId)
                        {
                            BeginArrowSize = new SizeF(1, 1),
                            EndArrowSize = new SizeF(1, 1),
                        };
                    }

                    // The left label is marked Master and the right one Standby.
                    // SetLabelRedundantLeftArea and SetLabelRedundantRightArea can change these
                    // types later.
                    if (_diagramContainer_LabelRedundantLeftArea == null)
                    {
                        _diagramContainer_LabelRedundantLeftArea = new DiagramContainer_RedundantLabelArea(NodeId, RackId, _nodeInfoShell)
                        {
                            RedundantLabelAreaTypeStatus = DiagramContainer_RedundantLabelArea.RedundantLabelAreaType.Master,
                        };
                    }

                    if (_diagramContainer_LabelRedundantRightArea == null)
                    {
                        _diagramContainer_LabelRedundantRightArea = new DiagramContainer_RedundantLabelArea(NodeId, RackId, _nodeInfoShell)
                        {
                            RedundantLabelAreaTypeStatus = DiagramContainer_RedundantLabelArea.RedundantLabelAreaType.Standby
                        };
                    }

                    // Selectability is applied after the redraw, so it reaches the slots and
                    // modules the standby area holds at that point.
                    SyncRedundantRackFromMasterRack();
                    SetSelectableToRedundantRack(false);

                    // Each piece is added only if it is absent, so setting true again, or after a
                    // rack id change, creates no duplicates.
                    if (!Items.Any(x => x == _diagramContainer_RedundantEntityRackArea))
                    {
                        Items.Add(_diagramContainer_RedundantEntityRackArea);
                    }
                    if (!Items.Any(x => x == _diagramConnector_CpuRedundantLineRx))
                    {
                        Items.Add(_diagramConnector_CpuRedundantLineRx);
                    }
                    if (!Items.Any(x => x == _diagramConnector_CpuRedundantLineTx))
                    {
                        Items.Add(_diagramConnector_CpuRedundantLineTx);
                    }
                    if (!Items.Any(x => x == _diagramContainer_LabelRedundantLeftArea))
                    {
                        Items.Add(_diagramContainer_LabelRedundantLeftArea);
                    }
                    if (!Items.Any(x => x == _diagramContainer_LabelRedundantRightArea))
                    {
                        Items.Add(_diagramContainer_LabelRedundantRightArea);
                    }

                    // Runs after the pieces are in Items. The width calculation depends on what
                    // Items holds, and the connector routing needs the standby area to be in
                    // place.
                    Alignment();

                }
                else
                {
                    // Turning off only detaches the pieces. The fields keep the objects, and the
                    // next true assignment adds them back.
                    if (Items.Any(x => x == _diagramContainer_RedundantEntityRackArea))
                    {
                        Items.Remove(_diagramContainer_RedundantEntityRackArea);
                    }

                    if (Items.Any(x => x == _diagramConnector_CpuRedundantLineRx))
                    {
                        Items.Remove(_diagramConnector_CpuRedundantLineRx);
                    }

                    if (Items.Any(x => x == _diagramConnector_CpuRedundantLineTx))
                    {
                        Items.Remove(_diagramConnector_CpuRedundantLineTx);
                    }

                    if (Items.Any(x => x == _diagramContainer_LabelRedundantLeftArea))
                    {
                        Items.Remove(_diagramContainer_LabelRedundantLeftArea);
                    }

                    if (Items.Any(x => x == _diagramContainer_LabelRedundantRightArea))
                    {
                        Items.Remove(_diagramContainer_LabelRedundantRightArea);
                    }

                    Alignment();
                }
            }
        }

        /// <summary>
        /// Changing this alone does not rebuild anything. The standby area is replaced only the
        /// next time IsRedundancy is set to true.
        /// </summary>
        public Guid RedundantRackId { get; set; }

        /// <summary>
        /// Null until redundancy has been enabled once. It still returns the connector after
        /// redundancy is turned off, even though the connector is no longer in Items.
        /// </summary>
        public DiagramConnector_CpuRedundantLine CpuRedundantLineRx
        {
            get
            {
                return _diagramConnector_CpuRedundantLineRx;
            }
            private set
            {
                _diagramConnector_CpuRedundantLineRx = value;
            }
        }

        public DiagramConnector_CpuRedundantLine CpuRedundantLineTx
        {
            get
            {
                return _diagramConnector_CpuRedundantLineTx;
            }
            private set
            {
                _diagramConnector_CpuRedundantLineTx = value;
            }
        }

        /// <summary>
        /// Does nothing until redundancy has been enabled once, because the label area is created
        /// lazily.
        /// </summary>
        public void SetLabelRedundantLeftArea(DiagramContainer_RedundantLabelArea.RedundantLabelAreaType labelAreaType)
        {
            if (_diagramContainer_LabelRedundantLeftArea != null)
            {
                _diagramContainer_LabelRedundantLeftArea.RedundantLabelAreaTypeStatus = labelAreaType;
            }
        }

        public void SetLabelRedundantRightArea(DiagramContainer_RedundantLabelArea.RedundantLabelAreaType labelAreaType)
        {
            if (_diagramContainer_LabelRedundantRightArea != null)
            {
                _diagramContainer_LabelRedundantRightArea.RedundantLabelAreaTypeStatus = labelAreaType;
            }
        }


        /// <summary>
        /// Returns null before the first enable. After a disable it still returns the detached
        /// area.
        /// </summary>
        public DiagramContainer_EntityRackArea GetRedundantRackDiagramEntityRackArea()
        {
            return _diagramContainer_RedundantEntityRackArea;
        }

        /// <summary>
        /// Returns null without changing anything while redundancy is off. Otherwise the new module
        /// gets the remembered selectability and is fixed in place, and the text and layout are
        /// refreshed.
        /// </summary>
        public DiagramContainer_Module_Ah AddRedundantModule(Guid moduleId) // add module( cpu )
        {
            if (IsRedundancy)
            {
                DiagramContainer_Module_Ah redundantModuleContainer = _diagramContainer_RedundantEntityRackArea.AddModule(moduleId);
                redundantModuleContainer.CanSelect = _canSelectRedundantRackItem;
                redundantModuleContainer.CanMove = false;
                RefreshText();
                Alignment();
                return redundantModuleContainer;
            }

            return null;
        }

        /// <summary>
        /// Searches slots that hold a module in the primary rack area first. If none matches, it
        /// searches the standby area if one exists. It returns null when neither rack holds the id.
        /// The standby area is searched even while redundancy is off, as long as it was created
        /// once.
        /// </summary>
        public override DiagramContainer_Module_Ah GetModule(Guid moduleId)
        {

            DiagramContainer_Slot diagramContainer_Slot = _diagramContainer_EntityRackArea.SlotDiagramContainerList.FirstOrDefault(x =>
            {
                DiagramContainer_Module_Ah module = x.ModuleContainer;

                if (module == null)
                {
                    return false;
                }

                return module.ModuleId == moduleId;
            });

            if (diagramContainer_Slot == null)
            {
                if (_diagramContainer_RedundantEntityRackArea != null)
                {
                    diagramContainer_Slot = _diagramContainer_RedundantEntityRackArea.SlotDiagramContainerList.FirstOrDefault(x =>
                    {
                        DiagramContainer_Module_Ah module = x.ModuleContainer;
                        if (module == null)
                        {
                            return false;
                        }

                        return module.ModuleId == moduleId;
                    });

                    if (diagramContainer_Slot != null)
                    {
                        return diagramContainer_Slot.ModuleContainer;
                    }
                }

                return null;
            }

            return diagramContainer_Slot.ModuleContainer;
        }

        /// <summary>
        /// Returns null when there is no standby area or no slot has a matching SlotIndex.
        /// </summary>
        public DiagramContainer_Slot GetRedundantSlot(int? slotIndex)
        {
            if (_diagramContainer_RedundantEntityRackArea != null)
            {
                return _diagramContainer_RedundantEntityRackArea.SlotDiagramContainerList.FirstOrDefault(x => x.SlotIndex == slotIndex);
            }

            return null;
        }


        /// <summary>
        /// Ignored while redundancy is off. Otherwise the module is removed from the standby rack
        /// and the text and layout are refreshed.
        /// </summary>
        public void RemoveRedundantModule(Guid moduleId, int? slotIndex)
        {
            if (IsRedundancy)
            {
                _diagramContainer_RedundantEntityRackArea.RemoveModule(moduleId, slotIndex);
                RefreshText();
                Alignment();
            }
        }

        #endregion Methods

        #region Public Method

        /// <summary>
        /// Returns null only when the primary area holds no slots. If slots exist but none holds a
        /// main module, First throws InvalidOperationException.
        /// </summary>
        public override DiagramContainer_Module_Ah GetFirstModule()
        {
            var primaryModuleOrder = _diagramContainer_EntityRackArea.Items.OfType<DiagramContainer_Slot>();
            if (!primaryModuleOrder.Any())
            {
                return null;
            }

            return primaryModuleOrder.Where(x => x.ModuleContainer != null && x.ModuleContainer.GetModuleBase().IsMainModule).First().ModuleContainer;
        }

        /// <summary>
        /// Redraws the base areas, then syncs Items with the info flag and the redundancy state,
        /// and lays everything out last.
        /// </summary>
        public override void Redraw()
        {
            _diagramContainer_LabelArea.Redraw();
            _diagramContainer_EntityRackArea.Redraw();
            _diagramContainer_StatsticalDataArea.Redraw();

            if (_showInfomation.Value)
            {
                if (!Items.Any(x => x == _diagramContainer_StatsticalDataArea))
                {
                    Items.Add(_diagramContainer_StatsticalDataArea);
                }
            }
            else
            {
                Items.Remove(_diagramContainer_StatsticalDataArea);
            }

            if (IsRedundancy)
            {
                // The standby rack is redrawn and locked only when it is newly added to Items, not
                // on every Redraw.
                if (!Items.Any(x => x == _diagramContainer_RedundantEntityRackArea))
                {
                    Items.Add(_diagramContainer_RedundantEntityRackArea);

                    SyncRedundantRackFromMasterRack();
                    SetSelectableToRedundantRack(false);
                }

                if (!Items.Any(x => x == _diagramConnector_CpuRedundantLineRx))
                {
                    Items.Add(_diagramConnector_CpuRedundantLineRx);
                }

                if (!Items.Any(x => x == _diagramConnector_CpuRedundantLineTx))
                {
                    Items.Add(_diagramConnector_CpuRedundantLineTx);
                }

                if (!Items.Any(x => x == _diagramContainer_LabelRedundantLeftArea))
                {
                    Items.Add(_diagramContainer_LabelRedundantLeftArea);
                }

                // Unlike the standby rack, both label areas are redrawn on every call while
                // redundancy is on.
                _diagramContainer_LabelRedundantLeftArea.Redraw();

                if (!Items.Any(x => x == _diagramContainer_LabelRedundantRightArea))
                {
                    Items.Add(_diagramContainer_LabelRedundantRightArea);
                }

                _diagramContainer_LabelRedundantRightArea.Redraw();
            }
            else
            {
                if (Items.Any(x => x == _diagramContainer_RedundantEntityRackArea))
                {
                    Items.Remove(_diagramContainer_RedundantEntityRackArea);
                }

                if (Items.Any(x => x == _diagramConnector_CpuRedundantLineRx))
                {
                    Items.Remove(_diagramConnector_CpuRedundantLineRx);
                }

                if (Items.Any(x => x == _diagramConnector_CpuRedundantLineTx))
                {
                    Items.Remove(_diagramConnector_CpuRedundantLineTx);
                }

                if (Items.Any(x => x == _diagramContainer_LabelRedundantLeftArea))
                {
                    Items.Remove(_diagramContainer_LabelRedundantLeftArea);
                }

                if (Items.Any(x => x == _diagramContainer_LabelRedundantRightArea))
                {
                    Items.Remove(_diagramContainer_LabelRedundantRightArea);
                }
            }

            // Alignment runs after Items is final, because the width depends on whether the
            // statistics area is present.
            Alignment();
        }

        /// <summary>
        /// With redundancy on, a BottomBackup request is answered by the standby rack's Bottom
        /// port. Every other case goes to the primary area with the requested type unchanged.
        /// </summary>
        public override DiagramShape_EntityRackPort GetRackPort(DiagramContainer_EntityRackArea.RackPort rackPortType)
        {
            if (_isRedundancy && rackPortType == DiagramContainer_EntityRackArea.RackPort.BottomBackup)
            {
                return _diagramContainer_RedundantEntityRackArea.GetRackPort(DiagramContainer_EntityRackArea.RackPort.Bottom);
            }

            return _diagramContainer_EntityRackArea.GetRackPort(rackPortType);
        }

        /// <summary>
        /// The flag is recorded only when a standby area exists. A call made before the first
        /// enable leaves _canSelectRedundantRackItem unchanged. The rack, each slot and each slot's
        /// module are all set.
        /// </summary>
        public void SetSelectableToRedundantRack(bool canSelected)
        {
            if (_diagramContainer_RedundantEntityRackArea != null)
            {
                _canSelectRedundantRackItem = canSelected;

                //rack
                _diagramContainer_RedundantEntityRackArea.CanSelect = canSelected;
                //slots & module
                foreach (DiagramContainer_Slot slot in _diagramContainer_RedundantEntityRackArea.SlotDiagramContainerList)
                {
                    slot.CanSelect = canSelected;

                    if (slot.ModuleContainer != null)
                    {
                        slot.ModuleContainer.CanSelect = canSelected;
                    }
                }
            }
        }
        #endregion Public Method

        #region Protected Method
        /// <summary>
        /// Lays out the pieces left to right in container coordinates and derives Width and Height.
        /// It throws if redundancy is on and either rack lacks a main-module slot.
        /// </summary>
        protected override void Alignment()
        {
            _diagramContainer_LabelArea.X = 0;
            _diagramContainer_EntityRackArea.X = _diagramContainer_LabelArea.X + _diagramContainer_LabelArea.Width + Space;
            if (_showInfomation.Value)
            {
                // When information is shown, or the rack holds the main module, the rack is pushed
                // down a full module height. Otherwise it is pushed down half of one.
                _diagramContainer_EntityRackArea.Y = AppearanceDefine.MODULE_HEIGHT;
            }
            else if (_nodeOperator.IsMainModuleRack(RackId))
            {
                _diagramContainer_EntityRackArea.Y = AppearanceDefine.MODULE_HEIGHT;
            }
            else
            {
                _diagramContainer_EntityRackArea.Y = AppearanceDefine.MODULE_HEIGHT / 2f;
            }

            if (!IsRedundancy)
            {
                _diagramContainer_StatsticalDataArea.X = _diagramContainer_EntityRackArea.X + _diagramContainer_EntityRackArea.Width + Space;
            }
            else
            {
                // The standby rack's Y depends only on the main-module test, not on the info flag.
                if (_nodeOperator.IsMainModuleRack(RackId))
                {
                    _diagramContainer_RedundantEntityRackArea.Y = AppearanceDefine.MODULE_HEIGHT;
                }
                else
                {
                    _diagramContainer_RedundantEntityRackArea.Y = AppearanceDefine.MODULE_HEIGHT / 2f;
                }

                // For example, if the primary area is at X 110 with width 300, the standby area
                // starts at 410 + MODULE_HEIGHT + Space, and the statistics area follows it after
                // another Space.
                _diagramContainer_RedundantEntityRackArea.X = _diagramContainer_EntityRackArea.X + _diagramContainer_EntityRackArea.Width + RedundantSpace + DiagramContainer_EntityRack.Space;
                _diagramContainer_StatsticalDataArea.X = _diagramContainer_RedundantEntityRackArea.X + _diagramContainer_RedundantEntityRackArea.Width + Space;

                // Each label area sits half a module height left of and above the top-left corner
                // of its rack.
                _diagramContainer_LabelRedundantLeftArea.X = _diagramContainer_EntityRackArea.X - (AppearanceDefine.MODULE_HEIGHT / 2f);
                _diagramContainer_LabelRedundantLeftArea.Y = _diagramContainer_EntityRackArea.Y - (AppearanceDefine.MODULE_HEIGHT / 2f);

                _diagramContainer_LabelRedundantRightArea.X = _diagramContainer_RedundantEntityRackArea.X - (AppearanceDefine.MODULE_HEIGHT / 2f);
                _diagramContainer_LabelRedundantRightArea.Y = _diagramContainer_RedundantEntityRackArea.Y - (AppearanceDefine.MODULE_HEIGHT / 2f);
            }

            // Width runs to the rightmost piece present plus Space: the statistics area if it is
            // in Items, otherwise the standby rack when redundant, otherwise the primary rack.
            if (Items.Any(x => x == _diagramContainer_StatsticalDataArea))
            {
                Width = _diagramContainer_StatsticalDataArea.X + _diagramContainer_StatsticalDataArea.Width + Space;

            }
            else if (IsRedundancy)
            {
                Width = _diagramContainer_RedundantEntityRackArea.X + _diagramContainer_RedundantEntityRackArea.Width + Space;
            }
            else
            {
                Width = _diagramContainer_EntityRackArea.X + _diagramContainer_EntityRackArea.Width + Space;
            }


            // The height follows the label area alone, not the racks' Y offsets.
            Height = _diagramContainer_LabelArea.Height + Space;
            // The pre-add placeholder sits directly below the primary rack and has the same width.
            // The standby rack does not affect it.
            _diagramShape_PreAddEntityRack.X = _diagramContainer_EntityRackArea.X;
            _diagramShape_PreAddEntityRack.Y = _diagramContainer_EntityRackArea.Y + _diagramContainer_EntityRackArea.Height;
            _diagramShape_PreAddEntityRack.Width = _diagramContainer_EntityRackArea.Width;

            if (IsRedundancy)
            {
                // Slot coordinates are relative to their rack area, so the rack's X and Y are
                // added below. First throws if no slot holds a main module.
                DiagramContainer_Slot primarySlot = _diagramContainer_EntityRackArea.SlotDiagramContainerList.Where(x =>
                    {
                        if (x.ModuleContainer == null)
                        {
                            return false;
                        }

                        return x.ModuleContainer.GetModuleBase().IsMainModule;
                    }).First();

                DiagramContainer_Slot redundantSlot = _diagramContainer_RedundantEntityRackArea.SlotDiagramContainerList.Where(x =>
                {
                    if (x.ModuleContainer == null)
                    {
                        return false;
                    }

                    return x.ModuleContainer.GetModuleBase().IsMainModule;
                }).First();

                // Both connectors run from the top-centre of the primary main-module slot to the
                // top-centre of the standby main-module slot. For example, a slot at X 40, width
                // 60, in an area at X 110 gives a begin X of 180.
                _diagramConnector_CpuRedundantLineRx.BeginPoint = new PointFloat(_diagramContainer_EntityRackArea.X + primarySlot.X + (primarySlot.Width / 2), _diagramContainer_EntityRackArea.Y + primarySlot.Y);
                _diagramConnector_CpuRedundantLineRx.EndPoint = new PointFloat(_diagramContainer_RedundantEntityRackArea.X + redundantSlot.X +(redundantSlot.Width / 2), _diagramContainer_RedundantEntityRackArea.Y + redundantSlot.Y);
                _diagramConnector_CpuRedundantLineRx.SetRedundantPointCollection(DiagramConnector_CpuRedundantLine.LineType.RX);

                _diagramConnector_CpuRedundantLineTx.BeginPoint = new PointFloat(_diagramContainer_EntityRackArea.X + primarySlot.X + (primarySlot.Width / 2), _diagramContainer_EntityRackArea.Y + primarySlot.Y);
                _diagramConnector_CpuRedundantLineTx.EndPoint = new PointFloat(_diagramContainer_RedundantEntityRackArea.X + redundantSlot.X + (redundantSlot.Width / 2), _diagramContainer_RedundantEntityRackArea.Y + redundantSlot.Y);
                _diagramConnector_CpuRedundantLineTx.SetRedundantPointCollection(DiagramConnector_CpuRedundantLine.LineType.TX);
            }
        }

        /// <summary>
        /// Rebuilds the standby rack's drawing by redrawing its area. It does nothing before the
        /// area exists.
        /// </summary>
        private void SyncRedundantRackFromMasterRack()
        {
            if (_diagramContainer_RedundantEntityRackArea != null)
            {
                _diagramContainer_RedundantEntityRackArea.Redraw();
            }
        }

        #endregion Protected Method
    }
}
