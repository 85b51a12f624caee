/*
 * Declares the logging contract and the two enums it uses. A logger takes LogEntry objects through
 * LogMsg, is given a level with SetLogLevel, and answers through ProcessMessage for a given level.
 * The LogMsg enum gives each message a numeric key in one of three blocks of one hundred: info
 * from 4000, warnings from 4100 and errors from 4200. LogLevel orders severities from ELogFile to
 * EError.
 */
namespace DraneZa.Logger
{
  public interface ILogger
  {
    void LogMsg(LogEntry logEntry);
    
    void SetLogLevel(LogLevel logLevel);
    
    bool ProcessMessage(LogLevel logLevel);
  }

  /// <summary>
  /// A helper enum to get key indices with better readability.
  /// </summary>
  public enum LogMsg
  {
    /// <summary>
    /// Zero is the value for an index outside the known ranges, and it is also what a default
    /// LogMsg value holds.
    /// </summary>
    EUnknown = 0x0000, // unknown, index out of bound
    /// <summary>
    /// Each block starts with a base member whose value is the block's first index. Members without
    /// an explicit value take the previous value plus one, so EInfStartup is 0xFA0 + 1 = 4001.
    /// Inserting or reordering a member shifts every following key up to the next explicit
    /// assignment.
    /// </summary>
    EInfBase = 0xFA0, // indices: 4000..4099
    EInfStartup, // 4001
    EInfShutdown, // 4002
    EInfLoadedConfigFile, // 4003
    EInfSavedConfigFile, // 4004
    EInfSavedEniFile, // 4005
    EInfSavedSnapshot, // 4006
    EInfMaxCountOfSnapshotsReached, // 4007
    EInfConfigFileVersion, // 4008
    /// <summary>
    /// The explicit 0xFAA restarts numbering at 4010, so 4009 has no member.
    /// </summary>
    EInfEniErrorsSolved = 0xFAA, // 4010
    EInfUnableToHandleOdObject, // 4011
    EInfDatatypeNotFound, // 4012
    EInfUnableToHandleCoeOdType, // 4013
    EInfAllSlavesAreInOp, // 4014
    EInfEthernetCableConnected, // 4015
    EInfMasterStateChanged, // 4016
    EInfScannedBus, // 4017
    EInfSlaveRemoved, // 4018
    EInfSlaveAdded, // 4019
    EInfChangedTopology, // 4020
    EInfDuplicateEsiDeviceFound, // 4021
    EInfSavedSciFile, // 4022
    /// <summary>
    /// 0x1004 is 4100, the first index of the warning block.
    /// </summary>
    EWrnBase = 0x1004, // indices: 4100..4199
    EWrnImageLoadErr, // 4101
    EWrnLangManInvalidKey, // 4102
    EWrnLangManInvalidId, // 4103
    EWrnLangManDifferentIDs, // 4104
    EWrnLangManInvalidTextId, // 4105
    EWrnEsiDeviceGroupNotFound, // 4106
    EWrnProcessingExtModuleFailed, // 4107
    EWrnLoadingEsiFileFailed, // 4108
    EWrnAddingEsiFileFailed, // 4109
    EWrnDeletingEsiFileFailed, // 4110
    EWrnExportingEsiFileFailed, // 4111
    EWrnBusMismatch, // 4112
    EWrnDuplicateOdObj, // 4113
    EWrnAddingEsiReferenceFailed, // 4114
    EWrnSlaveHasUnexpectedState, // 4115
    EWrnMdpScanFailed, // 4116
    EWrnDeletingEmiFileFailed, // 4117
    EWrnConfigFileFromOtherComputer, // 4118
    EWrnPdoUploadFailed, // 4119
    /// <summary>
    /// 0x1019 is 4121, so 4120 has no member.
    /// </summary>
    EWrnDcOversamplingNotSupported = 0x1019, // 4121 
    EWrnEniImportCheckSettings, // 4122
    EWrnOdDatatypeIsNotDeclared, // 4123
    EWrnParsingEsiFileFailed, // 4124
    EWrnOdBaseTypeNameIsNotDeclared, // 4125
    EWrnDuplicateEsiDeviceInEsiFound, // 4126
    EWrnEniImportCheckSlaves, // 4127
    EWrnInSyncMgrNotDef, // 4128
    EWrnOutSyncMgrNotDef, // 4129
    EWrnDeviceUsesOldEmiFile, // 4130
    EWrnConfigFileFromOtherProductVersion, // 4131
    EWrnLineCrossed, // 4132
    EWrnLineCrossedUnsupported, // 4133
    EWrnWrongMdpSlotNr, // 4134
    EWrnParsingExtModuleFailed, // 4135
    EWrnMaxSyncManagerSize, // 4136
    EWrnMinSyncManagerSize, // 4137
    EWrnDuplicatePdoEntry, // 4138
    EWrnMdpRegisterDoesNotExist, // 4139
    EWrnProtocolIsNotSupportedFromMaster, // 4140
    /// <summary>
    /// 0x102E is 4142, so 4141 has no member.
    /// </summary>
    EWrnVariableNotForced = 0x102E, // 4142
    /// <summary>
    /// 0x1068 is 4200, the first index of the error block.
    /// </summary>
    EErrBase = 0x1068, // indices: 4200..4299
    EErrInternal, // 4201
    EErrSavingConfigFile, // 4202
    EErrLoadingConfigFile, // 4203
    EErrInCompatibleConfigFileVersion, // 4204
    EErrNoEsiEntryFoundInCache, // 4205
    EErrLangManInvalidLanguages, // 4206
    EErrFileNotFound, // 4207
    EErrLangManInvalidLanguage, // 4208
    EErrWritingEniFileFailed, // 4209
    EErrFailedToDetermineSlavePort, // 4210
    EErrNoMailboxInSyncMgrConfigured, // 4211
    EErrNoMailboxOutSyncMgrConfigured, // 4212
    EErrCreateAlignPdoUndefInSyncMgr, // 4213
    EErrCreateAlignPdoUndefOutSyncMgr, // 4214
    EErrMailBoxInSyncMgrNotDef, // 4215
    EErrSyncMgrIdxOfFmmuIsOutOfBounds, // 4216
    EErrSavingSnapshot, // 4217
    /// <summary>
    /// 0x107B is 4219. Number 4218 is skipped here but assigned further down to EErrSlaveCfgData,
    /// so declaration order does not match numeric order in this block.
    /// </summary>
    EErrInvalidSyncMgrConfig = 0x107B, // 4219
    EErrProcessingXMLSchemaFailed, // 4220
    EErrCompilingXMLSchemaFailed, // 4221
    EErrReadingEsiFileFailed, // 4222
    EErrLoadingEsiFileCacheFailed, // 4223
    EErrReadingEsiDirectoryFailed, // 4224
    EErrLrwActivatedForSlaveOfGroup, // 4225
    EErrConvertingImageFailed, // 4226
    EErrInvalidIpAddress, // 4227
    EErrEvalVersionExpired, // 4228
    EErrNoEsiModuleFoundInCache, // 4229
    EErrRestrictedVersionWithoutEniExport, // 4230
    EErrOverlappingOffsets, // 4231
    EErrSlavesWithSamePhyAddressFound, // 4232
    EErrMasterHasNoDcSupport, // 4233
    EErrVariableWithSameNameFound, // 4234
    EErrCoeEmergency, // 4235
    EErrParsingEniFileFailed, // 4236
    EErrCopySlaveFailed, // 4237
    EErrCreateMailboxTransferBufferFailed, // 4238
    EErrNotAllSlavesAreInOp, // 4239
    EErrEthernetCableNotConnected, // 4240
    EErrChangingTopologyFailed, // 4241
    EErrProtocolIsNotSupportedFromMaster, // 4242
    EErrSlavesWithSameNameFound, // 4243
    EErrSlavesWithSameStationAliasAddressFound, // 4244
    EErrMasterNoMemory, // 4245
    EErrMasterTimeout, // 4246
    EErrMasterInsertMailBox, // 4247
    EErrMasterMasterCoreInaccessible, // 4248
    EErrSlaveIsNotSupportedFromMaster, // 4249
    /// <summary>
    /// The explicit 0x107A places this member at 4218, in the earlier gap. Without it, the member
    /// would follow 4249 as 4250 and share that value with EErrConvertingProjectFailed.
    /// </summary>
    EErrSlaveCfgData = 0x107A, // 4218
    /// <summary>
    /// 0x109A is 4250, which continues numbering after 4249.
    /// </summary>
    EErrConvertingProjectFailed = 0x109A, // 4250
    EErrUnconnectedSlaveFound, // 4251
    EErrInvalidTopology, // 4252
    EErrMaxNumberOfSlavesExceeded, // 4253
    EErrInvalidSlaveAddress, // 4254
    EErrNewerConfigFileVersion, // 4255
    EErrInvalidS2SInCylceFound, // 4256
    EErrParsingFileFailed, // 4257
    /// <summary>
    /// 0x10A2 is 4258, one past EErrParsingFileFailed at 4257, which is the same value implicit
    /// numbering would give.
    /// </summary>
    EErrFrameLoss = 0x10A2, // 4258
  }

  /// <summary>
  /// A helper enum to get a matching msg type for a log level targeting
  /// a visual UI highlighting for info, warning, or error messages.
  /// </summary>
  public enum LogLevel
  {
    /// <summary>
    /// Members take the implicit values 0 to 4 in declared order, from ELogFile as 0 to EError as
    /// 4, so any numeric comparison between levels follows this order.
    /// </summary>
    ELogFile,
    EDebug,
    EInfo,
    EWarn,
    EError
  }
}
