using DraneZa;

namespace EcEniEngine
{
    /// <summary>
    /// User space error code enumeration for EC-Engineer.
    /// </summary>
    /// <remarks>
    /// First we need to create the knowledge base by defining codes and then message pages.
    /// The knowledge base is assigned to each message when it is accessed.
    /// After the message knowledge base is available you can retrieve messages e.g. 
    /// from catalogues and write e.g. menu texts to the log file.
    /// </remarks>
    [TranslationsSource("CLIENT:DIAGNOSTICS|EN", "A7EE9240EDE741AEB176A669DEAEE85E20F418AAF519FE43093770FACEA067CB")]
    public enum EcEniEngineCode
    {
        /// <summary>
        /// Members without an explicit value continue from the previous one.
        /// EWrnEniImportCheckSettings is 311, EWrnEniImportCheckSlaves is 314, EWrnInSyncMgrNotDef
        /// through EWrnProtocolIsNotSupportedFromMaster run 315 to 321,
        /// EErrCreateAlignPdoUndefInSyncMgr is 405, EErrSyncMgrIdxOfFmmuIsOutOfBounds is 408,
        /// EErrParsingEniFileFailed is 419, and EErrInvalidS2SInCylceFound is 429, just below the
        /// explicit 430. Inserting or removing a member shifts every implicit code after it, up to
        /// the next explicit value. The hundreds digit carries the severity: 100 status, 200 info,
        /// 300 warning, 400 error. Placeholders such as {0} and {1} in the texts are filled
        /// positionally by the caller.
        /// </summary>
        [TranslationsBase("Undefined/Unknown code has occured.")]
        EUnknown = -1,

        #region DEBUG_MSG

        /// <summary>
        /// Debug message for tracing execution of application at given point.
        /// </summary>
        [TranslationsBase("Debug message.")]
        EDebug = 0,

        #endregion

        #region DEVICE_EVENT_MSGS

        /// <summary>
        /// Event: Starting to process ESI or ENI file information.
        /// 
        /// No parameter needed.
        /// 
        /// Display message via master EM as INFO.
        /// </summary>
        EStatBase = 100,

        /// <summary>
        /// Dependencies are being updated after eni is opened.
        /// 
        /// No parameter needed.
        /// </summary>
        [TranslationsBase("Updating dependencies...")]
        EStatUpdateDependenciesStarted = 101,

        /// <summary>
        /// Dependencies have been updated.
        /// 
        /// No parameter needed.
        /// </summary>
        [TranslationsBase("Updating dependencies done.")]
        EStatUpdateDependenciesStopped = 102,

        /// <summary>
        /// Some ECI errors are found in the in-memory configuration.
        /// </summary>
        [TranslationsBase("ECI errors found in this eni.")]
        EStatEniErrorsOccurred = 103,

        #endregion

        #region INFO_MESSAGES

        /// <summary>
        /// Info elements are exported to Element Arrays.
        /// "Base" message should be used for info messages only.
        /// 
        /// No parameter needed.
        /// 
        /// Display message via master EM as INFO.
        /// </summary>
        EInfBase = 200,

        /// <summary>
        /// The positions of error markers have been recalculated after they were invalidated.
        /// </summary>
        [TranslationsBase(@"The errors shown in the error list have been updated by recalculating the error positions.")]
        EInfEniErrorsSolved = 201,

        /// <summary>
        /// The ESI info referenced an OD object referenced by the PDO mapping, but the OD entry could not be found.
        /// A default bit size value is set, the checker cannot validate against the ESI info.
        /// Any string representation of the PDO entry data will not work !!!
        /// </summary>
        [TranslationsBase("Unable to handle OD object 0x{0}.")]
        EInfUnableToHandleOdObject = 202,

        /// <summary>
        /// The PDO mapping is referencing an OD object, but the type is not defined in the data type list.
        /// A default bit size value is set, the checker cannot validate against the ESI info.
        /// Any string representation of the PDO entry data will not work !!!
        /// </summary>
        [TranslationsBase("Datatype '{0}' not found.")]
        EInfDatatypeNotFound = 203,

        /// <summary>
        /// If device Vendor ID, Product Id and Device Revision match are found in more than one ESI with different device names,
        /// some ambiguity is created, which one to take when writing the ENI. There is no indication in the ESI structures that
        /// explicitly identifies which of the different ESI versions is the latest ESI; however, an ESI besides its matching
        /// Vendor ID, Product Code and Revision Number has also matching Device Sub-Types with unique names.
        /// </summary>
        [TranslationsBase("Duplicate Vendor ID/Product ID/Revision No found in ESI file: '{0}{1}{2}'. This ESI device will be used.")]
        EInfDuplicateEsiDeviceFound = 204,

