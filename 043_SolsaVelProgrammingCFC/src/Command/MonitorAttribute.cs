/*
 * Monitoring permission for a variable: none, read-only or read-write.
 */
using System.ComponentModel;

namespace SolsaVel.Programming.CFC.Command
{
    /// <summary>
    /// 表示隔离监视属性的枚举
    /// </summary>
    public enum MonitorAttribute
    {
        None = 0x00,
        ReadOnly = 0x01,
        ReadWrite = 0x02
    }
}
