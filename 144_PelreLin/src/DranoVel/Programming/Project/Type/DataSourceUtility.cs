/*
 * Maps an object that stands for a piece of project code onto the names and editor type used to
 * show or locate it. Each method tests the object against Method, POU, SfcAction and Transition in
 * turn, and the first test that matches decides the result. GetProgrammingLocationSourceName and
 * GetProgrammingLocationMemberName split a location into a containing name and a member name. For
 * actions and transitions, these are the two halves of the dotted name from
 * GetDataSourceDisplayName. Null or any other type gets an empty string, or FBD for the view
 * manager type.
 */
using System;
using PelreLin.DranoVel.Programming.Utility.Debug;

namespace PelreLin.DranoVel.Programming.Project.Type
{
    public static class DataSourceUtility
    {
        public static string GetDataSourceDisplayName(object dataSource)
        {
            string displayName = "";
            if (dataSource is global::PelreLin.DranoVel.Programming.Project.Type.Method)
            {
                displayName = (dataSource as global::PelreLin.DranoVel.Programming.Project.Type.Method).FullName;
            }
            else if (dataSource is global::PelreLin.DranoVel.Programming.Project.Type.POU)
            {
                displayName = (dataSource as global::PelreLin.DranoVel.Programming.Project.Type.POU).FullName;
            }
            else if (dataSource is global::PelreLin.DranoVel.Programming.Project.Type.SfcAction)
            {
                var sfcActionDataSource = dataSource as global::PelreLin.DranoVel.Programming.Project.Type.SfcAction;
                // Actions and transitions are qualified by their owner, so an owner named Main and
                // an action named Step1 give Main.Step1.
                displayName = sfcActionDataSource.Owner.Name + "." + sfcActionDataSource.Name;
            }
            else if (dataSource is global::PelreLin.DranoVel.Programming.Project.Type.Transition)
            {
                var transitionDataSource = dataSource as global::PelreLin.DranoVel.Programming.Project.Type.Transition;
                displayName = transitionDataSource.Owner.Name + "." + transitionDataSource.Name;
            }

            return displayName;
        }

        public static ProgrammingViewManagerType GetDataSourceProgrammingViewManagerType(object dataSource)
        {
            // FBD is the fallback, so a POU, null or any unmatched object all get FBD; only Method
            // and the two SFC types change it.
            ProgrammingViewManagerType programmingType = ProgrammingViewManagerType.FBD;
            if (dataSource is global::PelreLin.DranoVel.Programming.Project.Type.Method)
            {
                programmingType = ProgrammingViewManagerType.Method;
            }
            else if (dataSource is global::PelreLin.DranoVel.Programming.Project.Type.SfcAction || dataSource is global::PelreLin.DranoVel.Programming.Project.Type.Transition)
            {
                programmingType = ProgrammingViewManagerType.ClassicSFC;
            }

            return programmingType;
        }

        public static string GetProgrammingLocationSourceName(object dataSource)
        {
            string name = "";
            if (dataSource is global::PelreLin.DranoVel.Programming.Project.Type.Method)
            {
                // A method without an owner yields an empty source name instead of null.
                name = (dataSource as global::PelreLin.DranoVel.Programming.Project.Type.Method).MethodOwner?.Name ?? string.Empty;
            }
            else if (dataSource is global::PelreLin.DranoVel.Programming.Project.Type.POU)
            {
                name = (dataSource as global::PelreLin.DranoVel.Programming.Project.Type.POU).Name;
            }
            else if (dataSource is global::PelreLin.DranoVel.Programming.Project.Type.SfcAction)
            {
                name = (dataSource as global::PelreLin.DranoVel.Programming.Project.Type.SfcAction).Owner.Name;
            }
            else if (dataSource is global::PelreLin.DranoVel.Programming.Project.Type.Transition)
            {
                name = (dataSource as global::PelreLin.DranoVel.Programming.Project.Type.Transition).Owner.Name;
            }

            return name;
        }

        /// <summary>
        /// Pairs with the source-name method: for a Method, the owner's name comes from there and
        /// the method's own name from here.
        /// </summary>
        public static string GetProgrammingLocationMemberName(object dataSource)
        {
            string name = "";
            if (dataSource is global::PelreLin.DranoVel.Programming.Project.Type.Method)
            {
                name = (dataSource as global::PelreLin.DranoVel.Programming.Project.Type.Method).Name;
            }
            else if (dataSource is global::PelreLin.DranoVel.Programming.Project.Type.POU)
            {
                // A POU is itself the source, so it has no member part.
                name = "";
            }
            else if (dataSource is global::PelreLin.DranoVel.Programming.Project.Type.SfcAction)
            {
                name = (dataSource as global::PelreLin.DranoVel.Programming.Project.Type.SfcAction).Name;
            }
            else if (dataSource is global::PelreLin.DranoVel.Programming.Project.Type.Transition)
            {
                name = (dataSource as global::PelreLin.DranoVel.Programming.Project.Type.Transition).Name;
            }

            return name;
        }
    }
}
