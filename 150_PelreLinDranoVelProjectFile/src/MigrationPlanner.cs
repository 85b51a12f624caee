/*
 * Builds and runs a chain of version migrations for project files. A Builder collects node
 * instances keyed by their version parsed as an integer, can drop older ones at a baseline, and
 * Build hands the rest to the planner. The planner indexes them by version string and links each
 * node's previous version to its own. Run loads the contents with the node matching the file's
 * version, then follows the links, letting each later node migrate the structure until no link
 * remains. Validate checks that the links form one chain from a single start to a single end.
 */
using PelreLin.DranoVel.Common.Utility;
using PelreLin.DranoVel.Common.Utility.Extension;
using PelreLin.DranoVel.IO;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.ProjectFile
{
    /// <summary>
    /// A migration planner used to handle migration plan.
    /// </summary>
    public sealed class MigrationPlanner
    {
        /// <summary>
        /// The migration node dictionary.
        /// Key: Version.
        /// Value: A migration node with this version.
        /// </summary>
        private readonly Dictionary<string, MigrationNode> _versionDict;

        /// <summary>
        /// The migration path dictionary.
        /// Key: Current (source) version.
        /// Value: Next (destination) version.
        /// </summary>
        private readonly Dictionary<string, string> _nextVersionDict;

        /// <summary>
        /// Discard previous nodes to save memory.
        /// </summary>
        public MigrationPlanner(Builder builder)
            : this()
        {
            if (builder == null)
            {
                throw new ArgumentNullException(nameof(builder));
            }

            // Apply known migration nodes.
            foreach (var migrationNode in builder.MigrationNodes)
            {
                // MigrationNodes is enumerated here, so only nodes at or above the baseline are
                // registered, and each Add also records that node's incoming link.
                Add(migrationNode);
            }

            // Remove the link at the baseline.
            if (builder.Baseline?.PreviousVersion != null)
            {
                // The baseline node still links from its PreviousVersion, which is not registered
                // here; removing that entry leaves the baseline as the first source in the path
                // dictionary. Without SetBaseline the lowest version is the baseline, and an
                // initial node has no previous version, so nothing is removed.
                _nextVersionDict.Remove(builder.Baseline.PreviousVersion);
            }
        }

        /// <summary>
        ///      Initializes a new instance of the MigrationPlanner class.
        /// </summary>
        private MigrationPlanner()
        {
            _versionDict = new Dictionary<string, MigrationNode>();
            _nextVersionDict = new Dictionary<string, string>();
        }

        /// <summary>
        /// Add a migration node.
        /// </summary>
        /// <param name="migrationNode">A migration node.</param>
        public void Add(MigrationNode migrationNode)
        {
            // Versions are matched as exact strings here, so "0001" and "1" are different keys
            // even though the Builder parses both to 1.
            if (string.IsNullOrWhiteSpace(migrationNode.Version))
            {
                throw new ArgumentException("Invalid format version detected: \"" + migrationNode.Version + "\"");
            }

            if (_versionDict.ContainsKey(migrationNode.Version))
            {
                throw new ArgumentException("Duplicate version is detected: \"" + migrationNode.Version + "\"");
            }

            _versionDict.Add(migrationNode.Version, migrationNode);
            UpdateMigrationPath(migrationNode);
        }

        /// <summary>
        /// Run migration.
        /// </summary>
        public MyResult<T> Run<T>(string version, string contents, string filePath) where T : IProjectStructure
        {
            // Load
            if (!_versionDict.TryGetValue(version, out var migrationNode))
            {
                LogService.Error($"Unable to load the project file: Incorrect project file version \"{version}\".");
                return MyResult<T>.Failure(ErrorType.VersionInconsistentError.GetDisplay());
            }

            LogService.Info($"Loading to {migrationNode.Version} project structure.");
            // For an initial node the contents are ignored and a new structure is generated; other
            // nodes deserialize the contents into their own version's structure type.
            IProjectStructure projectStructure = migrationNode.LoadProjectStructure(contents);
            if (projectStructure is IProjectStructureXml projectStructureXml)
            {
                // FilePath is set on the loaded object before any migration; whether it carries
                // over into later structures depends on each node's Migrate.
                projectStructureXml.FilePath = filePath;
            }

            // Migration
            while (true)
            {
                // Each pass follows the link from the current version and switches migrationNode
                // to the next version's node, whose Migrate produces its own structure type.
                // Example: links 0000 to 0001 and 0001 to 0002 with a file at 0001 load with node
                // 0001, migrate once with node 0002, then stop because 0002 has no link. A link to
                // an unregistered version also ends the loop.
                if (_nextVersionDict.TryGetValue(migrationNode.Version, out var nextVersion) && _versionDict.TryGetValue(nextVersion, out migrationNode))
                {
                    LogService.Info($"Migrating to {migrationNode.Version}.");
                    var migrationResult = migrationNode.Migrate(projectStructure);
                    if (migrationResult.Result == false)
                    {
                        // One failing step ends the whole run, and the structure migrated so far
                        // is discarded.
                        return MyResult<T>.Failure(migrationResult.ErrorMessage);
                    }

                    projectStructure = migrationResult.ReturnValue;
                }
                else
                {
                    break;
                }
            }

            // The structure from the newest reachable version must convert to T through
            // Convert.ChangeType, otherwise this throws instead of returning a failure.
            return MyResult<T>.OK((T)Convert.ChangeType(projectStructure, typeof(T)));
        }

        /// <summary>
        /// Validate the migration plan.
        /// </summary>
        /// <returns>Validation result.</returns>
        public bool Validate()
        {
            // With no nodes or no links there is no chain to check, so the plan is accepted, even
            // when several registered nodes have no links at all.
            if (_versionDict.Count == 0)
            {
                return true;
            }

            if (_nextVersionDict.Count == 0)
            {
                return true;
            }

            // Example: nodes 0000 (no previous), 0001 (after 0000) and 0002 (after 0001) give
            // sources {0000, 0001} and destinations {0001, 0002}; only 0000 is source-only, only
            // 0002 is destination-only, and their union covers all three versions, so Validate
            // returns true.
            var version = new HashSet<string>(_versionDict.Keys);
            var sourceVersion = new HashSet<string>(_nextVersionDict.Keys);
            var destinationVersion = new HashSet<string>(_nextVersionDict.Values);

            if (!ValidateSourceVersion(sourceVersion, destinationVersion))
            {
                return false;
            }

            if (!ValidateDestinationVersion(sourceVersion, destinationVersion))
            {
                return false;
            }

            if (!ValidateVersionMapping(version, sourceVersion, destinationVersion))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Update the migration path to the migration planner.
        /// </summary>
        private void UpdateMigrationPath(MigrationNode migrationNode)
        {
            // An empty previous version marks a starting node, which gets no incoming link.
            if (string.IsNullOrWhiteSpace(migrationNode.PreviousVersion))
            {
                return;
            }

            // The indexer overwrites, so when two nodes name the same previous version, the one
            // added last becomes the next step.
            _nextVersionDict[migrationNode.PreviousVersion] = migrationNode.Version;
        }

        private bool ValidateSourceVersion(in HashSet<string> sourceVersion, in HashSet<string> destinationVersion)
        {
            // Find the initial version.
            var sourceOnly = sourceVersion.Except(destinationVersion).ToList();
            // A version that only ever appears as a source starts a chain; two or more such
            // versions mean separate chains, so the plan is rejected, while zero is accepted.
            if (sourceOnly.Count > 1)
            {
                LogService.Warn($"Got more than one initial version on the migration planner: {sourceOnly.Count}.");
                return false;
            }

            return true;
        }

        private bool ValidateDestinationVersion(in HashSet<string> sourceVersion, in HashSet<string> destinationVersion)
        {
            // Find the latest version.
            var destinationOnly = destinationVersion.Except(sourceVersion).ToList();
            // Likewise, a version that only ever appears as a destination ends a chain, and more
            // than one end rejects the plan.
            if (destinationOnly.Count > 1)
            {
                LogService.Warn($"Got more than one latest version on the migration planner: {destinationOnly.Count}.");
                return false;
            }

            return true;
        }

        private bool ValidateVersionMapping(in HashSet<string> version, in HashSet<string> sourceVersion, in HashSet<string> destinationVersion)
        {
            var fullVersion = sourceVersion.Union(destinationVersion);
            // A registered version that appears in no link cannot be reached by migration; unlike
            // the two checks before it, this case throws instead of returning false.
            if (!version.IsSubsetOf(fullVersion))
            {
                var wrongMigrationVersion = string.Join(",", fullVersion.Except(version));

                LogService.Error($"Failed when searching for migration node: {wrongMigrationVersion}");
                throw new InvalidOperationException($"Failed when searching for migration node: {wrongMigrationVersion}");
            }

            return true;
        }

        public sealed class Builder
        {
            /// <summary>
            /// The migration node dictionary.
            /// Key: Version.
            /// Value: A migration node with this version.
            /// </summary>
            private readonly Dictionary<int, MigrationNode> _versionDict;

            /// <summary>
            /// -1 means no baseline has been set: MigrationNodes then keeps every node whose
            /// version parses to -1 or more, and Baseline falls back to the lowest version.
            /// </summary>
            private int _baselineVersion = -1;

            /// <summary>
            ///      Initializes a new instance of the Builder class.
            /// </summary>
            public Builder()
            {
                _versionDict = new Dictionary<int, MigrationNode>();
            }

            internal MigrationNode Baseline
            {
                get
                {
                    if (_versionDict.Count == 0)
                    {
                        return null;
                    }

                    if (_versionDict.TryGetValue(_baselineVersion, out var migrationNode))
                    {
                        return migrationNode;
                    }

                    // When no baseline is set, the node with the smallest parsed version is
                    // treated as the baseline.
                    return _versionDict[_versionDict.Keys.Min()];
                }
            }

            internal IEnumerable<MigrationNode> MigrationNodes
            {
                get
                {
                    // The filter runs at enumeration time, so a SetBaseline call made before Build
                    // applies whatever the order of the Add calls.
                    return _versionDict.Where(pair => pair.Key >= _baselineVersion).Select(pair => pair.Value);
                }
            }

            /// <summary>
            /// Add a migration node.
            /// </summary>
            /// <typeparam name="T">The instance type of a migration node.</typeparam>
            public Builder Add<T>()
                where T : MigrationNode
            {
                // Activator.CreateInstance needs T to have a public parameterless constructor; the
                // instance is used to read its Version and is then kept as the node.
                var migrationNode = (MigrationNode)Activator.CreateInstance(typeof(T));
                if (!int.TryParse(migrationNode.Version, out int version))
                {
                    throw new ArgumentOutOfRangeException("Invalid format version detected: \"" + migrationNode.Version + "\"");
                }

                // Versions are keyed as integers, for example "0003" as 3, so Dictionary.Add
                // throws ArgumentException when two node types parse to the same number, such as
                // "1" and "01".
                _versionDict.Add(version, migrationNode);

                return this;
            }

            public MigrationPlanner Build()
            {
                return new MigrationPlanner(this);
            }

            /// <summary>
            /// Set up the baseline.
            /// Historical migration nodes will be discarded.
            /// </summary>
            /// <param name="version">An existing version.</param>
            public Builder SetBaseline(int version)
            {
                // The version must already have been added, so SetBaseline has to follow the Add
                // for that version.
                if (!_versionDict.ContainsKey(version))
                {
                    throw new ArgumentOutOfRangeException($"The given version is not available: \"{version}\"");
                }

                _baselineVersion = version;
                return this;
            }

            /// <summary>
            /// Set up the baseline.
            /// Historical migration nodes will be discarded.
            /// </summary>
            /// <param name="versionString">An existing version in string format.</param>
            public Builder SetBaseline(string versionString)
            {
                // For example, "0002" parses to 2, which must then match a node that has already
                // been added.
                if (!int.TryParse(versionString, out int version))
                {
                    throw new ArgumentOutOfRangeException("Invalid format version detected: \"" + versionString + "\"");
                }

                return SetBaseline(version);
            }
        }
    }
}
