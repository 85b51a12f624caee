/*
 * Drives parsing of data unit type definitions held by a DutManager, sending each entry's code
 * text to an enum parser or a struct parser that share one DutScanner. ParseAllByType dispatches
 * on each entry's declared base type. ParseAll instead sends each entry through Parse, which scans
 * the text first and may replace the declared base type when the tokens point to the other kind.
 * Both bulk methods handle only entries whose IsValid is false. IsParsing is raised while a call
 * runs, and CurrentParser records the parser used last.
 */
using System.Collections.Generic;
using System.Linq;

using PelreLin.DranoVel.Programming.TextEditor.TextParser.Parser;
using PelreLin.DranoVel.Programming.TextEditor.TextParser.ParsingItem;
using PelreLin.DranoVel.Programming.TextEditor.TextParser.Scanner;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.Tag;

namespace PelreLin.DranoVel.Programming.TextEditor.TextParser
{
    public class DutParseWrapper
    {
        protected DutManager dutManager;
        /// <summary>
        /// Both parsers are built on the same scanner. All three stay null when the manager is
        /// null; each parse method then only toggles IsParsing, and Parse returns false.
        /// </summary>
        protected ITextParser enumTextParser;
        protected ITextParser structTextParser;
        protected ITextScanner dutScanner;
        protected IEnumerable<BaseType> baseTypeList;

        public bool IsParsing
        {
            get;
            set;
        }

        /// <summary>
        /// Set to the parser used for the most recent entry. It keeps its old value when an entry
        /// is skipped or no parser runs.
        /// </summary>
        public ITextParser CurrentParser
        {
            get;
            set;
        }

        public DutParseWrapper(DutManager dutManager)
        {
            this.dutManager = dutManager;
            if (dutManager != null)
            {
                dutScanner = new DutScanner(dutManager);
                enumTextParser = new EnumParser(dutScanner, dutManager);
                structTextParser = new StructParser(dutScanner, dutManager);
            }
        }

        /// <summary>
        /// Gives the scanner the DUT being edited and a base type list. Words that name that DUT
        /// itself as a type are then rejected, and word classification can use the list.
        /// </summary>
        public DutParseWrapper(DutManager dutManager, DataType dut, IEnumerable<BaseType> baseTypeList)
        {
            this.dutManager = dutManager;
            if (dutManager != null)
            {
                this.dutScanner = new DutScanner(dutManager, dut, baseTypeList);
                this.enumTextParser = new EnumParser(this.dutScanner, dutManager);
                this.structTextParser = new StructParser(this.dutScanner, dutManager);
            }
        }

        /// <summary>
        /// 依型別解析DUT中的text
        /// </summary>
        public virtual void ParseAllByType()
        {
            this.IsParsing = true;
            if (enumTextParser != null && structTextParser != null )
            {
                var datasList = dutManager?.DataTypeList;
                if (datasList != null && datasList.Count != 0)
                {
                    foreach (var dut in datasList)
                    {
                        // Only entries whose IsValid is false and whose CodeSection differs from
                        // the empty string are parsed; a null CodeSection still passes this test.
                        if (dut.IsValid == false && dut.CodeSection != string.Empty)
                        {
                            // Follows the declared BaseType without scanning; an entry that is
                            // neither EnumType nor StructType is skipped.
                            if (dut.BaseType is EnumType)
                            {
                                enumTextParser.Parse(dut.CodeSection, dut);
                                CurrentParser = enumTextParser;
                            }
                            else if (dut.BaseType is StructType)
                            {
                                structTextParser.Parse(dut.CodeSection, dut);
                                CurrentParser = structTextParser;
                            }
                        }
                    }
                }
            }
            this.IsParsing = false;

        }

        /// <summary>
        /// 解析DUT中的text
        /// </summary>
        public virtual void ParseAll()
        {
            this.IsParsing = true;
            if (enumTextParser != null && structTextParser != null)
            {
                var datasList = dutManager?.DataTypeList;
                if (datasList != null && datasList.Count != 0)
                {
                    foreach (var dut in datasList)
                    {
                        if (dut.IsValid == false && dut.CodeSection != string.Empty)
                        {
                            // Parse can replace dut.BaseType, so this pass may retype entries,
                            // which ParseAllByType never does.
                            this.Parse(dut);
                        }
                    }
                }
            }
            this.IsParsing = false;
        }
        /// <summary>
        ///依DataType中的type參考解析DUT中的text
        /// </summary>
        /// <param name="dut"></param>
        /// <returns></returns>
        public virtual bool Parse(DataType dut)
        {
            bool result = false;
            this.IsParsing = true;
            if (enumTextParser != null && structTextParser != null && dut != null)
            {
                // This scan only chooses between enum and struct; the chosen parser is then given
                // the raw CodeSection.
                var tokenList = dutScanner.Scan(dut.CodeSection);
                
                if (dut.BaseType is EnumType)
                {
                    //dut type 為enum  但依tokenList判斷為struct
                    if (tokenList.Where(x => x.TokenType == (byte)DutTokenType.ELEMENT_NAME).Any())
                    {
                        // Any ELEMENT_NAME token means struct content. The enum declaration is
                        // replaced with a new StructType before parsing, and the struct parser's
                        // result is returned.
                        dut.BaseType = new StructType();
                        result = structTextParser.Parse(dut.CodeSection, dut);
                        CurrentParser = structTextParser;
                    }
                    else
                    {
                        result = enumTextParser.Parse(dut.CodeSection, dut);
                        CurrentParser = enumTextParser;
                    }
                }
                else if (dut.BaseType is StructType)
                {
                     // dut type 為struct  但依tokenList判斷為enum
                    if (!tokenList.Where(x => x.TokenType == (byte)DutTokenType.ELEMENT_NAME).Any())
                    {
                        // Retyping to enum needs both no ELEMENT_NAME and at least one ENUM_NAME.
                        // Text with neither falls through and is parsed as a struct.
                        if (tokenList.Where(x => x.TokenType == (byte)DutTokenType.ENUM_NAME).Any())
                        {
                            dut.BaseType = new EnumType();
                            result = enumTextParser.Parse(dut.CodeSection, dut);
                            CurrentParser = enumTextParser;
                            // This early return skips the reset at the end, so the flag is cleared
                            // here.
                            IsParsing = false;
                            return result;
                        }
                    }
                    result = structTextParser.Parse(dut.CodeSection, dut);
                    CurrentParser = structTextParser;
                    
                }
            }
                
            
            // Result stays false when the parsers or dut are null, or when the base type is
            // neither enum nor struct.
            this.IsParsing = false;
            return result;
        }
    }
}
