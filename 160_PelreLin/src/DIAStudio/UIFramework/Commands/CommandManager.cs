/*
 * Keeps every CommandViewModel exported through MEF and persists their keyboard shortcuts as XML.
 * Save builds a Commands root, AppendXml adds one Command element with GroupKey, Key and
 * KeyGesture children for each keyed command, and the file is written under a named mutex. Open
 * hands the first Commands element to LoadXml, which finds commands by GroupKey and Key, ignoring
 * case, and replaces their gestures. The Shared policy makes one instance serve the whole
 * container.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Xml.Linq;

namespace PelreLin.DIAStudio.UIFramework.Commands
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(ICommandManager))]
    public class CommandManager : ICommandManager
    {
        [ImportMany] private List<CommandViewModel> commandDefinitions;

        public IEnumerable<CommandViewModel> Commands
        {
            get { return this.commandDefinitions; }
        }

        public CommandViewModel GetCommand(Type commandType)
        {
            // Matches the exact runtime type, not subclasses; First throws
            // InvalidOperationException when nothing matches.
            return commandDefinitions.First(x => x.GetType() == commandType);
        }

        /// <summary>
        /// A named mutex is shared across processes, so concurrent Save calls that use this name
        /// write the file one at a time.
        /// </summary>
        private static readonly string mutextName = "CommandManager";

        public static readonly string CommandManagerNodeName = "Commands";
        public void Save(string fullPath)
        {

            XDocument document = new XDocument(new XDeclaration("1.0", "utf-8", "yes"), new XComment("Command Shortcut Setting"));
            XElement commandElement = new XElement(CommandManagerNodeName);
            document.Add(commandElement);

            AppendXml(commandElement);

            using (Mutex mutex = new Mutex(false, mutextName))
            {
                try
                {
                    if (mutex.WaitOne())
                    {
                        document.Save(fullPath);
                    }
                }
                finally
                {
                    mutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Commands that are not CommandBases, or that have an empty Key, are skipped. Any
        /// exception ends the loop and is discarded, so the elements added before it remain in
        /// source.
        /// </summary>
        public void AppendXml(XElement source)
        {
            var parent = source;
            try
            {
                foreach (CommandBases command in Commands.OfType<CommandBases>())
                {
                    if (!string.IsNullOrEmpty(command.Key))
                    {
                        var ele = new XElement("Command",
                            new XAttribute("GroupKey", command.GroupKey),
                            new XAttribute("Key", command.Key));

                        // A MultiKeyGesture writes one KeyGesture element per string from
                        // GetSaveKeyGestures, and none when it is empty. Any other gesture type is
                        // written once as its invariant-culture display string; a null gesture
                        // writes none.
                        if (command.KeyGesture is MultiKeyGesture)
                        {
                            var multiGesture = command.KeyGesture as MultiKeyGesture;
                            if (multiGesture.KeyGestures.Count > 0)
                            {
                                foreach (var gestureStr in multiGesture.GetSaveKeyGestures())
                                {
                                    ele.Add(new XElement("KeyGesture", gestureStr));
                                }
                            }
                        }
                        else if (command.KeyGesture != null)
                        {
                            ele.Add(new XElement("KeyGesture", command.KeyGesture.GetDisplayStringForCulture(CultureInfo.InvariantCulture)));
                        }

                        parent.Add(ele);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public void Open(string fullPath)
        {
            XDocument document = XDocument.Load(fullPath);

            IEnumerable<XElement> nodes = document?.Descendants(CommandManagerNodeName);
            XElement root = nodes?.FirstOrDefault();

            this.LoadXml(root);
        }

        /// <summary>
        /// Example: a Command element with GroupKey "bop_bookmark", Key "BOP_BOOKMARK_NEXT" and one
        /// KeyGesture child gives BookmarkNextCommand a new MultiKeyGesture in place of its F12
        /// default. An element without KeyGesture children leaves the gesture unchanged, and an
        /// element matching no command is ignored.
        /// </summary>
        public void LoadXml(XElement xmlCommands)
        {
            foreach (XElement item in xmlCommands?.Descendants("Command"))
            {
                string groupkey = item.Attribute("GroupKey")?.Value;
                string itemkey = item.Attribute("Key")?.Value;

                var cmds = Commands.OfType<CommandBases>().Where(command => string.Compare(command.GroupKey, groupkey, true) == 0 && string.Compare(command.Key, itemkey, true) == 0);

                if (cmds != null)
                {
                    foreach (CommandBases command in cmds)
                    {
                        var ges = item.Descendants("KeyGesture");
                        if (ges != null && ges.Count() > 0)
                        {
                            List<MultiHotKey> gestureList = new List<MultiHotKey>();
                            foreach (var gestureEle in ges)
                            {
                                gestureList.Add(HotKeyConvert.ConvertFromInvariantString(gestureEle.Value));
                            }
                            command.KeyGesture = new MultiKeyGesture(gestureList);
                        }
                    }
                }
            }
        }
    }
}
