/*
 * Gives project items a settable name and GUID and a read-only code language; how CodeLanguage is
 * worked out is left to each implementer.
 */
using PelreLin.DranoVel.Programming.Project.GraphObject.Common;
using PelreLin.DranoVel.Programming.Project.Header;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Utility.Language;
using System;

namespace PelreLin.DranoVel.Programming.Project.Type
{
    public interface IBaseInfo
    {
        String Name { get; set; }
        System.Guid GlobalId { get; set; }
        ProgrammingLanguage CodeLanguage { get; }
    }
}
