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
    /// The value of a pin while monitoring.
    /// </summary>
    public class ObjOnlineValue : ObjOnlineObjBase
    {
        public Guid CompilerRefGuid { get; set; }

        /// <summary>
        /// The pin among the pins of the block's declaration.
        /// </summary>
        public long PinTypeID { get; set; }

        public string ReferencePinName { get; set; }

        public ObjOnlineValue(long id, Guid compilerRefGuid, long pinTypeID, BlockParameter parameter, HorizontalAlignment alignment)
            : base(id)
        {
            CompilerRefGuid = compilerRefGuid;
            PinTypeID = pinTypeID;
            HorizontalAlignment = alignment;
        }
    }
}
