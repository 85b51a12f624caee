/*
 * Adds an SFC node to a worksheet, flattening divergence and convergence nodes by walking their
 * macro grid recursively. A divergence is added itself only when its ConnectionIn is set, while a
 * convergence is never added directly, only its grid contents. Every other node goes through
 * FixConnectInBug and is then added.
 */
using System;
using PelreLin.DranoVel.Programming;
using PelreLin.DranoVel.Programming.Converter;
using PelreLin.DranoVel.Programming.Converter.ISP;
using System.ComponentModel.Composition;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.GraphObject.LD;
using System.Windows;
using PelreLin.DranoVel.Programming.Project.UI;
using PelreLin.DranoVel.Programming.Project.GraphObject.FBD;
using PelreLin.DranoVel.Programming.Project.GraphObject.SFC;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Library;

namespace PelreLin.DranoVel.Programming.Converter.ISP
{
    public partial class SFCParser
    {
        private void AddSfcObject(SFCWorkSheet sfcWorkSheet, ISFCObject sfcNode)
        {
            if (sfcNode is SimultaneousDivergence | sfcNode is SimultaneousConvergence | sfcNode is SelectionDivergence | sfcNode is SelectionConvergence)
            {
                if (sfcNode is SimultaneousDivergence | sfcNode is SelectionDivergence)
                {
                    if (((dynamic)sfcNode).ConnectionIn != null)
                    {
                        sfcWorkSheet.AddSfcObject(sfcNode);
                    }
                }
                // Macro and its members are reached through dynamic, so a missing member fails
                // only at run time.
                dynamic macro = ((dynamic)sfcNode).Macro;
                // The grid is walked column by column; 2 columns and 3 rows give six recursive
                // calls, column 0 rows 0 to 2 first.
                for (int column = 0; column < macro.ColumnCount; column++)
                {
                    for (int row = 0; row < macro.RowCount; row++)
                    {
                        dynamic item = macro.content[column, row];
                        // A non-branch item passes through FixConnectInBug here and again at the
                        // recursive call's final step.
                        FixConnectInBug(item);
                        AddSfcObject(sfcWorkSheet, item);
                    }
                }
                // Returning here keeps a branch node from also being added at the end of the
                // method.
                return;
            }
            FixConnectInBug(sfcNode);
            sfcWorkSheet.AddSfcObject(sfcNode);
        }
    }
}
