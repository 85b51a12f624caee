using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.GraphicLangModel.Definition;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// The start of a branch.
    /// </summary>
    public class ObjOpenBranch : ObjShapeBase
    {
        public VERTICAL_LINE_TYPE BranchType { get; set; }

        public bool IsEnable { get; set; }

        public ObjOpenBranch(long id, VERTICAL_LINE_TYPE branchType, bool isEnable)
        {
            ID = id;
            BranchType = branchType;
            IsEnable = isEnable;
        }
    }
}
