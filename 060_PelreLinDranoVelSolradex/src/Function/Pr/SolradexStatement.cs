/*
 * Holds one PR statement as an ordered list of SolradexExpression operations, together with its PR
 * index numbers, its start and end addresses in the binary, and its execution time in
 * milliseconds. Operations are appended, inserted, swapped, moved or cleared by position, and
 * operands pass through ConvertItemString so that "prefix@0xHEX" text is stored as
 * "prefix@decimal". The index numbers live in strPrIndex as '|'-terminated text: AddPrNum and
 * RemovePrNum rewrite it, and GetPrList parses it into the prList array. Static helpers map binary
 * codes to operator and comparison symbols, returning an empty string for codes they do not list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.Solradex.Function.Pr
{
    /// <summary>
    /// 設計軟體PR表示式，一個物件表示一個PR指令
    /// </summary>
    public class SolradexStatement
    {
        // 常數設定：指令PR回傳值號碼(表示有回傳值的指令超出所設定的範圍)
        public const int PR_STATEMENT_RET = 41216;

        // 常數設定：項目(元件類型,參數類型,參數編號) 分割字元
        public const char ITEM_SPILT = '@';

        // 列表：運算式index集合，PR表示式刪除使用
        public int[] prList;

        // 二進位內PR指標位址
        public int headerAddress;

        // 二進位內PR指標結尾位址
        public int lastAddress;

        // PR索引
        public string strPrIndex;

        // PR表示式描述
        public string strDescription;

        // 執行該條PR表示式所花費時間(單位：0.001秒)
        public int executeSecond;

        // PR運算式集合
        public List<SolradexExpression> items = new List<SolradexExpression>();

        // 建構式
        public SolradexStatement()
        {
            // Starting from empty strings rather than null lets RemovePrNum and GetPrList split
            // strPrIndex straight away.
            strPrIndex = "";
            strDescription = "";
        }

        // 建構式
        public SolradexStatement(int prIndex)
        {
            strDescription = "";
            // The number is stored without a trailing '|', which still parses as one entry; e.g.
            // new SolradexStatement(5) gives "5", and a later AddPrNum(7) rebuilds it as "5|"
            // before appending, giving "5|7|".
            strPrIndex = prIndex.ToString();
        }

        /// <summary>
        /// 於PR表示式集合中插入一個運算元
        /// </summary>
        /// <param name="strOperA">運算元A</param>
        /// <param name="strOperC">運算結果</param>
        /// <param name="isHex">是否為16進位</param>
        /// <returns>回傳值</returns>
        public bool AddOperation(string strOperA, string strOperC, bool isHex)
        {
            // The empty operand B and symbol pass through ConvertItemString unchanged, because
            // splitting "" on '@' yields a single element.
            return AddOperation(strOperA, "", strOperC, "", isHex);
        }

        /// <summary>
        /// 於PR表示式集合中插入一個運算元
        /// </summary>
        /// <param name="strOperA">運算元A</param>
        /// <param name="strOperB">運算元B</param>
        /// <param name="strOperC">運算結果</param>
        /// <param name="strSymbol">運算符號</param>
        /// <param name="isHex">是否為16進位</param>
        /// <returns>回傳值</returns>
        public bool AddOperation(string strOperA, string strOperB, string strOperC, string strSymbol, bool isHex)
        {
            // A null operand makes ConvertItemString throw when it calls Split; the exception is
            // swallowed and reported only as false, and nothing is added to items.
            try
            {
                SolradexExpression item;
                item = default(SolradexExpression);
                item.strOpA = ConvertItemString(strOperA);
                item.strOpB = ConvertItemString(strOperB);
                item.strOpC = ConvertItemString(strOperC);
                item.strSymbol = strSymbol;
                item.isHex = isHex;

                items.Add(item);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 於PR表示式集合中插入一個運算元
        /// </summary>
        /// <param name="strOperA">運算元A</param>
        /// <param name="strOperB">運算元B</param>
        /// <param name="strOperC">運算結果</param>
        /// <param name="strSymbol">運算符號</param>
        /// <param name="isHex">是否為16進位</param>
        /// <param name="index">插入位置</param>
        /// <returns>回傳值</returns>
        public bool InsertOperation(string strOperA, string strOperB, string strOperC, string strSymbol, bool isHex, int index)
        {
            try
            {
                SolradexExpression item;
                item = default(SolradexExpression);
                item.strOpA = ConvertItemString(strOperA);
                item.strOpB = ConvertItemString(strOperB);
                item.strOpC = ConvertItemString(strOperC);
                item.isHex = isHex;
                item.strSymbol = strSymbol;

                // Any index at or beyond Count appends instead of inserting, so callers can pass a
                // large index to mean "at the end"; a negative index makes Insert throw, and the
                // method returns false.
                if (index < items.Count)
                {
                    items.Insert(index, item);
                }
                else
                {
                    items.Add(item);
                }

            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 交換兩個運算元在PR表示式集合中之位置
        /// </summary>
        /// <param name="itemIndexA">運算元A之index</param>
        /// <param name="itemIndexB">運算元B之index</param>
        /// <returns>回傳值</returns>
        public bool ExchangeOperation(int itemIndexA, int itemIndexB)
        {
            try
            {
                // An invalid index throws before either slot is written, because items[itemIndexB]
                // is read before the assignment to items[itemIndexA]; the list is left unchanged
                // and false is returned.
                SolradexExpression tempItem = items[itemIndexA];
                items[itemIndexA] = items[itemIndexB];
                items[itemIndexB] = tempItem;
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 移動運算元在PR表示集合中之位置
        /// </summary>
        ///  <param name="fromIndex">來源之index</param>
        /// <param name="toIndex">目的地之index</param>
        /// <returns>回傳值</returns>
        public bool MoveOperation(int fromIndex, int toIndex)
        {
            try
            {
                SolradexExpression item = items[fromIndex];

                // Removing first shifts later elements down by one, so the inserted item ends at
                // position toIndex; e.g. [a,b,c,d] moving 0 to 2 gives [b,c,d] and then [b,c,a,d].
                // When fromIndex equals toIndex nothing happens and true is still returned.
                if (fromIndex < toIndex)
                {
                    items.Remove(item);
                    items.Insert(toIndex, item);
                }
                else if (fromIndex > toIndex)
                {
                    items.Remove(item);
                    items.Insert(toIndex, item);
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 清除PR表示式集合內容
        /// </summary>
        /// <returns>回傳值</returns>
        public bool Clear()
        {
            try
            {
                items.Clear();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 依據索引取得PR表示式集合之運算元資料
        /// </summary>
        /// <param name="index">索引值</param>
        /// <returns>回傳值</returns>
        public SolradexExpression GetExpression(int index)
        {
            // Unlike the mutators, this does not catch errors, so an index outside 0..Count-1
            // throws ArgumentOutOfRangeException to the caller.
            return items[index];
        }

        /// <summary>
        /// 設定條件式指令內容
        /// </summary>
        /// <param name="strOperA">運算元A</param>
        /// <param name="strOperB">運算元B</param>
        /// <param name="jumpXY">跳躍至新的PR表示式</param>
        /// <param name="strSymbol">比較的符號</param>
        /// <returns>回傳值</returns>
        public bool SetIfStatement(string strOperA, string strOperB, string jumpXY, string strSymbol)
        {
            try
            {
                SolradexExpression item;
                item = default(SolradexExpression);
                item.strOpA = ConvertItemString(strOperA);
                item.strOpB = ConvertItemString(strOperB);
                // The jump target is stored as given in operand C, without ConvertItemString, and
                // the expression is always marked non-hex.
                item.strOpC = jumpXY;
                item.strSymbol = strSymbol;
                item.isHex = false;
                items.Add(item);
            }
            catch (Exception ex)
            {
                // Unlike AddOperation and InsertOperation, this failure is also passed to
                // ErrorProcessor.Record before false is returned.
                ErrorProcessor.Record(ex);

                return false;
            }

            return true;
        }

        /// <summary>
        /// 新增索引值
        /// </summary>
        /// <param name="prIndex">PR索引值</param>
        public void AddPrNum(int prIndex)
        {
            try
            {
                // Removing the number first keeps each index at most once and moves a repeated one
                // to the end; e.g. "3|7|" followed by AddPrNum(3) gives "7|3|".
                RemovePrNum(prIndex);
                strPrIndex += prIndex + "|";
            }
            catch (Exception ex)
            {
                ErrorProcessor.Record(ex);
            }
        }

        /// <summary>
        /// 刪除索引值
        /// </summary>
        /// <param name="prIndex">PR索引值</param>
        public void RemovePrNum(int prIndex)
        {
            try
            {
                // Each entry is followed by '|', so Split yields a trailing empty element, which
                // is skipped here along with any other empty ones.
                string[] prLists = strPrIndex.Split('|');
                string tempStr = "";

                for (int i = 0; i < prLists.Length; i++)
                {
                    // Entries are compared as text against prIndex.ToString(), so an entry written
                    // as "07" would not match 7 and would be kept.
                    if (prLists[i] != prIndex.ToString() && prLists[i] != "")
                    {
                        tempStr += prLists[i] + "|";
                    }
                }

                strPrIndex = tempStr;
            }
            catch (Exception ex)
            {
                ErrorProcessor.Record(ex);
            }
        }

        /// <summary>
        /// 取得指定PR表示式於Index集合內的值
        /// </summary>
        /// <returns>索引集合值</returns>
        public int GetPrList(out int[] prListValue)
        {
            // On failure the caller gets a null array and a count of 0.
            prListValue = null;

            try
            {
                // A first pass counts the non-empty entries so the array can be sized exactly, and
                // a second pass parses them; e.g. "3|7|" splits to ["3","7",""], and the method
                // returns 2 with {3,7}.
                int num = 0;
                string[] lists = strPrIndex.Split('|');

                for (int i = 0; i < lists.Length; i++)
                {
                    if (lists[i] != "")
                    {
                        num++;
                    }
                }

                prList = new int[num];
                num = 0;

                for (int i = 0; i < lists.Length; i++)
                {
                    if (lists[i] != "")
                    {
                        // A non-numeric entry makes int.Parse throw; prList is then left partly
                        // filled, while prListValue stays null and 0 is returned.
                        prList[num++] = int.Parse(lists[i]);
                    }
                }

                // The same array is kept in the public prList field and handed to the caller.
                prListValue = prList;

                return num;
            }
            catch (Exception ex)
            {
                ErrorProcessor.Record(ex);
            }

            return 0;
        }

        /// <summary>
        /// Pr執行時間轉為文字
        /// </summary>
        /// <returns>執行時間字串oo.oo</returns>
        public string GetSpeedTimeText()
        {
            // executeSecond counts milliseconds; e.g. 1234 becomes 1.234 and is formatted as
            // "1.23", 1500 as "1.5", and 0 as "0". The decimal separator follows the current
            // culture.
            double doubleSpeedTime = executeSecond * 0.001;

            return doubleSpeedTime.ToString("0.##");
        }

        // Get：Pr指令在Binary檔的起始位置
        public int GetHeaderAddress
        {
            get
            {
                return headerAddress;
            }
        }

        // Get：Pr指令的運算式數量
        public int ExpressionCount
        {
            get
            {
                return items.Count;
            }
        }

        // Get：Pr指令被解析後在Binary所佔據的位元數
        public int BinaryCount
        {
            get
            {
                // Both addresses are inclusive, so a header at 100 and a last address of 103
                // occupy 4 positions.
                return lastAddress - headerAddress + 1;
            }
        }

        /// <summary>
        /// 清除字串分隔字元(@0x)
        /// </summary>
        public static string ConvertItemString(string strItem)
        {
            // Only text with exactly one '@' is rewritten; e.g. "R@0x1A" splits into "R" and
            // "0x1A", then on 'x' into "0" and "1A", and becomes "R@26". Text with no '@' or
            // several, such as a plain "R@5" that has no 'x', is returned unchanged.
            string[] sArray = strItem.Split(SolradexStatement.ITEM_SPILT);

            if (sArray.Length == 2)
            {
                string temp1 = sArray[0];

                // The part before 'x' is not checked; any text whose remainder has exactly one 'x'
                // is treated as hexadecimal after that 'x'.
                sArray = sArray[1].Split('x');

                if (sArray.Length == 2)
                {
                    try
                    {
                        if (sArray[1].Length > 0)
                        {
                            return temp1 + SolradexStatement.ITEM_SPILT + int.Parse(sArray[1], System.Globalization.NumberStyles.HexNumber).ToString();
                        }
                        else
                        {
                            // A bare "prefix@0x" with no digits is stored as "prefix@0".
                            return temp1 + SolradexStatement.ITEM_SPILT + 0.ToString();
                        }
                    }
                    catch (Exception)
                    {
                        // Digits that are not valid hexadecimal, or that overflow an int, are
                        // stored as 0 rather than failing the operation.
                        return temp1 + SolradexStatement.ITEM_SPILT + 0.ToString();
                    }
                }
                else
                {
                    return strItem;
                }
            }
            else
            {
                return strItem;
            }
        }

        /// <summary>
        /// 依據二進位碼取得運算符號
        /// </summary>
        /// <param name="binary">二進位碼</param>
        /// <returns>回傳值</returns>
        public static string GetOperatorSymbol(int binary)
        {
            string strCode = "";

            // Codes not listed here give an empty symbol, so callers should check for "" rather
            // than expect an exception.
            switch (binary)
            {
                case 87: // add
                    strCode = "+";
                    break;
                case 90: // sub
                    strCode = "-";
                    break;
                case 93: // multiply
                    strCode = "*";
                    break;
                case 97: // divide
                    strCode = "/";
                    break;
                case 176: // residue
                    strCode = "%";
                    break;
                case 113: // or
                    strCode = "|";
                    break;
                case 112: // and
                    strCode = "&";
                    break;
                default:
                    break;
            }

            return strCode;
        }

        /// <summary>
        /// 依據二進位碼取得比較符號
        /// </summary>
        /// <param name="binary">二進位碼</param>
        /// <returns>回傳值</returns>
        public static string GetCompareSymbol(int binary)
        {
            string strCode = "";

            // As with GetOperatorSymbol, an unlisted code yields an empty string.
            switch (binary)
            {
                case 4: // greater
                    strCode = ">";
                    break;
                case 20: // greater or equal
                    strCode = ">=";
                    break;
                case 32: // less
                    strCode = "<";
                    break;
                case 48: // less or equal
                    strCode = "<=";
                    break;
                case 16: // equal
                    strCode = "==";
                    break;
                case 17: // not equal
                    strCode = "!=";
                    break;
                default:
                    break;
            }
            return strCode;
        }
    }
}
