/*
 * Resolves each configured variable alias against the slave's PDO entries to work out its full
 * name and bit offset. The resolved aliases are then written as Variable elements.
 * GenerateAliasOffsets must run on each slave first, because GenerateXml reads only what that
 * method stored in each slave's AliasList. Instances are created only inside the class, since the
 * constructor is protected.
 */
using System;
using System.Xml;

namespace EcEniEngine
{
    internal class EcDependencyVariableAlias
    {
        public EcConfigVariableAlias Information
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public UInt32 Offset
        {
            get;
            set;
        }

        protected EcDependencyVariableAlias(EcConfigVariableAlias info)
        {
            Information = info;
        }

        /// <summary>
        /// Generates all required variable aliases into the "AliasList" property of the specified slave.
        /// </summary>
        public static void GenerateAliasOffsets(EcDependencySlave slave)
        {
            // Clearing first means a repeated call rebuilds the list instead of appending
            // duplicates.
            slave.AliasList.Clear();

            foreach (var alias in slave.Configuration.Settings.AliasList)
            {
                // If no PDO matches the alias, or no entry in the matching PDO matches it, the
                // alias is left out silently.
                EcDependencyVariableAlias depAlias = new EcDependencyVariableAlias(alias);

                foreach (var pdo in slave.ProcessData.PdoList)
                {
                    if (pdo.Information.Index == alias.PdoIndex)
                    {
                        foreach (var pdoEntry in pdo.PdoEntries)
                        {
                            if (pdoEntry.Information.Index == alias.PdoEntryIndex && pdoEntry.Information.Subindex == alias.PdoEntrySubIndex)
                            {
                                // The name joins the slave's custom name, the PDO name, the entry
                                // name and the alias name, separated by dots.
                                depAlias.Name = slave.Configuration.Settings.CustomName + "." + pdo.Information.Name + "."
                                + pdoEntry.Information.Name + "." + alias.Name;

                                // A relative offset adds the entry's bit offset. For example, an
                                // alias offset of 3 with an entry at bit 64 gives 67. An absolute
                                // offset is used as it is.
                                if (alias.IsRelativeOffset)
                                {
                                    depAlias.Offset = alias.BitOffset + pdoEntry.BitOffs;
                                }
                                else
                                {
                                    depAlias.Offset = alias.BitOffset;
                                }

                                slave.AliasList.Add(depAlias);
                                break;
                            }
                        }

                        // Only the first PDO with the matching index is searched, even when no
                        // entry in it matched.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Generate output or input aliases
        /// </summary>
        public static void GenerateXml(XmlWriter writer, EcConfigDevice device, bool isOutput)
        {
            // Slaves are visited in device order, and within each slave the aliases keep their
            // AliasList order.
            foreach (EcConfigSlave slave in device.Slaves)
            {
                foreach (EcDependencyVariableAlias alias in slave.Dependency.AliasList)
                {
                    // Keeps only the aliases whose IsOutput equals isOutput, so a single call
                    // writes either the output side or the input side.
                    if ((isOutput && alias.Information.IsOutput) || (!isOutput && !alias.Information.IsOutput))
                    {

                        writer.WriteStartElement("Variable");
                        writer.WriteElementString("Name", alias.Name);

                        if (alias.Information.DataType != null)
                        {
                            writer.WriteElementString("DataType", alias.Information.DataType);
                        }

                        writer.WriteElementString("BitSize", alias.Information.BitSize.ToString());
                        writer.WriteElementString("BitOffs", alias.Offset.ToString());

                        writer.WriteEndElement();
                    }
                }
            }
        }
    }
}
