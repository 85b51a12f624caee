/*
 * Describes one Modbus slave device type, labelled "AS" in its display name. The identity
 * properties return fixed values. SetSlaveDeviceModbusAddress builds the register ranges that read
 * and write entries may address. Both table properties stay null until that method runs. Each call
 * builds new lists and replaces both properties, so anyone holding an earlier list keeps the old
 * contents.
 */
using System.Collections.Generic;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Configuration.CommonModel;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.Modbus
{
    public class ASSeries : ISlaveDevice
    {
        #region Public Property
        /// <summary>
        /// Reports the DVP product class even though the label is AS; the product class and
        /// RemoteDeviceTypeCode are set independently.
        /// </summary>
        public ProductClassCode SlaveProductClass
        {
            get
            {
                return ProductClassCode.DVP_SERIES;
            }
        }

        public string KeyID
        {
            get
            {
                // nameof gives the fixed text "ASSeries", so unlike GetType().Name in the DVP
                // classes it stays the same for a subclass.
                return nameof(ASSeries);
            }
        }

        public string DisplayName
        {
            get
            {
                // "AS" is the single format argument to the localized template. A template with a
                // placeholder above {0} makes string.Format throw FormatException, and one without
                // {0} drops the label.
                return string.Format(UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MODBUS_UI_SERIES_DEVICE"), "AS");
            }
        }

        /// <summary>
        /// 讀取遠端暫存器表
        /// </summary>
        public List<RegisterUnit> ReadRemoteRegTableList { get; set; }

        /// <summary>
        /// 寫入遠端暫存器表
        /// </summary>
        public List<RegisterUnit> WriteRemoteRegTableList { get; set; }

        /// <summary>
        /// 遠端設備的型態(e.g. DVP-EH3 or Standard Module...)
        /// </summary>
        public RemoteDevTypeCode RemoteDeviceTypeCode
        {
            get { return RemoteDevTypeCode.AS_SERIES; }
        }
        #endregion

        /// <summary>
        /// 設定通訊架構上的從機定址表
        /// </summary>
        public void SetSlaveDeviceModbusAddress()
        {
            // Both lists are filled locally and only assigned to the properties at the end, so the
            // properties never expose a half-built table.
            List<RegisterUnit> readRemoteRegTable = new List<RegisterUnit>();
            List<RegisterUnit> writeRemoteRegTable = new List<RegisterUnit>();

            // X is listed twice. As bits it starts at 0x06000 with length 0x400 (1024); as words
            // it starts at 0x8000 with length 0x40 (64), and 64 × 16 = 1024. In this class the
            // fourth argument is true only for the X and Y bit ranges.
            RegisterUnit xOffsetTable = RegisterUnit.NewRegisterUnit("X", PelreLin.DranoVel.Product.DDF.Parser.Type.BIT, InputBase.DECIMAL, true, 0x00000, 0x06000, 0x400, false);
            RegisterUnit xOffsetNumberTable = RegisterUnit.NewRegisterUnit("X", PelreLin.DranoVel.Product.DDF.Parser.Type.WORD, InputBase.DECIMAL, false, 0x00000, 0x8000, 0x40, false);
            // Y bits and Y words both start at 0xA000, with the same 0x400 to 0x40 ratio as X.
            RegisterUnit yOffsetTable = RegisterUnit.NewRegisterUnit("Y", PelreLin.DranoVel.Product.DDF.Parser.Type.BIT, InputBase.DECIMAL, true, 0x00000, 0xA000, 0x400, false);
            RegisterUnit yOffsetNumberTable = RegisterUnit.NewRegisterUnit("Y", PelreLin.DranoVel.Product.DDF.Parser.Type.WORD, InputBase.DECIMAL, false, 0x00000, 0xA000, 0x40, false);
            // Traced lengths: M 0x2000 = 8192, D 0x7530 = 30000, S 0x800 = 2048, and T and C 0x200
            // = 512 each.
            RegisterUnit mTable = RegisterUnit.NewRegisterUnit("M", PelreLin.DranoVel.Product.DDF.Parser.Type.BIT, InputBase.DECIMAL, false, 0x0000, 0x0000, 0x2000, false);
            RegisterUnit dOffsetTable = RegisterUnit.NewRegisterUnit("D", PelreLin.DranoVel.Product.DDF.Parser.Type.WORD, InputBase.DECIMAL, false, 0x0000, 0x0000, 0x7530, false);
            RegisterUnit sTable = RegisterUnit.NewRegisterUnit("S", PelreLin.DranoVel.Product.DDF.Parser.Type.BIT, InputBase.DECIMAL, false, 0x0000, 0x5000, 0x800, false);
            RegisterUnit tTable = RegisterUnit.NewRegisterUnit("T", PelreLin.DranoVel.Product.DDF.Parser.Type.BIT, InputBase.DECIMAL, false, 0x0000, 0xE000, 0x200, false);
            // T appears again, and C does the same below, as a WORD range with the same start and
            // length as its BIT range. The same numbered entry is therefore listed once per data
            // type.
            RegisterUnit twTable = RegisterUnit.NewRegisterUnit("T", PelreLin.DranoVel.Product.DDF.Parser.Type.WORD, InputBase.DECIMAL, false, 0x0000, 0xE000, 0x200, false);
            RegisterUnit cTable = RegisterUnit.NewRegisterUnit("C", PelreLin.DranoVel.Product.DDF.Parser.Type.BIT, InputBase.DECIMAL, false, 0x0000, 0xF000, 0x200, false);
            RegisterUnit cwTable = RegisterUnit.NewRegisterUnit("C", PelreLin.DranoVel.Product.DDF.Parser.Type.WORD, InputBase.DECIMAL, false, 0x0000, 0xF000, 0x200, false);

            // The read table holds all eleven ranges in the order added here.
            readRemoteRegTable.Add(xOffsetTable);
            readRemoteRegTable.Add(xOffsetNumberTable);
            readRemoteRegTable.Add(yOffsetTable);
            readRemoteRegTable.Add(yOffsetNumberTable);
            readRemoteRegTable.Add(mTable);
            readRemoteRegTable.Add(dOffsetTable);
            readRemoteRegTable.Add(sTable);
            readRemoteRegTable.Add(tTable);
            readRemoteRegTable.Add(twTable);
            readRemoteRegTable.Add(cTable);
            readRemoteRegTable.Add(cwTable);

            // The write table reuses the same RegisterUnit values but leaves out both X ranges.
            writeRemoteRegTable.Add(yOffsetTable);
            writeRemoteRegTable.Add(yOffsetNumberTable);
            writeRemoteRegTable.Add(mTable);
            writeRemoteRegTable.Add(dOffsetTable);
            writeRemoteRegTable.Add(sTable);
            writeRemoteRegTable.Add(tTable);
            writeRemoteRegTable.Add(twTable);
            writeRemoteRegTable.Add(cTable);
            writeRemoteRegTable.Add(cwTable);

            ReadRemoteRegTableList = readRemoteRegTable;
            WriteRemoteRegTableList = writeRemoteRegTable;
        }
        
    }

   
}
