/*
 * Sorts parameter ids of the form "Param-<n>" by their number n, and reads a selection value as
 * the manual choice. Each id check needs the prefix, exactly two parts after splitting on '-', and
 * a parsed number in its set.
 */
namespace PelreLin.DranoVel.Plc.Function.Parameter.Utility
{
    public static class PlcConditionalParametersHelper
    {
        private const string PARAM_NAME_PREFIX = "Param-";
        private const char PARAM_NAME_SPLITER = '-';

        public static bool IsFuncCard2DetectModeParam(string paramId)
        {
            bool result = false;
            if (paramId.Contains(PARAM_NAME_PREFIX))
            {
                string[] paramIdSplit = paramId.Split(PARAM_NAME_SPLITER);

                if (paramIdSplit.Length == 2)
                {
                    int intParam = -1;
                    // TryParse writes 0 on failure and overwrites the -1, so "Param-abc" gives 0
                    // and the check below returns false.
                    int.TryParse(paramIdSplit[1], out intParam);                   

                    if (intParam > 0 && intParam == 600)
                    {
                        result = true;
                    }

                }
            }
            return result;
        }

        public static bool IsFuncCard2ManualSelectCardParam(string paramId)
        {
            bool result = false;
            if (paramId.Contains(PARAM_NAME_PREFIX))
            {
                string[] paramIdSplit = paramId.Split(PARAM_NAME_SPLITER);

                if (paramIdSplit.Length == 2)
                {
                    int intParam = -1;
                    int.TryParse(paramIdSplit[1], out intParam);

                    if (intParam > 0 && intParam == 601)
                    {
                        result = true;
                    }

                }
            }
            return result;
        }

        /// <summary>
        /// Accepts 65 to 76 and 706 to 729, because the last three ranges join end to end.
        /// "Param-710" is true. "Param-77" and "Param-600" are false, and "Param-70-1" splits into
        /// three parts and is false.
        /// </summary>
        public static bool IsPosCtrlParam(string paramId)
        {
            bool result = false;
            if (paramId.Contains(PARAM_NAME_PREFIX))
            {
                string[] paramIdSplit = paramId.Split(PARAM_NAME_SPLITER);

                if (paramIdSplit.Length == 2)
                {
                    int intParam = -1;
                    int.TryParse(paramIdSplit[1], out intParam);

                    if (intParam > 0 && ((intParam >= 65 && intParam <= 76) || (intParam >= 706 && intParam <= 711) ||
                        (intParam >= 712 && intParam <= 717) || (intParam >= 718 && intParam <= 729)))
                    {
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Only the exact text "1" counts as manual, so "01", " 1" and null all give false.
        /// </summary>
        public static bool IsManualForIOModuleConfigSelection(string  value)
        {
            return  ( value == "1");
        }
    }
}
