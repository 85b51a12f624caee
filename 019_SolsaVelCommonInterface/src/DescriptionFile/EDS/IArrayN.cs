using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    /// <summary>
    /// EDS -> Assembly -> Array LIST
    /// 每個個體格式均仿照
    /// </summary>
    public interface IArrayN
    {
        /// <summary>
        /// 產生天裡模型所需唯一值
        /// </summary>
        uint Number { get; }

        /// <summary>
        /// 此項目名稱
        /// </summary>
        string Name { get; }

        /// <summary>
        /// {userpath}
        /// EDS Page266, 268
        ///  顯示於工具下的樹狀結構位置
        /// 由Delta從舊版檔案數據轉效得來
        ///  ex "1 Vendor" 或
        ///     "2 Vendor\(DeviceJapanese)" 或
        ///     "3 Vendor\(DeviceJapanese)\(MotherRegion)" 或
        ///     "4 Vendor\(DeviceJapanese)\(MotherRegion)\(PortRegion)"
        ///     "4 Vendor\(DeviceJapanese)\(MotherRegion)\(PortRegion)\Param1Path\Param2Path\Param3Path
        /// </summary>
        string Path { get; }

        /// <summary>
        /// 此值為選擇此格式時須紀錄的補充或標註用字串
        /// </summary>
        ushort? Descriptor { get; }


        /// <summary>
        /// {help=} : 在工具中此項目所屬的說明檔，若為空白會使用一般工具的說明檔，但理論上不應
        /// </summary>
        string HelpString { get; }

        /// <summary>
        /// 單位為位元組
        /// 編碼區塊中程式碼數量（不是中括號後的編解碼計數）
        /// C++及C#：unsigned long // 1 - 4 bytes
        /// </summary>
        ushort? ArrayElementSize { get; }

        /// <summary>
        /// 用以解析 code 與機器代碼，Row 內為大寫，Column內必須為數個
        /// Assembly_Array_ArrayElementType
        ///byte類型的選項可參閱EDS Page231 DeviceManager.eds file content standards
        /// 在工具中此項目的模式，若無下列對應的模式，將以你使用的工具的設定為準 
        /// </summary>
        object ArrayElementType { get; }
        /// <summary>
        /// Tells how to read ArrayElementType, which is untyped.
        /// </summary>
        Assembly_Array_ArrayElementType ArrayElementTypeField { get; }

        /// <summary>
        /// Assem被中括號編碼的包含個數
        /// C++及C#：unsigned char
        /// </summary>
        byte NumberOfDimensions { get; }

        /// <summary>
        /// NumberOfDimensions * {ArrayDimensionsize} 個編/解碼的值 in Byte
        /// Array.NumberOfDimensions * unsigned long // 4 * NumberOfDimensions bytes
        /// </summary>
        IReadOnlyList<uint> NumberOfDimensionElementsList { get; }
    }
}
