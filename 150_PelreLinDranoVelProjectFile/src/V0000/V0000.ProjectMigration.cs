/*
 * Initial migration node for version 0000. It has no previous version, so the planner loads files
 * of this version by creating a new, empty ProjectManagement instead of reading their contents.
 */
using PelreLin.DranoVel.Common.Utility;
using System;

namespace PelreLin.DranoVel.ProjectFile.V0000
{
    public sealed class ProjectMigration : MigrationNodeInitial<V0000.ProjectManagement>
    {
        public override string Version
        {
            get
            {
                return V0000.ProjectManagement.PROJECT_FILE_VERSION;
            }
        }

        protected override MyResult<ProjectManagement> GenerateProjectStructure()
        {
            return MyResult<ProjectManagement>.OK(new ProjectManagement());
        }
    }
}
