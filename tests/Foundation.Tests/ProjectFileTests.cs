using System;
using PelreLin.DranoVel.Common.Utility;
using PelreLin.DranoVel.ProjectFile;
using V0000 = PelreLin.DranoVel.ProjectFile.V0000;
using Xunit;

namespace Foundation.Tests
{
    public class ProjectFileTests
    {
        public class V0001Structure : IProjectStructure
        {
            public string Name { get; set; }
            public Version Version { get; set; }
            public string Owner { get; set; }
        }

        /// <summary>
        /// A JSON format node after the initial one, as each new project format version adds.
        /// </summary>
        public class V0001Node : MigrationNode<V0000.ProjectManagement, V0001Structure>
        {
            public override string Version => "0001";

            public override string PreviousVersion => "0000";

            protected override MyResult<V0001Structure> MigrateProjectStructure(V0000.ProjectManagement previous)
            {
                return MyResult<V0001Structure>.OK(new V0001Structure { Name = previous.Name ?? "migrated", Version = new Version(1, 0) });
            }
        }

        [Fact]
        public void ProjectFileOfEachVersionLoadsAsTheLatestStructure()
        {
            var planner = new MigrationPlanner.Builder().Add<V0000.ProjectMigration>().Add<V0001Node>().Build();
            Assert.True(planner.Validate());

            var fromInitial = planner.Run<V0001Structure>("0000", "", "a.proj");
            Assert.True(fromInitial.Result);
            Assert.Equal("migrated", fromInitial.ReturnValue.Name);

            var saved = new V0001Node().GetSerializeProjectString(new V0001Structure { Name = "P1", Version = new Version(2, 1), Owner = "me" });
            var loaded = planner.Run<V0001Structure>("0001", saved, "b.proj");
            Assert.Equal("me", loaded.ReturnValue.Owner);
            Assert.Equal(new Version(2, 1), loaded.ReturnValue.Version);

            var tooNew = planner.Run<V0001Structure>("0002", saved, "c.proj");
            Assert.False(tooNew.Result);
            Assert.Equal("BOP_MSG_PROJECT_FILE_VERSION_TOO_NEW", tooNew.ErrorMessage);
        }
    }
}
