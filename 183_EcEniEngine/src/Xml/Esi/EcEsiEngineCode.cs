namespace EcEniEngine.Xml.Esi
{
    /// <summary>
    /// Notification codes of the ESI layer. Each carries the number of the engine code of the same
    /// name (see EcEniEngineApp.ConvertEsiEngineNotification).
    /// </summary>
    public enum EcEsiEngineCode
    {
        EDebug = EcEniEngineCode.EDebug,
        EInfUnableToHandleOdObject = EcEniEngineCode.EInfUnableToHandleOdObject,
        EInfDatatypeNotFound = EcEniEngineCode.EInfDatatypeNotFound,
        EWrnProcessingExtModuleFailed = EcEniEngineCode.EWrnProcessingExtModuleFailed,
        EWrnParsingEsiFileFailed = EcEniEngineCode.EWrnParsingEsiFileFailed,
        EWrnOdDatatypeIsNotDeclared = EcEniEngineCode.EWrnOdDatatypeIsNotDeclared,
        EWrnOdBaseTypeNameIsNotDeclared = EcEniEngineCode.EWrnOdBaseTypeNameIsNotDeclared,
        EWrnParsingExtModuleFailed = EcEniEngineCode.EWrnParsingExtModuleFailed,
        EErrReadingEsiFileFailed = EcEniEngineCode.EErrReadingEsiFileFailed
    }
}
