/*
 * Holds stateless helpers for the text editor: wrapping a delegate pair into a command view model
 * with an icon, picking input or output variables by scope, deciding whether a library API may be
 * used in ST code, and returning the starter text for a new C source or a new enum, struct or
 * union type. The helpers keep no state and do not depend on each other, so they can be called in
 * any order.
 */
using PelreLin.DranoVel.Programming.Library.Function;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.Programming.TextEditor
{
    public static class TextEditorUtility
    {
        public enum CodeTemplateType
        {
            /// <summary>
            /// C is pinned to 0, and Enum, Struct, Union and Main follow as 1 to 4.
            /// </summary>
            C = 0,
            Enum,
            Struct,
            Union,
            // The code a new ST POU starts with (no template text yet).
            Main
        }

        #region Private Methods
        /// <summary>
        /// The command's enabled state comes from canExecute through DelegateCommandFactory. The
        /// glyph Uri is loaded into a BitmapImage at once, so it must be non-null and point to a
        /// loadable image; key and gesture default to empty text and no gesture.
        /// </summary>
        internal static CommandViewModel GetCommandVM(string displayName, Uri glyph, Action execute, Func<bool> canExecute,
            string key = "", KeyGesture gesture = null)
        {
            var command = DelegateCommandFactory.Create(execute, canExecute);

            var commmandViewModel = new CommandViewModel(displayName, command)
            {
                Key = key,
                Glyph = new BitmapImage(glyph),
                KeyGesture = gesture
            };

            return commmandViewModel;
        }

        /// <summary>
        /// A null input gives null back, not an empty sequence, so callers must check for it.
        /// VAR_IN_OUT counts as an input, and the filter is deferred, so it runs only when the
        /// result is enumerated.
        /// </summary>
        internal static IEnumerable<Variable> GetInputVariables(IEnumerable<Variable> variables)
        {
            if (variables == null)
            {
                return null;
            }

            return variables.Where(x => x.VariableClass == VarScope.VAR_INPUT || x.VariableClass == VarScope.VAR_IN_OUT);
        }

        internal static IEnumerable<Variable> GetOutputVariables(IEnumerable<Variable> variables)
        {
            if (variables == null)
            {
                return null;
            }

            // Only VAR_OUTPUT is taken, so an in-out variable shows up among the inputs and never
            // here.
            return variables.Where(x => x.VariableClass == VarScope.VAR_OUTPUT);
        }

        /// <summary>
        /// Returns false for a null libraryFunction, a missing ApiCategoryManager or an API not
        /// valid for ST. A valid FB-only API returns isFb, so it is rejected when the caller is not
        /// a function block, and any other valid API returns true.
        /// </summary>
        internal static bool IsValidSTApi(string apiName, LibraryFunction libraryFunction, bool isFb = true)
        {
            if (libraryFunction != null && libraryFunction.ApiCategoryManager?.IsStValidApi(apiName) == true)
            {
                if (libraryFunction != null && libraryFunction.ApiCategoryManager?.IsFbOnlyApi(apiName) == true)
                {
                    return isFb;
                }
                else
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The enum, struct and union templates put dutName after "TYPE ", so the default empty
        /// name yields "TYPE  :". The C template ignores dutName, and Main, like any value without
        /// a case, returns an empty string.
        /// </summary>
        public static string GeCodeTemplate(CodeTemplateType codeTemplateType, string dutName = "")
        {
            string strCodeTemplate = "";

            switch (codeTemplateType)
            {
                case CodeTemplateType.C:
                    // A fixed header comment that lists the built-in math functions for C sources;
                    // nothing is inserted into it.
                    strCodeTemplate = @"/*******************************************************************************
**  Northwind build-in functions:
**
**    float DELTA_SINF(float radian);
**    float DELTA_COSF(float radian);
**   float DELTA_TANF(float radian);
* *  float DELTA_ASINF(float arg);
* *  float DELTA_ACOSF(float arg);
* *  float DELTA_ATANF(float arg);
* *  float DELTA_SINHF(float arg);
* *  float DELTA_COSHF(float arg);
* *  float DELTA_TANHF(float arg);
* *  float DELTA_SQRF(float arg);
* *  float DELTA_LOGF(float base, float value);
* *  float DELTA_LNF(float arg);
* *  float DELTA_POWF(float base, float power);
**
*******************************************************************************/
";
                    break;

                case CodeTemplateType.Enum:
                    strCodeTemplate = @"(*******************************************************************************
**  Example1:
**
**  TYPE DUT_EnumA :
**  (
**    Red := 0,
**    Blue := 2,
**    Green := 3
**  );
**  END_TYPE
**
**  Example2:
**
**  TYPE DUT_EnumB :
**  (
**    Red := 0, (Hint: allowable to set or not to set the Enum value)
**    Blue,
**    Green
**  );
**  END_TYPE
*******************************************************************************)

TYPE " + dutName + @" :
(
	EnumElement1 := 0,
	EnumElement2
);
END_TYPE
";
                    break;

                case CodeTemplateType.Struct:
                    // The body starts with one tab-indented BOOL element, under a header block of
                    // commented examples.
                    strCodeTemplate = @"(*******************************************************************************
**  Example1:
**
**  TYPE DUT_StructA :
**  STRUCT
**    Element1 : BOOL;
**    Element2 : REAL;
**
**    (Array notation: ARRAY [lowerbound_index..upperbound_index] OF DataType)
**    (Hint: the max dimension of ARRAY is 3)
**    Element3 : ARRAY [0..1,0..3,0..5] OF INT;
**  END_STRUCT
**  END_TYPE
**
**  Example2:
**
**  TYPE DUT_StructB :
**  STRUCT
**    Element1 : DUT_EnumA; (Hint: using Enum in Struct declaration)
**    Element2 : ARRAY [0..7] OF DUT_StructA;
**  END_STRUCT
**  END_TYPE
*******************************************************************************)

TYPE " + dutName + @" :
STRUCT
	Element1 : BOOL;
END_STRUCT
END_TYPE
";
                    break;

                case CodeTemplateType.Union:
                    strCodeTemplate = @"(*******************************************************************************
**  Example1:
**
**  TYPE DUT_UnionA :
**  UNION
**    Element1 : BOOL;
**    Element2 : REAL;
**
**    (Array notation: ARRAY [lowerbound_index..upperbound_index] OF DataType)
**    (Hint: the max dimension of ARRAY is 3)
**    Element3 : ARRAY [0..1,0..3,0..5] OF INT;
**  END_UNION
**  END_TYPE
**
**  Example2:
**
**  TYPE DUT_UnionB :
**  UNION
**    Element1 : DUT_EnumA; (Hint: using Enum in Union declaration)
**    Element2 : ARRAY [0..7] OF DUT_UnionA;
**  END_UNION
**  END_TYPE
*******************************************************************************)

TYPE " + dutName + @" :
UNION
	Element1 : BOOL;
END_UNION
END_TYPE
";
                    break;
            }

            return strCodeTemplate;
        }
        #endregion

    }
}
