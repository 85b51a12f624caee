namespace PelreLin.DranoVel.Communication.Protocol
{
    using System;

    /// <summary>
    /// Interface of Transmit encoder
    /// </summary>
    /// <remarks>
    /// 所有的ITxEncoder的Encode實作,請務必正確地實作
    /// 注意!! 正確地實作 Encode 行為 !
    /// <para> 所有的傳輸封包編碼類別,自有的資料缓衝區長度必須 >= 傳輸緩衝區長度</para>
    /// </remarks>
    public interface ITxEncoder
    {
        /// <summary>
        /// Convert buffer to bytes array of communication protocol
        /// </summary>
        /// <param name="source">檔輸入資料佇列</param>
        /// <param name="sendLength">檔輸入資料佇列實際長度</param>
        /// <param name="destination">檔輸出資料佇列</param>
        /// <returns>return data bytes of length</returns>
        int Encode(byte[] source, int sendLength, out byte[] destination);
    }

    /// <summary>
    /// Interface of Receiving decoder
    /// </summary>
    /// <remarks>
    /// 所有的IRxDecoder的Decode實作,請務必正確地實作.
    /// 注意!! 正確地實作 Decode 行為 !
    /// <para>1. 使用 class.Decode 解析解封包時, 請先確認 exceptionCode 是否 > 0, 若是,代表有 exception 產生</para>
    /// <para>2. 若是 ResultType = CompleteData 時, 請另外使用 Buffer.cs 類別拷貝運算, 否則, buffer 會被改到, 而導致 例外發生</para>
    /// <para>3. 若是 ResultType != CompleteData , buffer 不會被改到, 無須拷貝吃力不討好的運算</para>
    /// </remarks>
    public interface IRxDecoder
    {
        /// <summary>
        /// 解析並解出 (modbus, 或自定義) protocol Bytes 封包.
        /// 請特別注意!!, try-catch 一定要明確表退出錯誤點, 否則會有問題.
        /// </summary>
        /// <param name="buffer">輸入參數，待解析資料緩衝區.</param>
        /// <param name="length">輸入參數，待解析資料緩衝區長度.</param>
        /// <param name="resultBuffer">輸出參數，解出資料緩衝區.</param>
        /// <param name="resultLength">輸出參數，指示解出資料的實際長度.</param>
        /// <param name="exceptionCode"> 解封包異常. ErrCode: 0:解封包成功; n: 解封包異常. <see cref="ResultType"/></param>
        /// <returns> 解封包結果. 告知外界解完現有的包, 是否已經完整, 不完整的包是什麼原因, <see cref="ResultType"/></returns>
        ResultType Decode(byte[] buffer, int length, out byte[] resultBuffer, out int resultLength, out int exceptionCode);
    }

    /// <summary>
    /// Return status of Decode 資料封包解析運算結果.
    /// </summary>
    public enum ResultType
    {
        /// <summary>
        /// 0 = 封包正確且完整
        /// </summary>
        CompleteData,

       /// <summary>
       /// 1 = 若是有封包切割的需求
       /// </summary>
       ScopeData,

        /// <summary>
        /// 2 = 封包錯誤但不完整, 需要收更多資料, 暫時不處理.
        /// </summary>
        IncompleteData,

        /// <summary>
        /// 3 = 封包錯誤但不明, 或許該null
        /// </summary>
        ErrorData,

        /// <summary>
        /// 4 = 封包錯誤, 或許該 return exception response
        /// </summary>
        ExceptionData,
    }

    /// <summary>
    /// Interface of 通訊協議
    /// </summary>
    public interface IProtocol : ITxEncoder, IRxDecoder, IDisposable
    {
        /// <summary>
        /// Gets 通訊協議-種類
        /// </summary>
        string Type { get; }

        /// <summary>
        /// Gets or sets 通訊協議-站號
        /// </summary>
        int StationNumber { get; set; }
    }
}
