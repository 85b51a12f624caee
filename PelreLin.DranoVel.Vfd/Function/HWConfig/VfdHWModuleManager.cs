using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Configuration.ModuleSetting.ModelVFD;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.Vfd.Function.HWConfig
{
    /// <summary>
    /// The modules on the drive's rack and their parameter settings: it opens a module's parameter
    /// page, gathers their upload and download items, and saves and loads their settings.
    /// </summary>
    public class VfdHWModuleManager : IDisposable
    {
        public const string MODULES_NODE_NAME = "ModulesParameterSetting";
        public const string MODULE_NODE_NAME = "Module";

        private readonly IVfdResource vfdResource;
        private readonly ModuleSettingManager moduleSettingManager;
        private UploadItem uploadItem;
        private DownloadItem downloadItem;

        public VfdHWModuleManager(IVfdResource vfdResource, ModuleSettingManager moduleSettingManager)
        {
            this.vfdResource = vfdResource;
            this.moduleSettingManager = moduleSettingManager;
        }

        public List<IVfdModule> VfdModuleList { get; } = new List<IVfdModule>();

        private IEnumerable<IVfdParameterSettingNode> Settings =>
            VfdModuleList.Where(m => m?.ParameterSetting != null).Select(m => new IVfdParameterSettingNode(m));

        /// <summary>Opens the parameter page of the module in the axis's slot.</summary>
        public void OpenAxisModuleParmaterSettingView(IAxis axis)
        {
            if (axis == null)
                return;
            var module = VfdModuleList.FirstOrDefault(m => m?.ParameterSetting != null && m.ParameterSetting.SlotNumber == axis.SlotNumber);
            var view = module?.ParameterSetting.GetView();
            if (view != null)
                UIFrameworkManager.LayoutManager.AddDocumentPanel(view, true);
        }

        public UploadItem GetModulesParameterSettingUploadItems()
        {
            uploadItem = new UploadItem("ModulesParameterSetting", string.Empty);
            foreach (var node in Settings)
            {
                if (node.Node?.UploadItem != null)
                {
                    uploadItem.SetChildItem(node.Node.UploadItem);
                    node.Node.UploadItem.ParentNode = uploadItem;
                }
            }
            return uploadItem;
        }

        public void InitialModulesParameterSettingUploadItems()
        {
            foreach (var node in Settings)
                node.Node?.InitialUploadItem();
        }

        public DownloadItem GetModulesParameterSettingDownloadItems()
        {
            downloadItem = new DownloadItem("ModulesParameterSetting", string.Empty);
            foreach (var node in Settings)
            {
                if (node.Node?.DownloadItem != null)
                {
                    downloadItem.SetChildItems(new[] { node.Node.DownloadItem });
                    node.Node.DownloadItem.ParentNode = downloadItem;
                }
            }
            return downloadItem;
        }

        public void InitialModulesParameterSettingDownloadItems()
        {
            foreach (var node in Settings)
                node.Node?.InitialDownloadItem();
        }

        /// <summary>One element per module, by slot, holding what its parameter setting saves.</summary>
        public void SaveModulesParameterSetting(XElement source)
        {
            var modules = new XElement(MODULES_NODE_NAME);
            foreach (var node in Settings)
            {
                var element = new XElement(MODULE_NODE_NAME, new XAttribute("Slot", node.Module.ParameterSetting.SlotNumber));
                node.Node?.AppendXml(element);
                modules.Add(element);
            }
            source.Add(modules);
        }

        public void LoadModulesParameterSetting(XElement source)
        {
            var modules = source?.Element(MODULES_NODE_NAME);
            if (modules == null)
                return;
            foreach (var node in Settings)
            {
                var element = modules.Elements(MODULE_NODE_NAME)
                    .FirstOrDefault(e => (uint?)e.Attribute("Slot") == node.Module.ParameterSetting.SlotNumber);
                if (element != null)
                    node.Node?.ParserXml(element);
            }
        }

        public void Dispose()
        {
            foreach (var module in VfdModuleList)
                module?.Dispose();
            VfdModuleList.Clear();
            uploadItem?.Dispose();
            downloadItem?.Dispose();
        }

        /// <summary>A module with its parameter setting seen as a function node.</summary>
        private struct IVfdParameterSettingNode
        {
            public IVfdParameterSettingNode(IVfdModule module)
            {
                Module = module;
                Node = module.ParameterSetting as VfdNodeBase;
            }

            public IVfdModule Module { get; }
            public VfdNodeBase Node { get; }
        }
    }
}
