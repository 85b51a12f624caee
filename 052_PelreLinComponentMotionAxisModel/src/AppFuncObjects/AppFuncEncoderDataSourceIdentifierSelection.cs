/*
 * Wraps four host-supplied delegates for choosing and checking identifiers of given data types:
 * suggestion lists, a selection view, name validation and address lookup. The first two methods
 * throw when their delegate is unset. The validation and address methods catch every exception,
 * including their own missing-delegate one, and fall back to false or an empty string. Callers
 * therefore get hard failures from the view-facing calls but silent defaults from the query calls.
 */
using PelreLin.Component.Motion.Axis.Model.EnumDef;
using System;
using System.Collections.Generic;

namespace PelreLin.Component.Motion.Axis.Model.AppFuncObjects
{
    public class AppFuncEncoderDataSourceIdentifierSelection
    {
        public Func<string, IEnumerable<DataTypeDef>, IEnumerable<ISuggestedItem>> GetSpecifyDataTypeIdentifierSuggestedListEvt { get; set; }
        public Action<AxisSetting, IEnumerable<DataTypeDef>, string> ShowDataTypeIdentifierSelectedViewEvt { get; set; }
        public Func<IEnumerable<DataTypeDef>, string, bool> IsIdentifierFullNameValidEvt { get; set; }
        public Func<string, string> GetAddresAsciiByIdentifierFullNameEvt { get; set; }

        /// <summary>
        /// The result comes entirely from the delegate; this method only guards against it being
        /// unset.
        /// </summary>
        public IEnumerable<ISuggestedItem> GetSpecifyDataTypeIdentifierSuggestedList(string prefix, IEnumerable<DataTypeDef> dataTypes)
        {
            if (GetSpecifyDataTypeIdentifierSuggestedListEvt == null)
                throw new Exception("There is no implementation (GetSpecifyDataTypeIdentifierSuggestedListEvt)!");

            return GetSpecifyDataTypeIdentifierSuggestedListEvt?.Invoke(prefix, dataTypes);
        }

        public void ShowDataTypeIdentifierSelectedView(AxisSetting axSetting, IEnumerable<DataTypeDef> dataTypes, string symbolFullName)
        {
            if (ShowDataTypeIdentifierSelectedViewEvt == null)
                throw new Exception("There is no implementation (ShowDataTypeIdentifierSelectedViewEvt)!");

            ShowDataTypeIdentifierSelectedViewEvt?.Invoke(axSetting, dataTypes, symbolFullName);
        }

        /// <summary>
        /// Any exception from the delegate, not only the missing-delegate case, becomes false, so
        /// an invalid name and a failing check look the same to the caller.
        /// </summary>
        public bool IsSpecifyDataTypeIdentifierValid(IEnumerable<DataTypeDef> datatypes, string identifierfullName)
        {
            try
            {
                if (IsIdentifierFullNameValidEvt == null)
                    throw new Exception("There is no implementation (IsIdentifierFullNameValidEvt)!");

                return this.IsIdentifierFullNameValidEvt.Invoke(datatypes, identifierfullName);
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// An empty string is the failure value, returned when the delegate is unset or throws; a
        /// null returned by the delegate passes through unchanged.
        /// </summary>
        public string GetAddresAsciiByIdentifierFullName(string identifierFullName)
        {
            try
            {
                if (GetAddresAsciiByIdentifierFullNameEvt == null)
                    throw new Exception("There is no implementation (GetAddresByIdentifierFullNameEvt)!");

                return this.GetAddresAsciiByIdentifierFullNameEvt.Invoke(identifierFullName);
            }
            catch (Exception e)
            {
                return string.Empty;
            }
        }
    }
}
