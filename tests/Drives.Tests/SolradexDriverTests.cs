using System;
using System.Linq;
using PelreLin.DIAStudio.UIFramework.Globalization;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Solradex.Device;
using PelreLin.DranoVel.Solradex.Function.ECam;
using PelreLin.DranoVel.Solradex.Function.Io;
using PelreLin.DranoVel.Solradex.Function.Pr;
using PelreLin.DranoVel.UIFramework;
using Xunit;

/// <summary>The drive module (digital I/O, PR, E-CAM) in the tree the device builds.</summary>
public class SolradexDriverTests
{
    [Fact]
    public void DeviceTreeReachesTheDriveModulesDigitalIoPrAndECamNodes()
    {
        if (!UriParser.IsKnownScheme("pack"))
        {
            UriParser.Register(new GenericUriParser(GenericUriParserOptions.GenericAuthority), "pack", -1);
        }
        var languageManager = new LanguageManager();
        languageManager.AddResource(new NoTexts());
        languageManager.ChangeLanguage("en-US", false);
        UIFrameworkManager.LanguageManager = languageManager;
        UIFrameworkManager.CommandManager = new CommandList();   // the device node's context menu takes its entries from it
        // The B2 drive's description file, as SolradexDriveTests installs it; the device made as the
        // main application's "add device" makes it: the product class names the device type.
        SolradexDriveTests.InstallDdf("0x05A003");
        var device = Assert.IsType<SolradexDevice>(PelreLin.DranoVel.DranoVel.Common.Device.DeviceCommonFunctionManager.CreateDeviceByDDF("0003", "0x05A003", "1.00"));
        try
        {
            var tree = device.DeviceTreeNode;
            var keys = device.FunctionNode.Keys.ToList();
            Assert.Equal(keys.Count, tree.Nodes.Count);   // one child node a tool
            Assert.IsType<SolradexIoControl>(device.FunctionNode["DigitalIOControl"]);
            Assert.IsType<SolradexPr>(device.FunctionNode["Pr"]);
            Assert.IsType<SolradexECam>(device.FunctionNode["E-CAM"]);
            Assert.NotNull(tree.Nodes[keys.IndexOf("E-CAM")].DoubleClick);   // the E-CAM node opens its editor
        }
        finally
        {
            device.Dispose();
        }
    }

    private class CommandList : PelreLin.DranoVel.UIFramework.Commands.ICommandManager
    {
        public System.Collections.Generic.IEnumerable<PelreLin.DranoVel.UIFramework.Commands.CommandViewModel> Commands => Enumerable.Empty<PelreLin.DranoVel.UIFramework.Commands.CommandViewModel>();
        public PelreLin.DranoVel.UIFramework.Commands.CommandViewModel GetCommand(Type commandType) => new PelreLin.DranoVel.UIFramework.Commands.CommandViewModel();
        public void Save(string fullPath) { }
        public void AppendXml(System.Xml.Linq.XElement source) { }
        public void Open(string fullPath) { }
        public void LoadXml(System.Xml.Linq.XElement xmlCommands) { }
    }

    private class NoTexts : PelreLin.DranoVel.UIFramework.Globalization.ILanguageResource
    {
        public System.Globalization.CultureInfo CurrentCulture { get; set; } = new System.Globalization.CultureInfo("en-US");
        public string BaseName => "Common";
        public string GetString(string name) => null;
    }
}
