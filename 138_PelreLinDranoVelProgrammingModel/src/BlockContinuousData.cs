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
    /// Blocks in series.
    /// </summary>
    public class BlockContinuousData : BlockBase
    {
        public BlockContinuousData(long id, List<ObjectBase> parts, OBJECT_TYPE objectType)
        {
            ID = id;
            BlockParts = parts;
            ObjectType = objectType;
        }
    }
}
