/*
 * Builds the XML element that stores an ECamData object. ToXmlElement keeps the document, creates
 * the root element with a control-point manager child and, only when tappet groups exist, a
 * tappet-group manager child, then calls the subclass's ToXml. ToXml fills the tree through the
 * protected Add and Create helpers. Numbers are written with ToString and passed through
 * AnyTypeConverter.RepaceCommatoDot. Other child elements follow the pre-created managers, in the
 * order the helpers are called. The root is returned without being attached to the document, so
 * the caller must append it.
 */
using System.Xml;
using PelreLin.Component.Common.Utils;
using static PelreLin.Component.Motion.ECam.Model.TappetPoint.TappetTypeCollection;

namespace PelreLin.Component.Motion.ECam.Model.FileManager {
    public abstract class ECamDataFileWriter {
        /// <summary>
        /// Set by ToXmlElement. Every Create helper builds elements through it, so the helpers work
        /// only while ToXml runs.
        /// </summary>
        protected XmlDocument _Document;
        private ECamData _EcamData;
        private XmlElement _CamDataNode;
        private XmlElement _SecurityNode;
        /// <summary>
        /// Filled in only by AddEcamEditorPropertiesByDefault.
        /// </summary>
        private XmlElement _CamEditorPropertiesNode;
        private XmlElement _ControlPointNode;
        /// <summary>
        /// Stays null when the data had no tappet groups at the time the document format was set
        /// up.
        /// </summary>
        private XmlElement _TappetGroupManagerNode;

        /// <summary>
        /// Subclass hook. It runs after the root and manager nodes exist and decides which Add
        /// helpers are called, and in what order.
        /// </summary>
        protected abstract void ToXml();

        public ECamDataFileWriter(ECamData ecamData) {
            _EcamData = ecamData;
        }

        #region[Xml Document Format]

        protected XmlElement CamDataNode => _CamDataNode;

        #endregion

        #region[Public Method]

        /// <summary>
        /// 序列化
        /// </summary>
        public XmlElement ToXmlElement(XmlDocument document) {
            // The document must be stored before SetDocumentFormat and ToXml, because the helpers
            // create elements through this field.
            _Document = document;
            SetDocumentFormat(document);
            ToXml();
            // Returns the root built by this call. A second call builds a new root and replaces
            // the cached nodes.
            return CamDataNode;
        }

        #endregion

        #region[Protected Method]

        protected void AddCamIdentifierByDefault() {
            var camData = _EcamData;
            _CamDataNode.SetAttribute(ComponentECamXmlKeyWords.Key_ECamDataIdentifier, camData.IdentifierName.RString);
        }

        protected void AddCamIdByDefault() {
            var camData = _EcamData;
            // Written with the default integer ToString. The reader's int.TryParse reads it back.
            _CamDataNode.SetAttribute(ComponentECamXmlKeyWords.Key_ECamDataId, camData.Id.Value.ToString());
        }

        protected void AddCamModeByDefault<T>() {
            // The numeric mode id is turned into T through its string form, and that value's text
            // is written. The reader parses the text with EnumHelper<T> and unboxes it back to
            // int.
            var value = EnumHelper<T>.Parse(_EcamData.ModeId.Value.ToString());
            _CamDataNode.SetAttribute(ComponentECamXmlKeyWords.Key_ECamDataModeId, value.ToString());
        }

        protected void AddCamMaxMinPositionByDefault() {
            var camData = _EcamData;
            // All four bounds are always written, even though the reader treats each one as
            // optional.
            _CamDataNode.SetAttribute(ComponentECamXmlKeyWords.Key_ECamDataMaxMasterPosition, AnyTypeConverter.RepaceCommatoDot(camData.MaxMasterPosition.ToString()));
            _CamDataNode.SetAttribute(ComponentECamXmlKeyWords.Key_ECamDataMinMasterPosition, AnyTypeConverter.RepaceCommatoDot(camData.MinMasterPosition.ToString()));
            _CamDataNode.SetAttribute(ComponentECamXmlKeyWords.Key_ECamDataMaxSlavePosition, AnyTypeConverter.RepaceCommatoDot(camData.MaxSlavePosition.ToString()));
            _CamDataNode.SetAttribute(ComponentECamXmlKeyWords.Key_ECamDataMinSlavePosition, AnyTypeConverter.RepaceCommatoDot(camData.MinSlavePosition.ToString()));
        }

        protected void AddCamMaxResolutionByDefault() {
            var camData = _EcamData;
            _CamDataNode.SetAttribute(ComponentECamXmlKeyWords.Key_ECamDataMaxResolution, camData.MaxResolution.ToString());
        }

        protected void AddIsPeriodicByDefault() {
            var camData = _EcamData;
            // The boolean's "True" or "False" text goes through the same comma helper as the
            // numbers.
            _CamDataNode.SetAttribute(ComponentECamXmlKeyWords.Key_ECamDataIsPeriodic, AnyTypeConverter.RepaceCommatoDot(camData.IsPeriodic.ToString()));
        }

