/*
 * XySequenceExpression keeps protected lists of input XyPointSequence objects, DataExpression
 * operators and output sequences. The parameterless constructor leaves all three lists null, so a
 * subclass has to create them before using them.
 */
using System.Collections.Generic;
using PelreLin.DranoVel.SignalIO.Sequence;
using PelreLin.DranoVel.SignalIO.Channel;


namespace PelreLin.DranoVel.SignalIO.Process
{
    public class XySequenceExpression
    {
        //輸入xy座標資料串
        protected List<XyPointSequence> InputXyChannels;

        //對應的資料運算子，可以是引用物件
        protected List<DataExpression> DataExpressions;

        //運算後的輸出資料集合，會有多筆運算結果
        protected List<XyPointSequence> OutputXyChannels; 

        public XySequenceExpression()
        { 
            
        }
    }
}
