/*
 * ExpressionResult holds a name, a Type and an IComparable value, all get-only, plus a settable
 * IsOutput flag. Every member is protected, so only derived classes can reach them.
 */
using System;

namespace PelreLin.DranoVel.SignalIO.Process
{
    // 概述：運算後的結果數值，可以是歷史資料數列中的某一個單一值(Value)，也可以是浮點數(存於Value)，也提供了一個名稱(Name)作為識別
    //       此物件類似於一種陣列元素，不被當成數列集合來使用
    //       此元素欄位可以選擇加入Plot或是選擇不加入Plot
    public class ExpressionResult
    {
        protected string Name { get; }
        protected Type Type { get; }
        protected IComparable Value { get; }

        protected bool IsOutput { get; set; } 
    }

}
