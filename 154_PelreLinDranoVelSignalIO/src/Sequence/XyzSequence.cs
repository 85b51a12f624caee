using System;
using System.Drawing.Imaging;

namespace PelreLin.DranoVel.SignalIO.Sequence
{
    /// <summary>
    /// XyzSequence的資料型態必須是IComparable為上限
    /// </summary>
    /// <typeparam name="TX"></typeparam>
    /// <typeparam name="TY"></typeparam>
    /// <typeparam name="TZ"></typeparam>
    public class XyzSequence<TX, TY, TZ> : SequenceBase, IXyzSequence<TX, TY, TZ> where TX : IComparable where TY: IComparable where TZ: IComparable
    {
    }
}