        #endregion

        #region WARN_MESSAGES

        /// <summary>
        /// Warning: Field(s) could not be initialized with a valid value.
        /// 
        /// "Base" message should be used for warnings only.
        /// 
        /// Display message via Master EM as WARNING.
        /// </summary>
        EWrnBase = 300,

        /// <summary>
        /// Processing the ESI metadata for the external esmc was not successfull, check the ESI directory.
        /// </summary>
        [TranslationsBase("Unable to process external ESMC '{0}'.")]
        EWrnProcessingExtModuleFailed = 301,

        /// <summary>
        /// The user has selected an ESI file in the "Add ESI file" dialog, but the name of the file cannot be interpreted as
        /// type/product/revision combination.
        /// </summary>
        [TranslationsBase("Unable to extract device description from filename '{0}'")]
        EWrnAddingEsiFileFailed = 302,

        /// <summary>
        /// The user has tried to delete ESI files, but it was not possible.
        /// </summary>
        [TranslationsBase("Unable to delete device description '{0}' from '{1}'")]
        EWrnDeletingEsiFileFailed = 303,

        /// <summary>
        /// The user has tried to export an ESI, but it was not possible.
        /// </summary>
        [TranslationsBase("Description '{0}' from '{1}' could not be exported.")]
        EWrnExportingEsiFileFailed = 304,

        /// <summary>
        /// Duplicate OD object found in the Pdo of a syncmanager.
        /// </summary>
        [TranslationsBase("Duplicate OD object 0x{0} in the Pdo of syncmanager '{1}'.")]
        EWrnDuplicateOdObj = 305,

        /// <summary>
        /// The user requested to add an ESI file to the device reference list.
        /// </summary>
        [TranslationsBase("Unable to find ESI file '{0}' for device '{1}'")]
        EWrnAddingEsiReferenceFailed = 306,

        /// <summary>
        /// Warning for slave with DC-SyncUnit cycle greater than 3!
        /// </summary>
        [TranslationsBase("Unsupported DC oversampling sync unit cycle greater than 3.")]
        EWrnDcOversamplingNotSupported = 307,

        /// <summary>
        /// During serialization the Group of ESI file was not found.
        /// </summary>
        [TranslationsBase("Group '{0}' in ESI file '{1}' not found during serialization.")]
        EWrnEsiDeviceGroupNotFound = 308,

        /// <summary>
        /// Reading an ESI file failed.
        /// </summary>
        [TranslationsBase("Parsing ESI file '{0}' failed.")]
        EWrnParsingEsiFileFailed = 309,

        /// <summary>
        /// Found duplicate device in ESI file, overwriting with last one.
        /// </summary>
        [TranslationsBase("Duplicate device found in ESI file '{0}' will be overwritten by later ESI.")]
        EWrnDuplicateEsiDeviceInEsiFound = 310,

        /// <summary>
        /// Eni bus configuration import warning failed, could not import master settings. Revise bus config (eg. slave count)!
        /// </summary>
        [TranslationsBase("Could not import eni master settings.")]
        EWrnEniImportCheckSettings,

        /// <summary>
        /// The type connected with an OD object is not defined in the list of Data types. Default 32 bit is assumed.
        /// </summary>
        [TranslationsBase("Datatype '{0}' was not declared.")]
        EWrnOdDatatypeIsNotDeclared = 312,

        /// <summary>
        /// The base data type connected with a datatype is not defined in the list of Data types. Default 32 bit is assumed.
        /// </summary>
        [TranslationsBase("Base data type '{0}' was not declared.")]
        EWrnOdBaseTypeNameIsNotDeclared = 313,

        /// <summary>
        /// Eni bus configuration import warning failed, could not import all slave. Revise bus config (eg. correct slave mbalias)!
        /// </summary>
        [TranslationsBase("Could not import slave(s).")]
        EWrnEniImportCheckSlaves,

        ///<summary>
        ///This situation can happen, but should be properly handled. To the IN-mailbox SyncManager the 
        /// mailbox reply PDO can be mapped (not really necessary).
        ///</summary>
        [TranslationsBase("Syncmanager reply PDO 0x{0} with Index 0x{1} not defined in SyncManager with type 'In'.")]
        EWrnInSyncMgrNotDef,

        ///<summary>
        ///This situation can happen, but should be properly handled. To the OUT-mailbox SyncManager the mailbox write PDO can be mapped (not really necessary).
        ///</summary>
        [TranslationsBase("Syncmanager write PDO 0x{0} with Index 0x{1} not defined in SyncManager with type 'Out'.")]
        EWrnOutSyncMgrNotDef,

