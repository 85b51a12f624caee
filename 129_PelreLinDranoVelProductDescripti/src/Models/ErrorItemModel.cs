/*
 * Describes one error code with four texts: description, alarm content, alarm reason and solution.
 * Each text is kept as a base value plus _CHS and _CHT variants in internal properties. The public
 * dictionaries are built on each read by Utility.GetMultiLangDict from this object and a name
 * string, and CodeValue converts Code on each read.
 */
using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Product.DescriptionFile.Models
{
    [Serializable]
    public class ErrorItemModel : IDataModel
    {
        public ErrorItemModel()
        {
        }

        public string Code
        {
            get;
            internal set;
        }

        /// <summary>
        /// Computed from Code each time it is read, so it follows any reassignment of Code, which
        /// stays the stored form.
        /// </summary>
        public int CodeValue { get => TypeHelper.ConvertToInt(Code, true); }

        internal string DescrName
        {
            get;
            set;
        }

        internal string DescrName_CHS
        {
            get;
            set;
        }

        internal string DescrName_CHT
        {
            get;
            set;
        }
        internal string AlarmContentName
        {
            get;
            set;
        }

        internal string AlarmContentName_CHS
        {
            get;
            set;
        }

        internal string AlarmContentName_CHT
        {
            get;
            set;
        }
        internal string AlarmReasonName
        {
            get;
            set;
        }

        internal string AlarmReasonName_CHS
        {
            get;
            set;
        }

        internal string AlarmReasonName_CHT
        {
            get;
            set;
        }
        internal string SolutionName
        {
            get;
            set;
        }

        internal string SolutionName_CHS
        {
            get;
            set;
        }

        internal string SolutionName_CHT
        {
            get;
            set;
        }

        /// <summary>
        /// The string argument equals the base property name, for example "DescrName" alongside
        /// DescrName_CHS and DescrName_CHT. Renaming those properties and keeping the string would
        /// separate them.
        /// </summary>
        public Dictionary<LanguageType, string> DescrNames { get => Utility.GetMultiLangDict(this, "DescrName"); }
        public Dictionary<LanguageType, string> AlarmContentNames { get => Utility.GetMultiLangDict(this, "AlarmContentName"); }
        public Dictionary<LanguageType, string> AlarmReasonNames { get => Utility.GetMultiLangDict(this, "AlarmReasonName"); }
        public Dictionary<LanguageType, string> SolutionNames { get => Utility.GetMultiLangDict(this, "SolutionName"); }
    }
}
