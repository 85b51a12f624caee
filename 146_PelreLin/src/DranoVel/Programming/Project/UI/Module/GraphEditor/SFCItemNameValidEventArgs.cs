/*
 * Carries a name to a validation handler, which sets the error text and classification flags.
 * ErrorContent starts empty and IsNotKeyWord starts true, so a handler that sets nothing leaves
 * the name passing the checks in ActionAdapterItem.OnValid.
 */
using System;


namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
   public class SFCItemNameValidEventArgs:EventArgs
    {
        public string Name { get; }
        public bool IsTrueOrFalse { get; set; }
        public bool IsNumberTrueOrFalse { get; set; }
        public string ErrorContent { get; set; } = String.Empty;
        /// <summary>
        /// Reads as true for an ordinary name; a handler sets it to false to mark a keyword.
        /// </summary>
        public bool IsNotKeyWord { get; set; } = true;
        public bool IsAddress { get; set; }
        public bool IsBooleanAddress { get; set; }
        public bool IsBooleanType { get; set; }
        public bool IsPouName { get; set; }
        public bool IsStepVar { get; set; }
        public bool IsActionVar { get; set; }
        public bool IsTransitionName { get; set; }
        public bool IsExistVariable { get; set; }
        
        public string Location { get; set; }

        public bool IsValidTypeOrAddressInTransition { get; set; }
        
        public bool IsFirstLayerRegisterAddress { get; set; }

        public bool IsNeedVarName { get; set; }


        public SFCItemNameValidEventArgs(string name)
        {
            Name = name;
        }
    }
}
