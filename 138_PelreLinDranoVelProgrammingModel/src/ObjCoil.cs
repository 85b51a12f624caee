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
    /// A coil.
    /// </summary>
    public class ObjCoil : ObjOnlineBoolean
    {
        public COIL_TYPE CoilType { get; set; }

        public ObjCoil(long id, COIL_TYPE coilType, bool isEnable, bool isReadOnly)
            : base(id)
        {
            CoilType = coilType;
            IsEnable = isEnable;
            IsReadOnly = isReadOnly;
        }

        public bool IsEnable { get; set; }

        public Rect CoilTypeEditArea
        {
            get { return GetTypeEditArea(); }
        }

        /// <summary>
        /// The IL instruction of the coil.
        /// </summary>
        public string Instruction
        {
            get
            {
                switch (CoilType)
                {
                    case COIL_TYPE.CT_SET:
                        return InstructionPattern.COIL_SET;
                    case COIL_TYPE.CT_RST:
                        return InstructionPattern.COIL_RST;
                    default:
                        return InstructionPattern.COIL_OUT;
                }
            }
        }
    }
}