        protected void AddEcamEditorPropertiesByDefault() {
            void ChartPropertiesToXml(XmlElement node, ECamDataProperties.ChartProperties chartProp) {
                node.SetAttribute(ComponentECamXmlKeyWords.Key_ChartName, chartProp.Name);
                node.SetAttribute(ComponentECamXmlKeyWords.Key_IsShowChart, chartProp.IsShow.ToString());
            }

            var camData = _EcamData;
            // Only IsShowMaxMinValue and each chart's name and IsShow flag are written. The node
            // is appended after the managers created up front.
            _CamEditorPropertiesNode = _Document.CreateElement(ComponentECamXmlKeyWords.Key_ECamEditorProperties);
            _CamEditorPropertiesNode.SetAttribute(ComponentECamXmlKeyWords.Key_ECamEditorIsShowMaxMin, camData.CamEditorProp.IsShowMaxMinValue.ToString());
            _CamDataNode.AppendChild(_CamEditorPropertiesNode);

            // The four chart nodes share one element name and are told apart only by their chart
            // name attribute, which the reader matches.
            var displacePropNode = _Document.CreateElement(ComponentECamXmlKeyWords.Key_ChartProperties);
            _CamEditorPropertiesNode.AppendChild(displacePropNode);
            var velocityPropNode = _Document.CreateElement(ComponentECamXmlKeyWords.Key_ChartProperties);
            _CamEditorPropertiesNode.AppendChild(velocityPropNode);
            var accelPropNode = _Document.CreateElement(ComponentECamXmlKeyWords.Key_ChartProperties);
            _CamEditorPropertiesNode.AppendChild(accelPropNode);
            var jerkPropNode = _Document.CreateElement(ComponentECamXmlKeyWords.Key_ChartProperties);
            _CamEditorPropertiesNode.AppendChild(jerkPropNode);

            ChartPropertiesToXml(displacePropNode, camData.CamEditorProp.DisplacementChartProp);
            ChartPropertiesToXml(velocityPropNode, camData.CamEditorProp.VelocityChartProp);
            ChartPropertiesToXml(accelPropNode, camData.CamEditorProp.AccelerationChartProp);
            ChartPropertiesToXml(jerkPropNode, camData.CamEditorProp.JerkChartProp);

        }

        protected void AddSecurityByDefault() {
            var camData = _EcamData;

            // The password node is written only when IsExportXml is set. The reader tolerates its
            // absence.
            if (camData.SecurityMgr.IsExportXml) {
                _SecurityNode = _Document.CreateElement(ComponentECamXmlKeyWords.Key_Security);
                _CamDataNode.AppendChild(_SecurityNode);
                _SecurityNode.SetAttribute(ComponentECamXmlKeyWords.Key_Password, camData.SecurityMgr.Password);
            }
        }

        protected virtual void AddControlPointNodesByDefault<T>() {
            var camData = _EcamData;
            // The count attribute equals the number of item elements appended below, one per node
            // control point in list order.
            _ControlPointNode.SetAttribute(ComponentECamXmlKeyWords.Key_NodeControlPointCount, camData.ControlPointManager.NodeControlPointList.Count.ToString());
            foreach (var cp in camData.ControlPointManager.NodeControlPointList) {
                _ControlPointNode.AppendChild(CreateControlPointData<T>(cp));
            }
        }

        /// <summary>
        /// Builds one control point element holding its ID, positions, derivatives, resolution and
        /// symmetry. T is the enum type used for the curve name.
        /// </summary>
        protected virtual XmlElement CreateControlPointData<T>(NodeControlPoint item) {
            var cpNode = _Document.CreateElement(ComponentECamXmlKeyWords.Key_NodeControlPointItem);
            cpNode.SetAttribute(ComponentECamXmlKeyWords.Key_NodeControlPointId, item.ID.ToString());
            cpNode.SetAttribute(ComponentECamXmlKeyWords.Key_NodeControlPointMasterPosition, AnyTypeConverter.RepaceCommatoDot(item.MasterPosition.ToString()));
            cpNode.SetAttribute(ComponentECamXmlKeyWords.Key_NodeControlPointSlavePosition, AnyTypeConverter.RepaceCommatoDot(item.SlavePosition.ToString()));
            cpNode.SetAttribute(ComponentECamXmlKeyWords.Key_NodeControlPointSlaveVelocity, AnyTypeConverter.RepaceCommatoDot(item.SlaveVelocity.ToString()));
            cpNode.SetAttribute(ComponentECamXmlKeyWords.Key_NodeControlPointSlaveAcceleration, AnyTypeConverter.RepaceCommatoDot(item.SlaveAcceleration.ToString()));
            cpNode.SetAttribute(ComponentECamXmlKeyWords.Key_NodeControlPointSlaveJerk, AnyTypeConverter.RepaceCommatoDot(item.SlaveJerk.ToString()));
            cpNode.SetAttribute(ComponentECamXmlKeyWords.Key_NodeControlPointResolution, AnyTypeConverter.RepaceCommatoDot(item.Resolution.ToString()));
            cpNode.SetAttribute(ComponentECamXmlKeyWords.Key_NodeControlPointSymmetry, AnyTypeConverter.RepaceCommatoDot(item.Symmetry.ToString()));

            // The curve is taken from the wrapped ControlPoint. When it is null, no curve
            // attribute is written and the reader leaves CurveInfo unset.
            var curve = item.ControlPoint.CurveInfo;

            if (curve != null) {
                var value = EnumHelper<T>.Parse(curve.Id.ToString());
                cpNode.SetAttribute(ComponentECamXmlKeyWords.Key_NodeControlPointCamCurve, value.ToString());
            }

            return cpNode;
        }

