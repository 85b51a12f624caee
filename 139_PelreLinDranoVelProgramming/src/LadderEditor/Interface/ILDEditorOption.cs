/*
 * Declares an interface that exposes the editing rules, a map from logic command names to types,
 * and a check for whether a given tool exists.
 */
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.Utility.Pattern;
using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Programming.LadderEditor.Interface
{
    public interface ILdEditorOption
    {
        IGraphicProgEditingRules EditRules { get; }

        Dictionary<string, Tag.Type.BaseType> LogicCmdToTypes { get; }

        bool OnIsToolExisted(LDToolPattern operation);
    }
}
