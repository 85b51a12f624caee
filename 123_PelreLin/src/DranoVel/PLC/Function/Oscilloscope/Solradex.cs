using System.CodeDom.Compiler;
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.Plc.Function.Oscilloscope
{
    /// <summary>
    ///     示波器比较类型
    /// </summary>
    public enum OscilloscopeCompareType : short
    {
        /// <summary>
        /// Members take implicit values from 0 in declaration order and are stored as short, so
        /// inserting or reordering members changes the stored numbers.
        /// </summary>
        Bool,
        Value
    }

    /// <summary>
    ///     示波器比较值的数据类型
    /// </summary>
    public enum OscilloscopeCompareValueType : short
    {
        /// <summary>
        /// The numeric value follows declaration order, not width or signedness, so append new
        /// types at the end.
        /// </summary>
        Word,
        DWord,
        Real,
        LWord,
        LReal,
        UINT,
        UDINT,
        ULINT,
        DINT,
        USINT, 
        BYTE,
        SINT,
        INT,
        LINT
    }


    public enum WordType
    {
        WORD,
        DWORD,
        // The REAL format of a word register, as the project file's WordType has it.
        REAL
    }

    /// <summary>
    ///     示波器采样类型
    /// </summary>
    public enum OscilloscopeSamplingType : short
    {
        //最快采样
        Fastest,

        //用户设置采样时间
        UserDefine
    }

    /// <summary>
    ///     采样模式
    /// </summary>
    public enum LoggerSampledMode : short
    {
        //停止
        Stop,

        //继续
        Continue
    }

    public enum OscilloscopeCurveMode
    {
        /// <summary>
        /// The LanguageKey attribute names the localized display label, so renaming a key breaks
        /// the label lookup.
        /// </summary>
        [LanguageKey("CMS_OSCILLOSCOPE_LINEAR_CURVE_MODE")] Linear,
        [LanguageKey("CMS_OSCILLOSCOPE_DIGITAL_CURVE_MODE")] Digital
    }

    /// <summary>
    /// Declared as short, like most modes here; WordType and OscilloscopeCurveMode keep the default
    /// int.
    /// </summary>
    public enum PlcDataTracerMode : short
    {
        //自动
        Auto,

        //触发
        Trigger,

        //同步
        Sync
    }

    public enum PlcDataLoggerMode : short
    {
        //自动
        Auto,

        //记录
        Record,

        // Neither polled nor recorded by the controller: the logger view offers no memory-card
        // writing in it.
        Manual
    }

    public enum LoggerSamplingType : short
    {
        //定时
        Timing,

        //触发
        Trigger
    }
}
