namespace PelreLin.DranoVel.Communication.Setup
{
    using System.Xml.Linq;
    using System;
    using System.ComponentModel;

    using PelreLin.DranoVel.Communication.Application;
    using PelreLin.DranoVel.Communication.Protocol;

    /// <summary>
    /// Modbus設定檔介面.
    /// Apply: 當設定完成時會套用設定.
    /// Save: 套用並存檔.
    /// Restore: 回復前次設定檔.
    /// </summary>
    public interface IModbusSetup: IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// Apply区段载入的ModbusComm，方便记录点保持与ModbusComm同步
        /// </summary>
        ModbusComm ModbusComm { get; }

        /// <summary>
        /// Settable, so a caller can replace the protocol used for this link.
        /// </summary>
        ModbusProtocolBase CustomProtocol { get; set; }

        /// <summary>
        /// 通讯埠敘述.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// 當通訊埠被開啟.
        /// </summary>
        event Action<ModbusComm> Applied;

        /// <summary>
        /// 復原.
        /// </summary>
        event Action Restored;

        /// <summary>
        /// 儲存.
        /// </summary>
        event Action Saved;

        /// <summary>
        /// 套用.
        /// </summary>
        bool Apply();

        /// <summary>
        /// 復原.
        /// </summary>
        bool Restore();

        /// <summary>
        /// 複製並回存.
        /// </summary>
        bool Save();

        /// <summary>
        /// 是否有期改變.
        /// </summary>
        bool HasChanged();

        /// <summary>
        /// Kept apart from HasChanged, so a setup can report changes that do not require saving.
        /// </summary>
        bool NeedSave();

        /// <summary>
        /// 重新設定.
        /// </summary>
        void ReloadData();

        /// <summary>
        /// 輸出XML.
        /// </summary>
        bool AppendXml(XElement source);

        /// <summary>
        /// Counterpart of AppendXml; reads this setup back from the element that method wrote.
        /// </summary>
        void ParserXml(XElement source);
    }
}
