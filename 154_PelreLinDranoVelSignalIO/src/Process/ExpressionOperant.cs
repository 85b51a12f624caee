/*
 * ExpressionOperant groups a name, a Type and an IComparable value as protected get-only
 * properties. Since the constructor is empty, all three stay null on every instance.
 */
using System;

namespace PelreLin.DranoVel.SignalIO.Process
{
    // 概述：運算單元的輸入數值，可以是歷史資料數列中的某一個單一值(Value)，也可以是浮點數(存於Value)，也提供了一個名稱(Name)作為識別
    //       此物件類似於一種陣列元素，不被當成數列集合來使用
    public class ExpressionOperant
    {
        protected string Name { get; }

        // 屬性欄位可以是歷史數列集合裡面任一筆的值
        protected Type Type { get; }
        protected IComparable Value { get;}

        // 創造運算單元的輸入數值
        public ExpressionOperant()
        { 
        }

    }
}
