namespace OscilloscopeBase.General
{
    #region [Definition of General Information]

    /// <summary>
    /// Types of noted file paths.
    /// </summary>
    public enum FilePathNoteType : int
    {
        #region [Data Logger]
        DataLogger_SaveAll,
        DataLogger_ExportSampleParam,
        DataLogger_ExportCurveData,
        DataLogger_ImportSampleParam,
        #endregion // End of [Data Logger]

        #region [Data Tracer]
        // Add a size to separate the following items with DataLogger
        DataTracer_SaveAll = 11,
        DataTracer_ExportSampleParam,
        DataTracer_ExportCurveData,
        DataTracer_ImportSampleParam
        #endregion [Data Tracer]
    }
    #endregion // End of [General Information]
}
