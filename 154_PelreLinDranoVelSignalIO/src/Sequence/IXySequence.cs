using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace PelreLin.DranoVel.SignalIO.Sequence
{
    /// <summary>
    /// 表示利由一個時間序列或是一個能量序列構成的 XY 序列。
    /// </summary>
    public interface IXySequence : ISequence, IDelayNotifySequenceChanged, INotifySequenceChanged, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Y 軸數值增益。
        /// </summary>
        double Gain { get; set; }

        /// <summary>
        /// 取得 X 序列的型別。
        /// </summary>
        Type XType { get; }

        /// <summary>
        /// 取得 Y 序列的型別。
        /// </summary>
        Type YType { get; }

        /// <summary>
        /// 取得所有 X 值。
        /// </summary>
        IEnumerable<IComparable> XValues { get; }
        
        /// <summary>
        /// 取得所有 Y 值。
        /// </summary>
        IEnumerable<IComparable> YValues { get; }

        /// <summary>
        /// 取得所有已經設定增益的 Y 值。
        /// </summary>
        IEnumerable<IComparable> YValuesWithGain { get; }

        /// <summary>
        /// 附加一個訊號值。
        /// <para>不綁定 fixture，僅供序列內部使用。</para>
        /// </summary>
        /// <param name="xData">X 訊號值。</param>
        /// <param name="yData">Y 訊號值。</param>
        void Append(IComparable xData, IComparable yData);

        /// <summary>
        /// 附加多個訊號值。
        /// <para>不綁定 fixture，僅供序列內部使用。</para>
        /// </summary>
        /// <param name="xRangeData">多個 X 訊號值。</param>
        /// <param name="yRangeData">多個 Y 訊號值。</param>
        void Append(IComparable[] xRangeData, IComparable[] yRangeData);

        /// <summary>
        /// 取得第幾個 X 值。
        /// </summary>
        /// <param name="index">索引。</param>
        /// <returns>第幾個 X 值。</returns>
        IComparable GetX(int index);

        /// <summary>
        /// 取得第幾個 Y 值。
        /// </summary>
        /// <param name="index">索引。</param>
        /// <returns>第幾個 Y 值。</returns>
        IComparable GetY(int index);

        /// <summary>
        /// 取得第 startIndex + 1 個到第 startIndex + count 個 x 值。
        /// </summary>
        /// <param name="startIndex">開始位置。</param>
        /// <param name="count">數量。</param>
        /// <returns>1 到 count 個 x 值。</returns>
        IComparable[] GetXRange(int startIndex, int count);

        /// <summary>
        /// 取得第 startIndex + 1 個到第 startIndex + count 個 y 值。
        /// </summary>
        /// <param name="startIndex">開始位置。</param>
        /// <param name="count">數量。</param>
        /// <returns>1 到 count 個 y 值。</returns>
        IComparable[] GetYRange(int startIndex, int count);

        /// <summary>
        /// 取得最後一個 x 值。
        /// </summary>
        /// <returns>一個 x 值。</returns>
        IComparable GetLastX();

        /// <summary>
        /// 取得最後一個 y 值。
        /// </summary>
        /// <returns>一個 y 值。</returns>
        IComparable GetLastY();

        /// <summary>
        /// 取得最後 1 個到最後 count 個 x 值。
        /// </summary>
        /// <param name="count">數量。</param>
        /// <returns>最後 count 個 x 值。</returns>
        IComparable[] GetLastXRange(int count);

        /// <summary>
        /// 取得最後 1 個到最後 count 個 y 值。
        /// </summary>
        /// <param name="count">數量。</param>
        /// <returns>最後 count 個 y 值。</returns>
        IComparable[] GetLastYRange(int count);

        /// <summary>
        /// 取得最後 1 個到最後 count 個 y 值，但是需要乘以增益和位移。
        /// </summary>
        /// <param name="count">數量。</param>
        /// <returns>最後 count 個 y 值。</returns>
        IComparable[] GetLastYRangeWithGain(int count);
    }

    /// <summary>
    /// 表示利由一個時間序列或是一個能量序列構成的 XY 序列。
    /// </summary>
    /// <typeparam name="TX">X 數據型別。</typeparam>
    /// <typeparam name="TY">Y 數據型別。</typeparam>
    public interface IXySequence<TX, TY> : IXySequence
        where TX : IComparable
        where TY : IComparable
    {
        /// <summary>
        /// 取得所有 X 值。
        /// </summary>
        new IEnumerable<TX> XValues { get; }
        
        /// <summary>
        /// 取得所有 Y 值。
        /// </summary>
        new IEnumerable<TY> YValues { get; }

        /// <summary>
        /// 附加一個訊號值。
        /// <para>不綁定 fixture，僅供序列內部使用。</para>
        /// </summary>
        /// <param name="x">X 訊號值。</param>
        /// <param name="y">Y 訊號值。</param>
        void Append(TX x, TY y);

        /// <summary>
        /// 附加多個訊號值。
        /// <para>不綁定 fixture，僅供序列內部使用。</para>
        /// </summary>
        /// <param name="x">多個 X 訊號值。</param>
        /// <param name="y">多個 Y 訊號值。</param>
        void Append(TX[] x, TY[] y);

        /// <summary>
        /// 插入一個值到指定的位置。
        /// </summary>
        /// <param name="index">插入位置。</param>
        /// <param name="x">X 要插入的資料。</param>
        /// <param name="y">Y 要插入的資料。</param>
        void Insert(int index, TX x, TY y);

        /// <summary>
        /// 插入一個值到指定的位置。
        /// </summary>
        /// <param name="startIndex">開始插入位置。</param>
        /// <param name="x">X 要插入的資料。</param>
        /// <param name="y">Y 要插入的資料。</param>
        void Insert(int startIndex, TX[] x, TY[] y);

        /// <summary>
        /// 刪除序列其中一個位於 index 的值。
        /// </summary>
        /// <param name="index">要刪除的索引。</param>
        void RemoveAt(int index);

        /// <summary>
        /// 刪除 count 個序列資料，其起始刪除位置從 startIndex 位置開始計算。
        /// </summary>
        /// <param name="startIndex">開始刪除位置。</param>
        /// <param name="count">刪除資料數量。</param>
        void RemoveRange(int startIndex, int count);

        /// <summary>
        /// 以一個新的值取代序列中的值。
        /// </summary>
        /// <param name="index">取代位置。</param>
        /// <param name="x">X 用於取代的值。</param>
        /// <param name="y">Y 用於取代的值。</param>
        void Replace(int index, TX x, TY y);

        /// <summary>
        /// 設定 Y 增益與位移的值。
        /// </summary>
        /// <param name="gain">增益的值。</param>
        void SetGainShift(double gain);

        #region GetX* Methods

        /// <summary>
        /// 取得第幾個 x 值。
        /// </summary>
        /// <param name="index">索引。</param>
        /// <returns>第幾個 x 值。</returns>
        new TX GetX(int index);

        /// <summary>
        /// 取得第 startIndex + 1 個到第 startIndex + count 個 x 值。
        /// </summary>
        /// <param name="startIndex">開始位置。</param>
        /// <param name="count">數量。</param>
        /// <returns>1 到 count 個 x 值。</returns>
        new TX[] GetXRange(int startIndex, int count);

        /// <summary>
        /// 取得最後一個 x 值。
        /// </summary>
        /// <returns>一個 x 值。</returns>
        new TX GetLastX();

        /// <summary>
        /// 取得最後 1 個到最後 count 個 x 值。
        /// </summary>
        /// <param name="count">數量。</param>
        /// <returns>最後 count 個 x 值。</returns>
        new TX[] GetLastXRange(int count);

        #endregion

        #region GetY* Methods

        /// <summary>
        /// 取得第幾個 y 值。
        /// </summary>
        /// <param name="index">索引。</param>
        /// <returns>第幾個 y 值。</returns>
        new TY GetY(int index);

        /// <summary>
        /// 取得第 startIndex + 1 個到第 startIndex + count 個 y 值。
        /// </summary>
        /// <param name="startIndex">開始位置。</param>
        /// <param name="count">數量。</param>
        /// <returns>1 到 count 個 y 值。</returns>
        new TY[] GetYRange(int startIndex, int count);

        /// <summary>
        /// 取得最後一個 y 值。
        /// </summary>
        /// <returns>一個 y 值。</returns>
        new TY GetLastY();

        /// <summary>
        /// 取得最後 1 個到最後 count 個 y 值。
        /// </summary>
        /// <param name="count">數量。</param>
        /// <returns>最後 count 個 y 值。</returns>
        new TY[] GetLastYRange(int count);

        #endregion
    }
}
