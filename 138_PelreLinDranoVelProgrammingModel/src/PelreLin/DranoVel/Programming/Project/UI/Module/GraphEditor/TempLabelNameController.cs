/*
 * Finds a free name by appending the smallest counter, starting at 1, for which the
 * CheckNameDuplicated predicate returns false.
 */
using System;
using PelreLin.DranoVel.Programming.Model;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    class TempLabelNameController
    {
        /// <summary>
        /// This must be set before either lookup, since both loops call it without a null check.
        /// </summary>
        public Func<string, bool> CheckNameDuplicated { get; set; }

        public string GetDuplicatedNameWithNumber(string name)
        {
            int countNumber = 1;

            // If "Rung1" and "Rung2" are taken, the loop stops at 3 and "Rung3" is returned.
            while (CheckNameDuplicated.Invoke(GetDuplicatedNameNumber(name, countNumber.ToString())))
            {
                countNumber++;
            }

            return GetDuplicatedNameNumber(name, countNumber.ToString());
        }

        public string GetDefaultLabelName()
        {
            int countNumber = 1;

            while (CheckNameDuplicated.Invoke(GetDefaultLabelNameNumber(countNumber.ToString())))
            {
                countNumber++;
            }

            return GetDefaultLabelNameNumber(countNumber.ToString());
        }

        public string GetDefaultLabelNameNumber(string countNumber)
        {
            // Default names therefore run LABEL1, LABEL2 and so on.
            return GetDuplicatedNameNumber("LABEL", countNumber);
        }

        public string GetDuplicatedNameNumber(string name, string countNumber)
        {
            return string.Format("{0}{1}", name, countNumber);
        }
    }
}
