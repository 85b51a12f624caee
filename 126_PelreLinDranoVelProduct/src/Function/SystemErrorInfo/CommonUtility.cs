/*
 * Data holders for alarm and error descriptions. AlarmMethodDescribe has get-only properties that
 * are set only through its four constructors, and each constructor fills a different subset.
 * Properties a constructor does not assign stay null. The two richer constructors split free text
 * into lists of fix steps and, in the five-argument case, alarm reasons.
 */
using System;
using System.Collections.Generic;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.Product.Function.SystemErrorInfo
{
    public class AlarmMethodDescribe
    {
        public string AlarmFixMethod { get; }
        public List<string> FixMethodList { get; }
        public string ErrorDescribe { get;}
        public List<string> AlarmReasonList { get; }
        public string AlarmReason { get; }
        public string AlarmContent { get; }
        public string ProductType { get; }

        public AlarmMethodDescribe(string solution)
        {
            AlarmFixMethod = solution;
        }

        public AlarmMethodDescribe(string alarmReason, string solution)
        {
            AlarmReason = alarmReason;
            AlarmFixMethod = solution;
        }

        public AlarmMethodDescribe(string prodType, string descr, string solution)
        {
            ProductType = prodType;
            ErrorDescribe = descr ?? string.Empty;
            // Splits on Environment.NewLine and on bare "\n" and drops empty entries, so "Check
            // cable\n\nRestart" yields two steps. A null or empty solution gives an empty list
            // instead of null.
            FixMethodList = !string.IsNullOrEmpty(solution) ? new List<string>(solution.Split(new[] {Environment.NewLine, "\n"}, StringSplitOptions.RemoveEmptyEntries)) : new List<string>();
        }

        public AlarmMethodDescribe(string prodType, string descr,string alarmContent, string alarmReason ,string solution)
        {
            ProductType = prodType;
            ErrorDescribe = descr ?? string.Empty;
            AlarmContent = alarmContent ?? string.Empty;
            // In this constructor reasons and fixes are delimited by '*' instead of line breaks.
            // For example, "Low voltage**Loose wire" yields two reasons because the empty segment
            // is dropped.
            AlarmReasonList = !string.IsNullOrEmpty(alarmReason) ? new List<string>(alarmReason.Split(new []{'*'},StringSplitOptions.RemoveEmptyEntries)) : new List<string>();
            FixMethodList = !string.IsNullOrEmpty(solution) ? new List<string>(solution.Split(new[] { '*' }, StringSplitOptions.RemoveEmptyEntries)) : new List<string>();
        }
    }

    public class ProductErrorDescribe
    {
        /// <summary>
        /// The defaults make an unfilled entry read as code "0000" with an empty name and no
        /// solutions, rather than nulls.
        /// </summary>
        public string Code { get; set; } = "0000";
        public string DescrName { get; set; } = "";
        public List<string> SolutionName { get; set; } = new List<string>();
    }
}