        /// <summary>
        /// Converion issue for Image to Process Data structure not found in extension module!
        /// </summary>
        [TranslationsBase("Unable to handle PDO image type for extension module '{0}'.")]
        EWrnParsingExtModuleFailed,

        /// <summary>
        /// SyncManager size set in syncmanager entry of Esi greater than defined smaller than default -> used default!
        /// </summary>
        [TranslationsBase("Syncmanager {0} exceeds maximum available syncmanager size, actual size: {1} used: {1}.")]
        EWrnMaxSyncManagerSize,

        /// <summary>
        /// SyncManager size set in syncmanager entry of Esi smaller than defined smaller than default -> used default!
        /// </summary>
        [TranslationsBase("Syncmanager {0} is smaller than supported minimum syncmanager size, actual size: {1} used: {2}.")]
        EWrnMinSyncManagerSize,

        /// <summary>
        /// Mapping of a PDO failed because it is already covered by an earlier PDO.
        /// </summary>
        [TranslationsBase("Mapping of PDO 0x{0} failed, alread covered by earlier PDO 0x{1}")]
        EWrnDuplicatePdoEntry,

        /// <summary>
        /// Warning for "Mailbox protocoll is not supported from master" for selected slave!
        /// </summary>
        [TranslationsBase(@"Mailbox protocoll {0} is not supported from master, {1} overrun cannot be estimated. Use option 'use default overrun'")]
        EWrnProtocolIsNotSupportedFromMaster
        #endregion
        ,
        #region ERROR_MESSAGES

        /// <summary>
        /// Error: A critical or unexpected error has occurred.
        /// 
        /// "Base" message should be used for errors only.
        /// 
        /// Display message via Master EM as ERROR
        /// </summary>
        EErrBase = 400,

        /// <summary>
        /// A file is required (read/write) at the specific location but could not be found.
        /// </summary>
        [TranslationsBase("File '{0}' could not be found.")]
        EErrFileNotFound = 401,

        /// <summary>
        /// An ENI could not be saved - presumably because the filesystem was not writeable for the current user.
        /// </summary>
        [TranslationsBase("Writing to Eni file '{0}' failed.")]
        EErrWritingEniFileFailed = 402,

        /// <summary>
        /// The esi information selected does not support RxMailbox handling.
        /// </summary>
        [TranslationsBase("Configured slave does not support client-to-server(=RxMailbox) mailbox protocol.")]
        EErrNoMailboxInSyncMgrConfigured = 403,

        /// <summary>
        /// The esi information selected does not support TxMailbox handling.
        /// </summary>
        [TranslationsBase("Configured slave does not support server-to-client(=TxMailbox) mailbox protocol.")]
        EErrNoMailboxOutSyncMgrConfigured = 404,

        /// <summary>
        /// Probably invalid or unsupported Process Data SyncManager configuration. Revise ESI file syncmanager setup for configured slave!
        /// </summary>
        [TranslationsBase("Undefined 'in' SyncManager PDO 0x{0}.")]
        EErrCreateAlignPdoUndefInSyncMgr,

        /// <summary>
        /// Probably invalid or unsupported Process Data SyncManager configuration. Revise ESI file syncmanager setup for configured slave!
        /// </summary>
        [TranslationsBase("Undirectional logical syncmanager 0x{0} mapping for SM with type 'Out'.")]
        EErrCreateAlignPdoUndefOutSyncMgr,

        /// <summary>
        /// The mailbox is not configured (i.e. expected but not existing). Revise config: 0x1C14 is not defined.
        /// </summary>
        EErrMailBoxInSyncMgrNotDef = 407,

        /// <summary>
        /// Syncmanager index (SM0-SM3) given in slave esi description is out of bounds!
        /// </summary>
        [TranslationsBase("Syncmanager assigned to FMMU is out of range: '{0}'.")]
        EErrSyncMgrIdxOfFmmuIsOutOfBounds,

        /// <summary>
        /// Invalid Syncmanager config, e.g. Sm0/1 can only be assigned for Io PDOs.
        /// </summary>
        [TranslationsBase("Invalid syncmanager PDO assignment @ PDO 0x{0}.")]
        EErrInvalidSyncMgrConfig,

        /// <summary>
        /// The internal XML used for consistency checks of the files could not be processed.
        /// </summary>
        [TranslationsBase("Unable to process XML schema '{0}'.")]
        EErrProcessingXMLSchemaFailed,

        /// <summary>
        /// The internal XML used for consistency checks of the files could not be processed.
        /// </summary>
        [TranslationsBase("Unable to compile XML schema '{0}'.")]
        EErrCompilingXMLSchemaFailed,

