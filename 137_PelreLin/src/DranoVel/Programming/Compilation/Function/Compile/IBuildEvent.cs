/*
 * Hooks a build can run around compilation: a pre-build check, extra error and info messages, an
 * instance variable list, and a post-build step given an error count.
 */
using PelreLin.DranoVel.Programming.Utility.Error;
using PelreLin.DranoVel.Tag;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Programming.Compilation.Function.Compile
{
    public interface IBuildEvent
    {
        bool PreBuildEvent();
        List<ErrorMessage> GetAdditionalErrorMessagesEvent();
        List<ErrorMessage> GetAdditionalInfoMessagesEvent();
        List<Variable> InstanceList { get; }
        bool PostBuildEvent(int preErrorCount);
    }
}
