/*
 * Declares a disposable, read-only destination target given by group, parameter and bit number
 * strings.
 */
using System;

namespace PelreLin.DranoVel.LCWizard.Interface
{
    /// <summary>
    /// 參數聯集設定方式之聯集項目
    /// </summary>
    public interface IAssociationItem : IDisposable
    {
        string DstGroupNo { get; }

        string DstParamNo { get; }

        string DstBitNo { get; }
    }
}
