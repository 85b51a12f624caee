using System;

namespace PelreLin.DranoVel.SignalIO.Sequence
{
    /// <typeparam name="TX"></typeparam>
    /// <typeparam name="TY"></typeparam>
    /// <typeparam name="TZ"></typeparam>
    public interface IXyzSequence<TX, TY, TZ> : ISequence where TX : IComparable where TY : IComparable where TZ : IComparable
    {
        #region 資料型態存取
        /// <summary>
        /// 將陣列介面打包，用來存放X,Y,Z的值，這麼作是方便使用者存取數值
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="z"></param>
        void AppendData(TX x, TY y, TZ z);

        /// <summary>
        /// 將資料加入在序列中。必須保證資料是成對進來
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="z"></param>
        void AppendRangeData(TX[] x, TY[] y, TZ[] z);

        /// <summary>
        /// 取得序列中index的值
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        TX GetXData(int index);

        /// <summary>
        /// 取得序列中index的值
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        TY GetYData(int index);

        /// <summary>
        /// 取得序列中index的值
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        TZ GetZData(int index);

        #endregion
    }
}
