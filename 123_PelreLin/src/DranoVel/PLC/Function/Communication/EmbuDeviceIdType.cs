/*
 * Maps each supported communication product model to a 16-bit device ID code, and puts the model
 * text shown to users in a Description attribute. None (-1, with an empty description) marks a
 * model that is not supported. The values fall into three families: DVP models in the low range,
 * AS500 models around 0x31xx, and AH models around 0x60Cx.
 */
using System;

namespace PelreLin.DranoVel.Plc.Function.Communication
{
    /// <summary>
    /// 支援通訊的產品的對應 Device ID 表示 
    /// </summary>
    public enum EmbuDeviceIdType : Int16
    {
        /// <summary>
        /// 不受支援的通訊產品型號
        /// </summary>
        [System.ComponentModel.Description("")]
        None = -1,
        /// <summary>
        /// 支援 DVP 產品型號
        /// </summary>
        [System.ComponentModel.Description("DVP15MC")]
        DVP15MC = 0x30,

        [System.ComponentModel.Description("DVP50MC")]
        DVP50MC = 0x31,

        /// <summary>
        /// 支援 DVP 產品型號
        /// </summary>
        [System.ComponentModel.Description("DVP15MC-06")]
        DVP15MC_06 = 0x32,

        [System.ComponentModel.Description("DVP50MC-06")]
        DVP50MC_06 = 0x33,

        [System.ComponentModel.Description("DVP50MC-04S")]
        DVP50MC_04S = 0x35,

        [System.ComponentModel.Description("DVP50MC-16S")]
        DVP50MC_16S = 0x36,

        /// <summary>
        /// 支援 AS500 產品型號
        /// </summary>
        [System.ComponentModel.Description("AS516E")]
        AS516E = 0x3102,

        [System.ComponentModel.Description("AS532E")]
        AS532E = 0x3103,

        [System.ComponentModel.Description("AS564E")]
        AS564E = 0x3104,

        [System.ComponentModel.Description("AS524C")]
        AS524C_B = 0x3111,

        /// <summary>
        /// Members need not be in numeric order; for example AS532_EST (0x3105) is listed after
        /// AS524C_B (0x3111).
        /// </summary>
        [System.ComponentModel.Description("AS532EST")]
        AS532_EST = 0x3105,
        [System.ComponentModel.Description("AS564EST")]
        AS564_EST = 0x3106,

        /// <summary>
        /// 支援 AH 產品型號
        /// </summary>
        [System.ComponentModel.Description("AH10EMC")]
        AH10EMC = 0x60C3,

        [System.ComponentModel.Description("AH08EMC")]
        AH08EMC = 0x60C4,

        /// <summary>
        /// The largest value, 0x60C5 (24773), still fits the Int16 backing type, whose maximum is
        /// 32767; a constant above that range would not compile.
        /// </summary>
        [System.ComponentModel.Description("AH20EMC")]
        AH20EMC = 0x60C5,
    }
}
