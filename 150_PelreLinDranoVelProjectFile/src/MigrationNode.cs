/*
 * Defines the nodes of a project file version chain. Each node names its version and previous
 * version, and can load, serialize and migrate a structure. The planner loads a file with the node
 * matching its version, then calls Migrate on each later node. An initial node creates a fresh
 * structure, while a typed node converts from its source type to its destination type.
 */
using PelreLin.DranoVel.Common.Utility;
using System;
using PelreLin.DranoVel.Common.Utility.Extension;

namespace PelreLin.DranoVel.ProjectFile
{
    public abstract class MigrationNode
    {
        public abstract string Version { get; }

        public abstract string PreviousVersion { get; }

        public abstract string GetSerializeProjectString(IProjectStructure projectStructure);

        public abstract IProjectStructure LoadProjectStructure(string contents);

        public abstract MyResult<IProjectStructure> Migrate(IProjectStructure previous);
    }

    public abstract class MigrationNodeInitial<T> : MigrationNode where T : IProjectStructure
    {
        protected abstract MyResult<T> GenerateProjectStructure();

        public override string PreviousVersion
        {
            get
            {
                // A null previous version keeps the planner from linking any earlier version to
                // this node, so it can only start a chain.
                return null;
            }
        }

        public sealed override string GetSerializeProjectString(IProjectStructure projectStructure)
        {
            throw new NotSupportedException();
        }

        public sealed override IProjectStructure LoadProjectStructure(string contents)
        {
            // The contents argument is never read; the structure comes from
            // GenerateProjectStructure, and a failed result becomes a NotSupportedException
            // carrying its error message.
            var generateProjectStructure = GenerateProjectStructure();
            if (generateProjectStructure.Result == false)
            {
                throw new NotSupportedException(generateProjectStructure.ErrorMessage);
            }

            return generateProjectStructure.ReturnValue;
        }

        public sealed override MyResult<IProjectStructure> Migrate(IProjectStructure previous)
        {
            throw new NotSupportedException();
        }
    }

    public abstract class MigrationNode<TSource, TDestination> : MigrationNode where TSource : IProjectStructure where TDestination : IProjectStructure
    {
        protected abstract MyResult<TDestination> MigrateProjectStructure(TSource previousProjectStructure);

        public sealed override string GetSerializeProjectString(IProjectStructure projectStructure)
        {
            return projectStructure.SerializeObject(true);
        }

        public sealed override IProjectStructure LoadProjectStructure(string contents)
        {
            // Files stored at this node's version are read into TDestination, the structure this
            // node migrates to.
            return contents.DeserializeObject<TDestination>();
        }

        public sealed override MyResult<IProjectStructure> Migrate(IProjectStructure previous)
        {
            try
            {
                // Convert.ChangeType returns a non-IConvertible object unchanged only when its
                // runtime type is exactly TSource, so the previous node's destination type must
                // match this node's source type.
                var source = (TSource)Convert.ChangeType(previous, typeof(TSource));
                var Value = MigrateProjectStructure(source);

                return new MyResult<IProjectStructure>() { Result = Value.Result, ErrorMessage = Value.ErrorMessage, ReturnValue = Value.ReturnValue };
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