        protected virtual void AddTappetGroupManagerByDefault() {
            // The guard matters because the manager node exists only when groups were present when
            // SetDocumentFormat ran.
            if (_TappetGroupManagerNode != null) {
                var camData = _EcamData;
                _TappetGroupManagerNode.SetAttribute(ComponentECamXmlKeyWords.Key_NodeTappetGroupCount, camData.TappetGroupManager.NodeTappetDataGroupList.Count.ToString());
                foreach (var group in camData.TappetGroupManager.NodeTappetDataGroupList) {
                    _TappetGroupManagerNode.AppendChild(CreateTappetGroupByDefault(group));
                }
            }
        }

        protected virtual XmlElement CreateTappetGroupByDefault(NodeTappetDataGroup tpGroup) {
            var tpGroupNode = _Document.CreateElement(ComponentECamXmlKeyWords.Key_NodeTappetDataGroup);
            tpGroupNode.SetAttribute(ComponentECamXmlKeyWords.Key_NodeTappetDataGroupId, tpGroup.GroupID.ToString());
            tpGroupNode.SetAttribute(ComponentECamXmlKeyWords.Key_NodeTappetDataGroupIsShown, tpGroup.IsShown.ToString());
            // For example, Color.Black is stored as -16777216. The reader rebuilds it with
            // Color.FromArgb.
            tpGroupNode.SetAttribute(ComponentECamXmlKeyWords.Key_NodeTappetDataGroupShownColor, tpGroup.ShownColor.ToArgb().ToString());
            // The group records its own item count under the same attribute name the manager uses
            // for its group count.
            tpGroupNode.SetAttribute(ComponentECamXmlKeyWords.Key_NodeTappetGroupCount, tpGroup.NodeTappetDataList.Count.ToString());

            foreach (var tp in tpGroup.NodeTappetDataList) {
                tpGroupNode.AppendChild(CreateTappetDataByDefault(tp));
            }
            return tpGroupNode;
        }

        protected virtual XmlElement CreateTappetDataByDefault(NodeTappetData tpData) {
            var tpNode = _Document.CreateElement(ComponentECamXmlKeyWords.Key_NodeTappetDataItem);
            tpNode.SetAttribute(ComponentECamXmlKeyWords.Key_NodeTappetDataId, tpData.ID.ToString());
            tpNode.SetAttribute(ComponentECamXmlKeyWords.Key_NodeTappetDataMasterPosition, AnyTypeConverter.RepaceCommatoDot(tpData.MasterPosition.ToString()));
            tpNode.SetAttribute(ComponentECamXmlKeyWords.Key_NodeTappetDataSlavePosition, AnyTypeConverter.RepaceCommatoDot(tpData.SlavePosition.ToString()));

            // The written directions come from the PassIn...Really properties, while the reader
            // restores the PassInPositiveDirection and PassInNegativeDirection properties.
            var inPPositive = EnumHelper<ECamTappetPassPositiveDirection>.Parse(tpData.PassInPositiveDirectionReally.ToString());
            tpNode.SetAttribute(ComponentECamXmlKeyWords.Key_NodeTappetDataPassInPositiveDirection, inPPositive.ToString());

            var inPNegative = EnumHelper<ECamTappetPassNegativeDirection>.Parse(tpData.PassInNegativeDirectionReally.ToString());
            tpNode.SetAttribute(ComponentECamXmlKeyWords.Key_NodeTappetDataPassInNegativeDirection, inPNegative.ToString());

            return tpNode;
        }

        #endregion

        #region[Private Method]

        /// <summary>
        /// The control-point manager child is always created, while the tappet-group manager child
        /// is created only when at least one group exists. The editor and security children are
        /// added later by their helpers.
        /// </summary>
        private void SetDocumentFormat(XmlDocument document) {
            var camData = _EcamData;
            _CamDataNode = document.CreateElement(ComponentECamXmlKeyWords.Key_ECamData);
            _ControlPointNode = document.CreateElement(ComponentECamXmlKeyWords.Key_NodeControlPontManager);
            _CamDataNode.AppendChild(_ControlPointNode);

            if (camData.TappetGroupManager.NodeTappetDataGroupList.Count > 0) {
                _TappetGroupManagerNode = document.CreateElement(ComponentECamXmlKeyWords.Key_NodeTappetDataGroupManager);
                _CamDataNode.AppendChild(_TappetGroupManagerNode);
            }
        }

        #endregion
    }
}
