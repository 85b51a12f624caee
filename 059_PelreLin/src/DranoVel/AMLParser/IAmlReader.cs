/*
 * Contract for reading an AutomationML file back into element models, a list of rack
 * configurations and a version string.
 */
using PelreLin.DranoVel.AMLParser.Model;
using System.Collections.Generic;

namespace PelreLin.DranoVel.AMLParser
{
    public interface IAmlReader
    {
        List<AMLElementModel> OpenCaexProject(string fullPath);
        List<AMLConfigRackList> GetAMLHWConfig(string filePath);
        string GetAMLVersion(string filePath);
    }
}
