using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// One instruction of a network with its drawn parts.
    /// </summary>
    public class BlockCanvasData : BlockBase
    {
        public BlockCanvasData(long id, List<ObjectBase> parts, OBJECT_TYPE objectType)
        {
            ID = id;
            BlockParts = parts;
            ObjectType = objectType;
        }
    }
}