        /// <summary>
        /// Reading an ESI file failed.
        /// </summary>
        [TranslationsBase("Reading ESI file '{0}' failed.")]
        EErrReadingEsiFileFailed,

        /// <summary>
        /// Reading an ESI cache file failed.
        /// </summary>
        [TranslationsBase("Loading ESI cache file '{0}' failed.")]
        EErrLoadingEsiFileCacheFailed,

        /// <summary>
        /// Reading the ESI directory failed.
        /// </summary>
        [TranslationsBase("Unable to read ESI directory '{0}'.")]
        EErrReadingEsiDirectoryFailed,

        /// <summary>
        /// Evaluation version of EC-Engineer.
        /// </summary>
        [TranslationsBase("Sorry, the evaluation period for EC-Engineer has expired.")]
        EErrEvalVersionExpired,

        /// <summary>
        /// Restricted version with evaluation limitation of 1000 devices but no eni export.
        /// </summary>
        [TranslationsBase("Restricted version with evaluation limitation of 1000 devices found, but eni export not included.")]
        EErrRestrictedVersionWithoutEniExport,

        /// <summary>
        /// Overlapping process image found.
        /// </summary>
        [TranslationsBase("Overlapping process image @ logical offset start 0x{0}.")]
        EErrOverlappingOffsets,

        /// <summary>
        /// DC settings require a fieldbus with DC support.
        /// </summary>
        EErrMasterHasNoDcSupport = 418,

        /// <summary>
        /// Reading an EtherCAT Network Information file failed.
        /// </summary>
        [TranslationsBase("Parsing Eni file '{0}' failed.")]
        EErrParsingEniFileFailed,

        /// <summary>
        /// It is recommended to use overlapping mapping for performance and bus utilization.
        /// </summary>
        [TranslationsBase("Overlapping mapping in process image of LRW-activated slave '{0}'.")]
        EErrLrwActivatedForSlaveOfGroup,

        /// <summary>
        /// Not enough information in eni file to create children configuration elements (eg. number of slaves).
        /// </summary>
        [TranslationsBase("ENI file contains slaves for which not enough data is available to import {0} : {1}.")]
        EErrSlaveCfgData,

        /// <summary>
        /// This ESC device's ESI file is missing in library.
        /// </summary>
        [TranslationsBase("No ESI entry '{0}' found in cache.")]
        EErrNoEsiEntryFoundInCache,

        /// <summary>
        /// Selected slaves are configured with the same physical address in slave configuration tab.
        /// </summary>
        [TranslationsBase("More than one slave found with the same address {0} in slave configuration.")]
        EErrSlavesWithSamePhyAddressFound,

        /// <summary>
        /// Variables with the same name found error occured.
        /// </summary>
        [TranslationsBase("Multiple variables '{0}' with different PDO index found.")]
        EErrVariableWithSameNameFound,

        /// <summary>
        /// Selected slaves are configured with the same name in slave configuration tab (more then 1 file configured!).
        /// </summary>
        [TranslationsBase("More than one slave found with the same name '{0}' in slave configuration.")]
        EErrSlavesWithSameNameFound,

        /// <summary>
        /// Cannot copy fieldbus settings or configuration data.
        /// </summary>
        EErrCopySlaveFailed,

        /// <summary>
        /// Selected slaves are configured with the same station alias in slave configuration tab (more then 1 file configured!).
        /// </summary>
        [TranslationsBase("More than 1 slave found with the same station-alias-address '{0}' in slave configuration.")]
        EErrSlavesWithSameStationAliasAddressFound,

        /// <summary>
        /// Error for "Mailbox protocoll is not supported from master" for selected slave!
        /// </summary>
        [TranslationsBase(@"Mailbox protocoll {0} is not supported from master, {1} overrun cannot be estimated. Use option 'use default overrun'")]
        EErrProtocolIsNotSupportedFromMaster,

        /// <summary>
        /// Invalid S2S cycle found (negative values of > 65535).
        /// </summary>
        [TranslationsBase("Multiple S2S cycles in port '{0}' greater than module cycle '{1}' found.")]
        EErrInvalidS2SInCylceFound,
        #endregion

        #region SYSTEM_MESSAGES

        /// <summary>
        /// System error, a serious code error has happened.
        /// 
        /// No method available to use these constants in pages of resource pool.
        /// </summary>
        EErrParsingFileFailed = 430,

        /// <summary>
        /// A slave of the network configuration names a device that no ESI file describes.
        /// </summary>
        [TranslationsBase("No ESI device found for slave {0} (Vendor ID {1}, Product Code {2}, Revision No {3}).")]
        EErrCreateSlaveEsiHasNoDevice
        #endregion
    }
}
