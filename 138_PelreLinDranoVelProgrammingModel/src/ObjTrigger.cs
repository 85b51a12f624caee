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
    /// A trigger (edge detection).
    /// </summary>
    public class ObjTrigger : ObjOnlineBoolean
    {
        public TRIGGER_TYPE TriggerType { get; set; }

        public bool IsEnable { get; set; }

        public Rect TriggerTypeEditArea
        {
            get { return GetTypeEditArea(); }
        }

        /// <summary>
        /// The IL instruction of the trigger.
        /// </summary>
        public string Instruction
        {
            get
            {
                switch (TriggerType)
                {
                    case TRIGGER_TYPE.TT_ASCEND:
                        return InstructionPattern.TRIGGER_ASCEND;
                    case TRIGGER_TYPE.TT_DESCEND:
                        return InstructionPattern.TRIGGER_DESCEND;
                    default:
                        return InstructionPattern.TRIGGER_NOT;
                }
            }
        }

        public ObjTrigger(long id, TRIGGER_TYPE triggerType, bool isEnable)
            : base(id)
        {
            TriggerType = triggerType;
            IsEnable = isEnable;
        }
    }
}
