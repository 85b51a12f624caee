using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Plc.Corner.Motion.ECam.Model;
using PelreLin.Plc.AS.Motion.ECam.Model;
using PelreLin.Plc.DVP.Motion.ECam.Model;
using PelreLin.Plc.WJ.Motion.ECam.Model;
using PelreLin.Plc.AH.Motion.ECam.Model;
using PelreLin.Designer.Application.Package.Common;
using PelreLin.Designer.Application.Package.ECam;
using System;
using System.Linq;
using System.Windows;
using System.Xml;
using Xunit;

namespace Motion.Tests
{
    public class ECamJobTests
    {
        private static ECamManager CreateManager(string series)
        {
            switch (series)
            {
                case "Corner":
                    return new ECamManagerCorner("Corner");
                case "AS":
                    return new ECamManagerAS("AS");
                case "WJ":
                    return new ECamManagerWJ("WJ");
                default:
                    return new ECamManagerDVP("DVP");
            }
        }

        private static ECamData NewCam(ECamManager manager)
        {
            var cam = (ECamData)manager.CreateECamData();
            cam.IdentifierName.RString = manager.GenerateNewECamNameByKeyword("ECam_");
            manager.AddNewECam(cam);
            return cam;
        }

        // Create a cam, edit its points and curve, save the manager and load it into a new one.
        [Theory]
        [InlineData("Corner")]
        [InlineData("DVP")]
        [InlineData("AS")]
        [InlineData("WJ")]
        public void CreateEditSaveAndLoadCam(string series)
        {
            ECamManager manager = CreateManager(series);
            ECamData cam = NewCam(manager);
            var points = cam.ControlPointManager;
            int count = points.NodeControlPointList.Count;

            NodeControlPoint inserted = points.InsertNodeControlPoint(new Vector(36, 90));
            Assert.Equal(count + 1, points.NodeControlPointList.Count);
            points.MoveTo(inserted, new Vector(30, 100));
            Assert.Equal(100, inserted.SlavePositionReally);
            Assert.NotNull(points.NodeControlPointList.First().ControlPoint.CurveAlgorithm);

            byte[] saved = manager.CreateSaveFileData();
            ECamManager loaded = CreateManager(series);
            loaded.LoadFileData(saved);

            var loadedCam = (ECamData)loaded.GetECamDatas().Single();
            Assert.Equal(cam.IdentifierName.RString, loadedCam.IdentifierName.RString);
            var loadedPoints = loadedCam.ControlPointManager.NodeControlPointList;
            Assert.Equal(count + 1, loadedPoints.Count);
            Assert.Equal(30, loadedPoints[1].MasterPositionReally, 6);
            Assert.Equal(100, loadedPoints[1].SlavePositionReally, 6);
        }

        // A point that leaves no room to its neighbours lies outside the range the cam allows.
        [Fact]
        public void PointOutOfRangeIsRefused()
        {
            ECamData cam = NewCam(CreateManager("Corner"));
            var points = cam.ControlPointManager;
            double gap = points.MinIntervalIfMasterPosition;
            points.InsertNodeControlPoint(new Vector(gap * 1.5, 0));
            Assert.Equal(3, points.NodeControlPointList.Count);

            Assert.ThrowsAny<Exception>(() => points.InsertNodeControlPoint(new Vector(gap, 0)));
            Assert.Equal(3, points.NodeControlPointList.Count);
        }

        // The package's factory gives each controller series its own cam manager and cam page (under
        // Xvfb), and a cam made through it is saved to its XML and loaded by that series' cam classes.
        [Theory]
        [InlineData(PlcMachineNames.AH10EMC, typeof(ECamManagerAH))]
        [InlineData(PlcMachineNames.DVP15MC, typeof(ECamManagerWJ))]
        [InlineData(PlcMachineNames.QUAMEVIK, typeof(ECamManagerCorner))]
        [InlineData(PlcMachineNames.AS332T, typeof(ECamManagerAS))]
        [InlineData(PlcMachineNames.DVPES3, typeof(ECamManagerDVP))]
        [InlineData(PlcMachineNames.VFD_C2000Plus, typeof(ECamManagerC2000))]
        public void PackageCreatesSeriesManagerAndItsCamSavesAndLoads(string machineName, Type managerType)
        {
            var package = new DevicePackageECam();
            var manager = (ECamManager)package.CreateManager(machineName, "<DeviceInformation/>");
            Assert.IsType(managerType, manager);
            ECamData cam = NewCam(manager);
            cam.ControlPointManager.InsertNodeControlPoint(new Vector(30, 100));
            using (var page = package.CreateUserControl(cam))
                Assert.StartsWith(managerType.Namespace.Replace(".Model", ".UI"), ((PelreLin.Component.Common.UI.XtraUserControlBase)page).GetViewModel().GetType().Namespace);

            XmlElement saved = cam.ToXmlElement(new XmlDocument());
            var loaded = (ECamData)new DevicePackageECam().CreateManager(machineName, "<DeviceInformation/>").CreateECamData();
            loaded.FromXmlElement(saved);
            Assert.IsType(cam.GetType(), loaded);
            Assert.Equal(cam.IdentifierName.RString, loaded.IdentifierName.RString);
            Assert.Equal(100, loaded.ControlPointManager.NodeControlPointList[1].SlavePositionReally, 6);
        }

        // A Corner cam saved before compile options existed (no CompileFormat element) still loads.
        [Fact]
        public void CornerCamWithoutCompileFormatLoads()
        {
            ECamData cam = NewCam(CreateManager("Corner"));
            cam.ControlPointManager.InsertNodeControlPoint(new Vector(30, 100));
            XmlElement saved = cam.ToXmlElement(new XmlDocument());
            foreach (XmlNode node in saved.GetElementsByTagName("CompileFormat").Cast<XmlNode>().ToList())
                node.ParentNode.RemoveChild(node);

            var loaded = (ECamData)CreateManager("Corner").CreateECamData();
            loaded.FromXmlElement(saved);
            Assert.Equal(100, loaded.ControlPointManager.NodeControlPointList[1].SlavePositionReally, 6);
        }

        // A WJ cam whose name is longer than the 32 bytes of its cam-table slot is saved and loaded.
        [Fact]
        public void WJCamWithLongNameSavesAndLoads()
        {
            ECamManager manager = CreateManager("WJ");
            ECamData cam = NewCam(manager);
            cam.IdentifierName.RString = "ECam_" + new string('A', 40);

            ECamManager loaded = CreateManager("WJ");
            loaded.LoadFileData(manager.CreateSaveFileData());
            Assert.Equal(cam.IdentifierName.RString, ((ECamData)loaded.GetECamDatas().Single()).IdentifierName.RString);
        }

        // A curve whose symmetry is 1 still ends at its end point.
        [Fact]
        public void CurveWithSymmetryOneEndsAtItsEndPoint()
        {
            var curve = new PelreLin.Component.Motion.ECam.Model.CurveAlgorithm.DMarsPolynomial7();
            curve.CalculateCoefficients(new Vector(0, 0), new Vector(10, 100), 1);
            Assert.Equal(100, curve.GetY(10), 6);
        }

        // A comment in the cam configuration does not stop its settings from being read.
        [Fact]
        public void ConfigurationWithCommentIsRead()
        {
            var manager = (ECamManager)new DevicePackageECam().CreateManager(PlcMachineNames.DVPES3, "<DeviceInformation><!-- limits --><Properties MaxNumberOfECam=\"3\"/></DeviceInformation>");
            Assert.Equal(3, manager.Properties.MaxSupportECamNumber);
        }
    }
}
