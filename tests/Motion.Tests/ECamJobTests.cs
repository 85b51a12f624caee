using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Plc.Corner.Motion.ECam.Model;
using PelreLin.Plc.AS.Motion.ECam.Model;
using PelreLin.Plc.DVP.Motion.ECam.Model;
using PelreLin.Plc.WJ.Motion.ECam.Model;
using System;
using System.Linq;
using System.Windows;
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
    }
}
