/*
 * Contract for API lookups: reading an API's IsEnEno flag and its input and output types, and
 * mapping API names to numbers.
 */
using System.Collections.Generic;

namespace PelreLin.DranoVel.Programming.Project.CodeWorkSheet
{
    public interface IApiManager
    {
        void GetApiFormXml(string ApiName, string ApiNumber, out bool IsEnEno, out string[] InputType, out string[] OutputType);
        Dictionary<string, int> GetApiNumber();
        bool OnTryGetApiNumberByNameHandler(string apiName, out int apiNumber);

    }
}
