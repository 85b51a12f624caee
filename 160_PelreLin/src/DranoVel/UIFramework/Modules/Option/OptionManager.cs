/*
 * Persists option editor state to and from an XML file. Save builds an Options root with one
 * Option element per editor resolved through IoC; each element is tagged with PagePath and
 * PageName and then filled by the editor itself. Open reads the first Options element back and
 * hands each Option element to the editor whose path and name match. The file write in Save is
 * wrapped in a named mutex.
 */
namespace PelreLin.DranoVel.UIFramework.Modules.Option
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Xml.Linq;
    using Caliburn.Micro;

    [Export(typeof(IOptionManager))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class OptionManager : IOptionManager
    {
        private static readonly string mutextName = "OptionManager";
        public static readonly string OptionNodeName = "Option";

        public static readonly string OptionManagerNodeName = "Options";

        /// <summary>
        /// Resolved afresh from the IoC container on every access, so each loop over Options
        /// re-queries the container.
        /// </summary>
        public IEnumerable<IOptionEditorViewModel> Options
        {
            get { return IoC.GetAll<IOptionEditorViewModel>(); }
        }

        public void Open(string path)
        {
            if (File.Exists(path))
            {
                var document = XDocument.Load(path);
                var optionNodes = document?.Descendants(OptionManagerNodeName)?.FirstOrDefault();
                if (optionNodes != null)
                {
                    LoadXml(optionNodes);
                }
            }
        }

        /// <summary>
        /// Elements without a PageName are skipped, and elements matching no editor are ignored;
        /// only the first matching editor receives each element. A missing PagePath attribute
        /// yields null, which matches only an editor whose PagePath is also null, because
        /// string.Compare orders null as equal only to null.
        /// </summary>
        public void LoadXml(XElement source)
        {
            foreach (var optionNode in source.Descendants(OptionNodeName))
            {
                var pageName = optionNode.Attribute("PageName")?.Value;
                var pagePath = optionNode.Attribute("PagePath")?.Value;
                if (!string.IsNullOrEmpty(pageName))
                {
                    var option = Options.FirstOrDefault(item =>
                        string.Compare(item.PagePath, pagePath) == 0 && string.Compare(item.PageName, pageName) == 0);
                    option?.LoadXml(optionNode);
                }
            }
        }

        public void Save(string path)
        {
            var document = new XDocument(new XDeclaration("1.0", "utf-8", "yes"), new XComment("Options save only"));
            var options = new XElement(OptionManagerNodeName);
            document.Add(options);
            AppendXml(options);

            // The named mutex serializes the write against other code holding a mutex of the same
            // name, possibly in another process.
            using (var mutex = new Mutex(false, mutextName))
            {
                try
                {
                    if (mutex.WaitOne())
                    {
                        document.Save(path);
                    }
                }
                finally
                {
                    mutex.ReleaseMutex();
                }
            }
        }

        public void AppendXml(XElement source)
        {
            foreach (var option in Options)
            {
                var child = new XElement(OptionNodeName, new XAttribute("PagePath", option.PagePath),
                  new XAttribute("PageName", option.PageName));
                option.AppendXml(child);
                source.Add(child);
            }
        }
    }
}
