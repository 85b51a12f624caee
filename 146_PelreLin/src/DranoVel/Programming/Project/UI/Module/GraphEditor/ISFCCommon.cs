using PelreLin.DranoVel.Programming.GraphicLangModel.Definition;
using PelreLin.DranoVel.Programming.Utility.Xml;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// Interface ProgramView, Library View may used
    /// </summary>
    public interface ISFCCommon : ISFCCommonEvent, ISFCCommonMethod,ISFCCommonProperty
    {
        #region Property
        /// <summary>
        /// The owner icanvasviewmodel
        /// </summary>
        object ParentObject { get; set; }
        /// <summary>
        /// is hit intellisense
        /// </summary>
        bool IsHitIntelliSense { get; set; }
        #endregion
    }
}
