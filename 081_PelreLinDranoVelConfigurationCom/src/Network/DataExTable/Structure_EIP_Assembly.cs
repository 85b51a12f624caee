/*
 * Declares pointer kinds and a struct grouping parameter info under an assembly name.
 */
using System.Collections.Generic;

namespace PelreLin.DranoVel.Configuration.CommonModel.Network.DataExTable
{
    //兩方向定義方式以 EIP 為主
    public enum Pointer { Class, Instance, O2TPoint, T2OPoint }


    /// <summary>
    /// Struct copies share the same Params list, because only the list reference is copied.
    /// </summary>
    public struct ParamSet
    {
        public List<ParamInfo> Params;
        public string AssembName;
    }    
}
