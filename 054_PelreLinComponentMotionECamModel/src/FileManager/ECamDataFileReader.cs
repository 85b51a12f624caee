/*
 * Restores an ECamData object from an XML element. FromXmlElement first caches the root element
 * and its control-point and tappet-group manager children, then runs the subclass's FromXml.
 * Inside FromXml a subclass calls whichever protected Restore helpers it needs. Each helper reads
 * attributes from the cached nodes and writes the parsed values into the shared ECamData. A
 * missing attribute leaves the existing value alone, while a present but unparsable number or
 * boolean becomes 0 or false. Control points and tappet groups are first collected into lists,
 * then handed to their managers in a single call.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Motion.ECam.Model.TappetPoint;
using static PelreLin.Component.Motion.ECam.Model.TappetPoint.TappetTypeCollection;

namespace PelreLin.Component.Motion.ECam.Model.FileManager {

    public abstract class ECamDataFileReader {
        /// <summary>
        /// The object every Restore helper writes into. It is fixed by the constructor and shared
        /// by all calls.
        /// </summary>
        private ECamData _EcamData;
        private XmlElement _CamDataNode;
        /// <summary>
        /// Filled in only by RestoreSecurityByDefault, not when the document format is cached.
        /// </summary>
        private XmlElement _SecurityNode;
        private XmlElement _CamEditorPropertiesNode;
        /// <summary>
        /// Set from the root element's child of that name. RestoreControlPointNodesByDefault reads
        /// it with no null check, so that child must be present.
        /// </summary>
        private XmlElement _ControlPointNode;
        /// <summary>
        /// Can be null, because the writer adds this child only when tappet groups exist.
        /// RestoreTappetGroupManagerByDefault checks for that.
        /// </summary>
        private XmlElement _TappetGroupManagerNode;

        /// <summary>
        /// Subclass hook. It runs after the root and manager nodes are cached, so the Restore
        /// helpers it calls can rely on those fields.
        /// </summary>
        protected abstract void FromXml();

        public ECamDataFileReader(ECamData ecamData) {
            _EcamData = ecamData;
        }

        #region[Xml Document Format]

        protected XmlElement CamDataNode => _CamDataNode;

        #endregion

        #region[Public Method]

        /// <summary>
        /// The order matters: the helpers read the cached node fields, so FromXml must run after
        /// GetDocumentFormat. A later call replaces the cached nodes with those of the new element.
        /// </summary>
        public void FromXmlElement(XmlElement element) {
            GetDocumentFormat(element);
            FromXml();
        }

        #endregion

        #region[Protected Method]

        protected void RestoreCamIdentifierByDefault() {
            var camDataNode = _CamDataNode;

            // The identifier is overwritten only when the attribute exists. Otherwise the current
            // name is kept.
            if (camDataNode.HasAttribute(ComponentECamXmlKeyWords.Key_ECamDataIdentifier)) {
                _EcamData.IdentifierName.RString = camDataNode.GetAttribute(ComponentECamXmlKeyWords.Key_ECamDataIdentifier);
            }
        }

        protected void RestoreCamIdByDefault() {
            var camDataNode = _CamDataNode;

            if (camDataNode.HasAttribute(ComponentECamXmlKeyWords.Key_ECamDataId)) {
                // TryParse sets res to 0 on failure. A present but malformed id such as "abc"
                // therefore stores 0, while a missing attribute keeps the current id.
                int.TryParse(camDataNode.GetAttribute(ComponentECamXmlKeyWords.Key_ECamDataId), out var res);
                _EcamData.Id.Value = res;
            }
        }

        protected void RestoreCamModeIdByDefault<T>() {
            var camDataNode = _CamDataNode;

            if (camDataNode.HasAttribute(ComponentECamXmlKeyWords.Key_ECamDataModeId)) {
                var temp = EnumHelper<T>.Parse(camDataNode.GetAttribute(ComponentECamXmlKeyWords.Key_ECamDataModeId));
                // Unboxing to int works only when the parsed value is an int or an enum whose
                // underlying type is int. Any other type throws InvalidCastException.
                var res = (int)(object)temp;

                _EcamData.ModeId.Value = res;
            }
        }

        protected void RestoreCamMaxMinPositionByDefault() {
            var camDataNode = _CamDataNode;

            // Each of the four bounds is restored on its own, so a file may carry only some of
            // them.
            if (camDataNode.HasAttribute(ComponentECamXmlKeyWords.Key_ECamDataMaxMasterPosition)) {
                // The text goes through AnyTypeConverter.GetValueStrByCulture before
                // double.TryParse, which parses with the current culture. A failed parse stores 0.
                double.TryParse(AnyTypeConverter.GetValueStrByCulture(camDataNode.GetAttribute(ComponentECamXmlKeyWords.Key_ECamDataMaxMasterPosition)), out var res);
                _EcamData.MaxMasterPosition = res;
            }
            if (camDataNode.HasAttribute(ComponentECamXmlKeyWords.Key_ECamDataMinMasterPosition)) {
                double.TryParse(AnyTypeConverter.GetValueStrByCulture(camDataNode.GetAttribute(ComponentECamXmlKeyWords.Key_ECamDataMinMasterPosition)), out var res);
                _EcamData.MinMasterPosition = res;
            }
            if (camDataNode.HasAttribute(ComponentECamXmlKeyWords.Key_ECamDataMaxSlavePosition)) {
                double.TryParse(AnyTypeConverter.GetValueStrByCulture(camDataNode.GetAttribute(ComponentECamXmlKeyWords.Key_ECamDataMaxSlavePosition)), out var res);
                _EcamData.MaxSlavePosition = res;
            }
            if (camDataNode.HasAttribute(ComponentECamXmlKeyWords.Key_ECamDataMinSlavePosition)) {
                double.TryParse(AnyTypeConverter.GetValueStrByCulture(camDataNode.GetAttribute(ComponentECamXmlKeyWords.Key_ECamDataMinSlavePosition)), out var res);
                _EcamData.MinSlavePosition = res;
            }
        }

        protected void RestoreCamMaxResolutionByDefault() {
            var camDataNode = _CamDataNode;

            if (camDataNode.HasAttribute(ComponentECamXmlKeyWords.Key_ECamDataMaxResolution)) {
                // Parsed directly with int.TryParse, with no culture helper. Bad text stores 0.
                int.TryParse(camDataNode.GetAttribute(ComponentECamXmlKeyWords.Key_ECamDataMaxResolution), out var res);
                _EcamData.MaxResolution = res;
            }
        }

        protected void RestoreIsPeriodicByDefault() {
            var camDataNode = _CamDataNode;

            if (camDataNode.HasAttribute(ComponentECamXmlKeyWords.Key_ECamDataIsPeriodic)) {
                // bool.TryParse ignores case, so the "True" or "False" the writer produces is
                // accepted. Any other text stores false.
                bool.TryParse(camDataNode.GetAttribute(ComponentECamXmlKeyWords.Key_ECamDataIsPeriodic), out var res);
                _EcamData.IsPeriodic = res;
            }
        }

        protected void RestoreEcamEditorPropertiesByDefault() {
            // Restores only a chart's IsShow flag. Other chart settings keep their current values.
            void RestoreXmlToChartProperties(XmlElement node, ECamDataProperties.ChartProperties chartProp) {
                if (node.HasAttribute(ComponentECamXmlKeyWords.Key_IsShowChart)) {
                    bool.TryParse(node.GetAttribute(ComponentECamXmlKeyWords.Key_IsShowChart), out var res);
                    chartProp.IsShow = res;
                }
            }

            var camData = _EcamData;
            // The indexer returns the first child element with that name. The HasAttribute call
            // below has no null check, so the editor properties child must exist.
            _CamEditorPropertiesNode = _CamDataNode[ComponentECamXmlKeyWords.Key_ECamEditorProperties];

            if (_CamEditorPropertiesNode.HasAttribute(ComponentECamXmlKeyWords.Key_ECamEditorIsShowMaxMin)) {
                bool.TryParse(_CamEditorPropertiesNode.GetAttribute(ComponentECamXmlKeyWords.Key_ECamEditorIsShowMaxMin), out var res);
                camData.CamEditorProp.IsShowMaxMinValue = res;
            }
            if (_CamEditorPropertiesNode.HasChildNodes) {
                // Each child is cast to XmlElement, so a comment or text node among the children
                // would throw InvalidCastException.
                foreach (XmlElement node in _CamEditorPropertiesNode.ChildNodes) {
                    if (node.HasAttribute(ComponentECamXmlKeyWords.Key_ChartName)) {
                        var chartName = node.GetAttribute(ComponentECamXmlKeyWords.Key_ChartName);

                        // Matching uses case-sensitive equality against the fixed names
                        // Displacement, Velocity, Acceleration and Jerk. An unknown name is
                        // ignored, and when two nodes share a name the later one wins.
                        if (chartName.Equals(camData.CamEditorProp.DisplacementChartProp.Name)) {
                            RestoreXmlToChartProperties(node, camData.CamEditorProp.DisplacementChartProp);
                        }
                        if (chartName.Equals(camData.CamEditorProp.VelocityChartProp.Name)) {
                            RestoreXmlToChartProperties(node, camData.CamEditorProp.VelocityChartProp);
                        }
                        if (chartName.Equals(camData.CamEditorProp.AccelerationChartProp.Name)) {
                            RestoreXmlToChartProperties(node, camData.CamEditorProp.AccelerationChartProp);
                        }
                        if (chartName.Equals(camData.CamEditorProp.JerkChartProp.Name)) {
                            RestoreXmlToChartProperties(node, camData.CamEditorProp.JerkChartProp);
                        }
                    }
                }
            }
        }

        protected void RestoreSecurityByDefault() {
            _SecurityNode = _CamDataNode[ComponentECamXmlKeyWords.Key_Security];
            // The security node is optional. When it is absent, the current password stays
            // unchanged.
            if (_SecurityNode == null) { return; }
            if (_SecurityNode.HasAttribute(ComponentECamXmlKeyWords.Key_Password)) {
                _EcamData.SecurityMgr.Password = _SecurityNode.GetAttribute(ComponentECamXmlKeyWords.Key_Password);
            }
        }

        protected void RestoreControlPointNodesByDefault<T>() {
            // With no child nodes the manager is never called, so any control points it already
            // holds remain.
            if (_ControlPointNode.HasChildNodes) {
                var cpList = new List<ControlPoint>();

                foreach (var node in _ControlPointNode.ChildNodes) {
                    var cpData = RestoreControlPointData<T>((XmlElement)node);

                    // A null result, possible from an override, skips that node instead of adding
                    // it.
                    if (cpData != null) {
                        cpList.Add(cpData);
                    }
                }
                // All restored points are passed to the manager in one call, in document order.
                _EcamData.ControlPointManager.AddControlPointRange(cpList);
            }
        }

        /// <summary>
        /// Builds one control point from a node's attributes. Each attribute is optional and keeps
        /// the constructor's value when missing. T is the enum type used to read the curve name.
        /// </summary>
        protected virtual ControlPoint RestoreControlPointData<T>(XmlElement subelement) {
            var cpData = new ControlPoint(0, 0);
            ECamProperties camProp;

            if (subelement.HasAttribute(ComponentECamXmlKeyWords.Key_NodeControlPointMasterPosition)) {
                double.TryParse(AnyTypeConverter.GetValueStrByCulture(subelement.GetAttribute(ComponentECamXmlKeyWords.Key_NodeControlPointMasterPosition)), out var value);
                cpData.MasterPosition = value;
            }

            if (subelement.HasAttribute(ComponentECamXmlKeyWords.Key_NodeControlPointSlavePosition)) {
                double.TryParse(AnyTypeConverter.GetValueStrByCulture(subelement.GetAttribute(ComponentECamXmlKeyWords.Key_NodeControlPointSlavePosition)), out var value);
                cpData.SlavePosition = value;
            }

            if (subelement.HasAttribute(ComponentECamXmlKeyWords.Key_NodeControlPointSlaveVelocity)) {
                double.TryParse(AnyTypeConverter.GetValueStrByCulture(subelement.GetAttribute(ComponentECamXmlKeyWords.Key_NodeControlPointSlaveVelocity)), out var value);
                cpData.SlaveVelocity = value;
            }

            if (subelement.HasAttribute(ComponentECamXmlKeyWords.Key_NodeControlPointSlaveAcceleration)) {
                double.TryParse(AnyTypeConverter.GetValueStrByCulture(subelement.GetAttribute(ComponentECamXmlKeyWords.Key_NodeControlPointSlaveAcceleration)), out var value);
                cpData.SlaveAcceleration = value;
            }

            if (subelement.HasAttribute(ComponentECamXmlKeyWords.Key_NodeControlPointSlaveJerk)) {
                double.TryParse(AnyTypeConverter.GetValueStrByCulture(subelement.GetAttribute(ComponentECamXmlKeyWords.Key_NodeControlPointSlaveJerk)), out var value);
                cpData.SlaveJerk = value;
            }

            if (subelement.HasAttribute(ComponentECamXmlKeyWords.Key_NodeControlPointSymmetry)) {
                double.TryParse(AnyTypeConverter.GetValueStrByCulture(subelement.GetAttribute(ComponentECamXmlKeyWords.Key_NodeControlPointSymmetry)), out var value);
                cpData.Symmetry = value;
            }

            if (subelement.HasAttribute(ComponentECamXmlKeyWords.Key_NodeControlPointResolution)) {
                // The resolution goes through the same culture helper as the doubles, then
                // int.TryParse. Bad text stores 0.
                int.TryParse(AnyTypeConverter.GetValueStrByCulture(subelement.GetAttribute(ComponentECamXmlKeyWords.Key_NodeControlPointResolution)), out var value);
                cpData.Resolution = value;
            }

            camProp = _EcamData.SuperManager.Properties as ECamProperties;

            if (subelement.HasAttribute(ComponentECamXmlKeyWords.Key_NodeControlPointCamCurve)) {
                var temp = EnumHelper<T>.Parse(subelement.GetAttribute(ComponentECamXmlKeyWords.Key_NodeControlPointCamCurve));
                // The stored curve token is parsed as T and unboxed to its int value. That value
                // is used as the index into the curve collection, mirroring the writer, which
                // converts curve.Id into T.
                var index = (int)(object)temp;

                cpData.CurveInfo = camProp.Curves.GetCurveByIndex(index);
            }

            return cpData;
        }

        protected void RestoreTappetGroupManagerByDefault() {
            // The null check covers files saved with no tappet groups, because the writer omits
            // this node in that case.
            if (_TappetGroupManagerNode != null && _TappetGroupManagerNode.HasChildNodes) {
                var tpGroupList = new List<NodeTappetDataGroup>();

                foreach (var node in _TappetGroupManagerNode.ChildNodes) {
                    var tpGroup = RestoreTappetGroupByDefault((XmlElement)node);

                    if (tpGroup != null) {
                        tpGroupList.Add(tpGroup);
                    }
                }

                // Replaces the manager's groups with the restored list in one call.
                _EcamData.TappetGroupManager.ReCreateTappetGroupsByList(tpGroupList);
            }
        }

        protected virtual NodeTappetDataGroup RestoreTappetGroupByDefault(XmlElement element) {
            // Each group is created bound to the same ECamData being restored.
            var group = new NodeTappetDataGroup(_EcamData);

            if (element.HasAttribute(ComponentECamXmlKeyWords.Key_NodeTappetDataGroupId)) {
                int.TryParse(element.GetAttribute(ComponentECamXmlKeyWords.Key_NodeTappetDataGroupId), out var value);
                group.GroupID = value;
            }

            if (element.HasAttribute(ComponentECamXmlKeyWords.Key_NodeTappetDataGroupIsShown)) {
                bool.TryParse(element.GetAttribute(ComponentECamXmlKeyWords.Key_NodeTappetDataGroupIsShown), out var value);
                group.IsShown = value;
            }

            if (element.HasAttribute(ComponentECamXmlKeyWords.Key_NodeTappetDataGroupShownColor)) {
                int.TryParse(element.GetAttribute(ComponentECamXmlKeyWords.Key_NodeTappetDataGroupShownColor), out var value);
                // The integer is read as 32-bit ARGB. For example, -16777216 becomes opaque black,
                // matching the writer's ToArgb. A failed parse gives 0, which is fully transparent
                // black.
                group.ShownColor = Color.FromArgb(value);
            }

            // Each child element becomes one TappetData, and the group's points are then rebuilt
            // from that list in one call.
            if (element.HasChildNodes) {
                var tpDataList = new List<TappetData>();

                foreach (var node in element.ChildNodes) {
                    var tpData = RestoreTappetDataByDefault((XmlElement)node);

                    if (tpData != null) {
                        tpDataList.Add(tpData);
                    }
                }

                group.ReCreateTappetPointsByList(tpDataList);
            }

            return group;
        }

        protected virtual TappetData RestoreTappetDataByDefault(XmlElement subelement) {
            // Starts from TappetData(0, 0), so positions missing from the node keep those
            // constructor values.
            var tpData = new TappetData(0, 0);

            if (subelement.HasAttribute(ComponentECamXmlKeyWords.Key_NodeTappetDataMasterPosition)) {
                double.TryParse(AnyTypeConverter.GetValueStrByCulture(subelement.GetAttribute(ComponentECamXmlKeyWords.Key_NodeTappetDataMasterPosition)), out var value);
                tpData.MasterPosition = value;
            }

            if (subelement.HasAttribute(ComponentECamXmlKeyWords.Key_NodeTappetDataSlavePosition)) {
                double.TryParse(AnyTypeConverter.GetValueStrByCulture(subelement.GetAttribute(ComponentECamXmlKeyWords.Key_NodeTappetDataSlavePosition)), out var value);
                tpData.SlavePosition = value;
            }

            if (subelement.HasAttribute(ComponentECamXmlKeyWords.Key_NodeTappetDataPassInPositiveDirection)) {
                // The two direction attributes are parsed with their own enum types through
                // EnumHelper.
                var value = EnumHelper<ECamTappetPassPositiveDirection>.Parse(subelement.GetAttribute(ComponentECamXmlKeyWords.Key_NodeTappetDataPassInPositiveDirection));
                tpData.PassInPositiveDirection = value;
            }

            if (subelement.HasAttribute(ComponentECamXmlKeyWords.Key_NodeTappetDataPassInNegativeDirection)) {
                var value = EnumHelper<ECamTappetPassNegativeDirection>.Parse(subelement.GetAttribute(ComponentECamXmlKeyWords.Key_NodeTappetDataPassInNegativeDirection));
                tpData.PassInNegativeDirection = value;
            }

            return tpData;
        }

        #endregion

        #region[Private Method]

        /// <summary>
        /// Caches the root and looks up the two manager children by element name. Either lookup
        /// returns null when that child is absent.
        /// </summary>
        private void GetDocumentFormat(XmlElement element) {
            _CamDataNode = element;
            _ControlPointNode = _CamDataNode[ComponentECamXmlKeyWords.Key_NodeControlPontManager];
            _TappetGroupManagerNode = _CamDataNode[ComponentECamXmlKeyWords.Key_NodeTappetDataGroupManager];
        }

        #endregion
    }
}
