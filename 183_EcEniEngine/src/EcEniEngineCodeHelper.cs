/*
 * Maps each engine code to a human-readable message template, grouped by prefix into status
 * (EStat), info (EInf), warning (EWrn) and error (EErr) blocks. Most templates hold composite
 * format items such as {0} or {1:x}, so a caller must pass as many arguments as the highest item
 * index plus one. The argument order is fixed per code and is not always the order the items
 * appear in the text. Any code without a case yields "Unknown".
 */
namespace EcEniEngine
{
    /// <summary>
    /// Helper class for EcEniEngineCode, to access human-readable messages and codes.
    /// </summary>
    public static class EcEniEngineCodeHelper
    {
        /// <summary>
        /// Gets the string of a EcEniEngineCode.
        /// </summary>
        /// <param name="input">EcEniEngineCode to get the string for</param>
        /// <returns>String of the EcEniEngineCode.</returns>
        public static string GetName(this EcEniEngineCode input)
        {
            // Every case returns directly, so no case falls through and the order of cases has no
            // effect on the result.
            switch (input)
            {
                // The debug template only wraps the caller's text, so all the content comes from
                // argument 0.
                case EcEniEngineCode.EDebug:
                    return "Debug: {0}";
                case EcEniEngineCode.EStatUpdateDependenciesStarted:
                    return "Update dependencies started.";
                case EcEniEngineCode.EStatUpdateDependenciesStopped:
                    return "Update dependencies stopped.";
                // Argument 0 is the error count, for example 3 gives "EniEngine finished with 3
                // errors.".
                case EcEniEngineCode.EStatEniErrorsOccurred:
                    return "EniEngine finished with {0} errors.";

                case EcEniEngineCode.EInfEniErrorsSolved:
                    return "All pending errors were solved.";
                case EcEniEngineCode.EInfUnableToHandleOdObject:
                    // The :x specifier prints argument 1 as lowercase hex without padding, so
                    // object index 0x1A00 appears as "0x1a00".
                    return "Slave '{0}': OD object '0x{1:x}' is not supported.";
                case EcEniEngineCode.EInfDatatypeNotFound:
                    return "Slave '{0}': Datatype for CoE OD object '0x{1:x}' not found.";
                case EcEniEngineCode.EInfDuplicateEsiDeviceFound:
                    // Seven arguments are needed: items 0 and 1 are the two file names, 2 to 4 are
                    // the identity numbers in hex, and the two device names come last as items 5
                    // and 6.
                    return "ESI files '{0}' and '{1}' contain the same device '{5}' or '{6}' (VendorId: 0x{2:x}, ProductCode: 0x{3:x}, RevisionNo: 0x{4:x}).";

                case EcEniEngineCode.EWrnProcessingExtModuleFailed:
                    return "Loading external module '{0}' failed: {1}";
                case EcEniEngineCode.EWrnAddingEsiFileFailed:
                    return "Adding ESI file '{0}' failed: {1}";
                case EcEniEngineCode.EWrnDeletingEsiFileFailed:
                    return "Deleting ESI file '{0}' failed: {1}";
                case EcEniEngineCode.EWrnExportingEsiFileFailed:
                    return "Exporting ESI file '{0}' failed: {1}";
                case EcEniEngineCode.EWrnDuplicateOdObj:
                    // The slave name is item 2 here, while the module and the object index are
                    // items 0 and 1, so callers pass the slave last.
                    return "Slave '{2}': MDP module '{0}' defines a duplicate OD object 0x{1:x}.";
                case EcEniEngineCode.EWrnAddingEsiReferenceFailed:
                    return "Adding ESI reference '{0}' of ESI file '{1}' failed: {2}.";
                case EcEniEngineCode.EWrnDcOversamplingNotSupported:
                    return "Slave '{0}' uses DC with oversampling, but this is not supported for MDP slaves.";
                case EcEniEngineCode.EWrnEsiDeviceGroupNotFound:
                    // Items run file, device, group (0, 1, 2), while the text names them in the
                    // order group, device, file.
                    return "Group '{2}' of device '{1}' in ESI file '{0}' not found.";
                case EcEniEngineCode.EWrnParsingEsiFileFailed:
                    return "ESI file contains invalid data: '{0}' {1}";
                case EcEniEngineCode.EWrnDuplicateEsiDeviceInEsiFound:
                    // Six arguments are needed: the file name, then VendorId, ProductCode and
                    // RevisionNo as items 1 to 3, then the two device names as items 4 and 5.
                    return "ESI file '{0}' contain at least one duplicate device '{4}' or '{5}' (VendorId: 0x{1:x}, ProductCode: 0x{2:x}, RevisionNo: 0x{3:x}).";
                
                case EcEniEngineCode.EWrnEniImportCheckSettings:
                    return "ENI Import: Can't map '{0}' settings for slave '{1}'. Please manually adapt your settings.";
                case EcEniEngineCode.EWrnOdDatatypeIsNotDeclared:
                    return "Slave '{0}': OD Datatype '{0}' is not declared.";
                case EcEniEngineCode.EWrnOdBaseTypeNameIsNotDeclared:
                    return "Slave '{0}': OD BaseTypeName of '{0}' is not declared.";
                case EcEniEngineCode.EWrnEniImportCheckSlaves:
                    return "ENI Import: Advanced options of slaves could not be imported. Please manually adapt your advanced options.";
                case EcEniEngineCode.EWrnInSyncMgrNotDef:
                    return "Slave '{0}': Input Sync Manager expected, but not defined!";
                case EcEniEngineCode.EWrnOutSyncMgrNotDef:
                    return "Slave '{0}': Output Sync Manager expected, but not defined!";
                case EcEniEngineCode.EWrnParsingExtModuleFailed:
                    // Items 2 and 3 are the line and position of the parse failure, after the
                    // module name and the message.
                    return "Parsing external module '{0}' failed: {1} (Line: {2}, Position: {3})";
                case EcEniEngineCode.EWrnMaxSyncManagerSize:
                    // Item 2 is the actual size in bytes and item 3 is the limit, for example 300
                    // and 256 print "(300 bytes > 256 bytes)".
                    return "Slave '{0}': Sync Manager '{1}' exceeds maximal size ({2} bytes > {3} bytes)!";
                case EcEniEngineCode.EWrnMinSyncManagerSize:
                    // Same argument layout as the maximum-size message, with the actual size first
                    // and the minimum second.
                    return "Slave '{0}': Sync Manager '{1}' falls below minimal size ({2} bytes < {3} bytes)!";
                case EcEniEngineCode.EWrnDuplicatePdoEntry:
                    // X4 pads the index to four uppercase hex digits and D2 pads the subindex to
                    // two decimal digits, so 0x6000 with subindex 1 prints "0x6000:01".
                    return "Slave '{0}': PDO '{1}' defines a duplicate PDO entry 0x{2:X4}:{3:D2}.";
                case EcEniEngineCode.EWrnProtocolIsNotSupportedFromMaster:
                    // The text is identical to EErrProtocolIsNotSupportedFromMaster, so only the
                    // code itself tells a warning from an error.
                    return "Slave '{0}' supports {1}, but this is not supported from master.";

                case EcEniEngineCode.EErrFileNotFound:
                    return "File '{0}' not found!";
                case EcEniEngineCode.EErrWritingEniFileFailed:
                    return "Writing ENI file failed: {0}";
                case EcEniEngineCode.EErrNoMailboxInSyncMgrConfigured:
                    // The slave name is not wrapped in quotes here or in the next several error
                    // templates, unlike most others.
                    return "Slave {0}: Mailbox enabled, but no Input Sync Manager configured!";
                case EcEniEngineCode.EErrNoMailboxOutSyncMgrConfigured:
                    return "Slave {0}: Mailbox enabled, but no Output Sync Manager configured!";
                case EcEniEngineCode.EErrCreateAlignPdoUndefInSyncMgr:
                    return "Slave {0}: Create alignment PDO: Input Sync Manager is expected, but not defined!";
                case EcEniEngineCode.EErrCreateAlignPdoUndefOutSyncMgr:
                    return "Slave {0}: Create alignment PDO: Output Sync Manager is expected, but not defined!";
                case EcEniEngineCode.EErrMailBoxInSyncMgrNotDef:
                    return "Slave {0}: Mailbox: Input Sync Manager expected, but not defined!";
                case EcEniEngineCode.EErrSyncMgrIdxOfFmmuIsOutOfBounds:
                    return "Slave {0}: Assigned Sync Manager index for FMMU is out of bounds!";
                case EcEniEngineCode.EErrInvalidSyncMgrConfig:
                    return "Slave '{0}': Invalid Sync Manager configuration!";
                case EcEniEngineCode.EErrProcessingXMLSchemaFailed:
                    return "Loading XML schema failed: Schema file '{0}' can not be processed {1}";
                case EcEniEngineCode.EErrCompilingXMLSchemaFailed:
                    return "Compiling XML schema failed: {0}";
                case EcEniEngineCode.EErrReadingEsiFileFailed:
                    // The embedded line break puts the detail text from argument 0 on its own line
                    // after the advice.
                    return "Reading ESI file failed. Please update your ESI cache:\n{0}";
                case EcEniEngineCode.EErrLoadingEsiFileCacheFailed:
                    return "Loading ESI cache failed: {0}";
                case EcEniEngineCode.EErrReadingEsiDirectoryFailed:
                    // This template has no format items, so it needs no arguments.
                    return "No ESI's available: Please open the ESI-Manager dialog.";
                case EcEniEngineCode.EErrEvalVersionExpired:
                    // Argument 0 is the maximum number of slaves the evaluation version allows.
                    return "This is an evaluation version which supports not more than {0} EtherCAT slaves!";
                case EcEniEngineCode.EErrRestrictedVersionWithoutEniExport:
                    return "This is a restricted version which can not export an ENI file!";
                case EcEniEngineCode.EErrOverlappingOffsets:
                    return "Overlapping {0} process data offset for slave '{1}' and slave '{2}";
                case EcEniEngineCode.EErrMasterHasNoDcSupport:
                    return "Slave '{0}' uses DC, but DC is not supported from master.";
                case EcEniEngineCode.EErrParsingEniFileFailed:
                    return "ENI file contains invalid data: '{0}' (Line: {1}, Position: {2})";
                case EcEniEngineCode.EErrLrwActivatedForSlaveOfGroup:
                    return "Slave '{0}': LRW is enabled, but this is incompatible with settings of pinned group '{1}'.";
                case EcEniEngineCode.EErrSlaveCfgData:
                    return "Slave '{0}': The type '{1}' of variable '{2}' is not supported.";
                case EcEniEngineCode.EErrNoEsiEntryFoundInCache:
                    // Four arguments are needed: the slave name, then the three identity numbers,
                    // which are printed as lowercase hex.
                    return "ESI not found for Slave {0} (VendorId: 0x{1:x}, ProductCode: 0x{2:x}, RevisionNo: 0x{3:x}). Please add ESI file!";
                case EcEniEngineCode.EErrSlavesWithSamePhyAddressFound:
                    return "Slave '{0}' and slave '{1}' use the same physical address.";
                case EcEniEngineCode.EErrVariableWithSameNameFound:
                    return "Variable with offset '{0}' and variable with offset '{1}' use the same name '{2}'.";
                case EcEniEngineCode.EErrSlavesWithSameNameFound:
                    return "Slave '{0}' and slave '{1}' use the same name.";
                case EcEniEngineCode.EErrCopySlaveFailed:
                    return "Slave '{0}': Copy failed.";
                case EcEniEngineCode.EErrSlavesWithSameStationAliasAddressFound:
                    // Item 2 is the shared identification value that both slaves use.
                    return "Slave '{0}' and slave '{1}' use the same identification value '{2}'.";
                case EcEniEngineCode.EErrProtocolIsNotSupportedFromMaster:
                    return "Slave '{0}' supports {1}, but this is not supported from master.";
                case EcEniEngineCode.EErrInvalidS2SInCylceFound:
                    return "Invalid copy link in cycle found: {0}.";
                case EcEniEngineCode.EErrParsingFileFailed:
                    return "Slave '{0}': Parsing {1} file failed: {2}.";
                case EcEniEngineCode.EErrCreateSlaveEsiHasNoDevice:
                    // The identity numbers here have no format specifier, so they print in their
                    // default form rather than in the hex used by the cache-lookup message.
                    return "No ESI device found for slave {0} (Vendor ID {1}, Product Code {2}, Revision No {3}).";
            }
            // This is reached for any value that has no case, including an integer cast to the
            // enum that matches no defined member.
            return "Unknown";
        }
    }
}
