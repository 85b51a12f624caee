namespace EcEniEngine.EniGenerator
{
	/// <summary>
	/// Dependency container for Process Data Variable Alias 
	/// </summary>
	internal class EcDependencyVariableAlias
	{
		/// <summary>
		/// Container for Process Data Variable Alias
		/// </summary>
		public EcConfigVariableAlias Information { get; set; }

		/// <summary>
		/// Name of the process data variable alias
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Bit offset of the process data variable alias within the process data image
		/// </summary>
		public uint Offset { get; set; }

		/// <summary>
		/// Constructor for Process Data Variable Alias dependency container
		/// </summary>
		/// <param name="info"></param>
		protected EcDependencyVariableAlias(EcConfigVariableAlias info)
		{
			this.Information = info;
		}
		/// <summary>
		/// Generate a list of variable alias dependency containers for the appropriate Ethercat Slave
		/// </summary>
		/// <param name="slave"></param>
		public static void GenerateAliasOffsets(EcDependencySlave slave)
		{
			// Clearing first keeps repeated generation from accumulating aliases.
			slave.AliasList.Clear();
			foreach (EcConfigVariableAlias info in slave.Configuration.Settings.AliasList)
			{
				EcDependencyVariableAlias alias = new EcDependencyVariableAlias(info);
				foreach (EcDependencyPdo pdo in slave.ProcessData.PdoList)
				{
					// find appropriate pdo for alias
					if (pdo.Information.Index == info.PdoIndex)
					{
						foreach (EcDependencyPdoEntry pdoEntry in pdo.PdoEntries)
						{
							// find appropriate pdo entry for alias
							if (pdoEntry.Information.Index == info.PdoEntryIndex && pdoEntry.Information.Subindex == info.PdoEntrySubIndex)
							{
								// The name joins the custom slave name, PDO name, entry name and
								// alias name with dots, for example "Slave1.Inputs.Value.Alias".
								alias.Name = slave.Configuration.Settings.CustomName + "." + pdo.Information.Name + "." + pdoEntry.Information.Name + "." + info.Name;
								if (info.IsRelativeOffset == true)
								{
									// A relative offset is counted from the entry's bit offset; an
									// alias offset of 3 on an entry at bit 16 gives 19.
									alias.Offset = info.BitOffset + pdoEntry.BitOffs;
								}
								else
								{
									alias.Offset = info.BitOffset;
								}
								// An alias is added only when both the PDO and its entry are
								// found, so aliases with no match are silently dropped.
								slave.AliasList.Add(alias);
								break;
							}
						}
						// Only the first PDO with a matching index is searched, even if its
						// entries hold no match.
						break;
					}
				}
			}
		}

	} // public class EcDependencyVariableAlias
}
