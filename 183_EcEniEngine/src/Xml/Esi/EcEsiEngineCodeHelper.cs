/*
 * Maps each engine code to a composite format string whose placeholders are filled from the
 * notification arguments. Codes the switch doesn't list get the text "Unknown".
 */
namespace EcEniEngine.Xml.Esi
{
    public static class EcEsiEngineCodeHelper
    {
        public static string GetName(this EcEsiEngineCode input)
        {
            switch (input)
            {
                case EcEsiEngineCode.EDebug:
                    return "Debug: {0}";
                case EcEsiEngineCode.EErrReadingEsiFileFailed:
                    return "Reading ESI file failed. Please update your ESI cache:\n{0}";
                case EcEsiEngineCode.EInfDatatypeNotFound:
                    // {1:x} prints the object index in lower-case hex, so an argument of 4096
                    // shows as 0x1000.
                    return "Slave '{0}': Datatype for CoE OD object '0x{1:x}' not found.";
                case EcEsiEngineCode.EInfUnableToHandleOdObject:
                    return "Slave '{0}': OD object '0x{1:x}' is not supported.";
                case EcEsiEngineCode.EWrnOdBaseTypeNameIsNotDeclared:
                    // {0} appears twice here, so the first argument fills both places.
                    return "Slave '{0}': OD BaseTypeName of '{0}' is not declared.";
                case EcEsiEngineCode.EWrnOdDatatypeIsNotDeclared:
                    return "Slave '{0}': OD Datatype '{0}' is not declared.";
                case EcEsiEngineCode.EWrnParsingEsiFileFailed:
                    return "ESI file contains invalid data: '{0}' {1}";
                case EcEsiEngineCode.EWrnParsingExtModuleFailed:
                    // This text expects four arguments: module name, message, line and position.
                    return "Parsing external module '{0}' failed: {1} (Line: {2}, Position: {3})";
                case EcEsiEngineCode.EWrnProcessingExtModuleFailed:
                    return "Loading external module '{0}' failed: {1}";
                default:
                    // "Unknown" has no placeholders, so it never includes any arguments.
                    return "Unknown";
            }
        }
    }
}
