/*
 * Turns a title-to-content dictionary into InfoItem rows for a group box, carries connection and
 * header state, and decides how wide the content column should be.
 */
using PelreLin.DranoVel.UIFramework;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace PelreLin.DranoVel.Product.Function.SystemErrorInfo
{
    public class GroupBoxViewModel : UIViewModelBase
    {
        public GroupBoxViewModel(Dictionary<string, string> dictionary,
                                 bool isConnect = false)
        {
            // Rows follow the dictionary's enumeration order; Header is not set here.
            List<InfoItem> items = new List<InfoItem>();
            foreach (var keyValue in dictionary)
            {
                items.Add(new InfoItem()
                {
                    Title = keyValue.Key,
                    Content = keyValue.Value
                });
            }
            IsConnect = isConnect;
            Collection = items;
        }

        public List<InfoItem> Collection
        {
            get { return GetProperty(() => Collection); }
            set { SetProperty(() => Collection, value); }
        }

        public bool IsConnect
        {
            get { return GetProperty(() => IsConnect); }
            set { SetProperty(() => IsConnect, value); }
        }


        public string Header
        {
            get { return GetProperty(() => Header); }
            set { SetProperty(() => Header, value); }
        }

        /// <summary>
        /// Returns false, with a default of 2*, when Collection is null or empty. Otherwise it
        /// returns true with 1* if any title is longer than 20 characters, or 2* if none is.
        /// </summary>
        public bool CalculateTextBoxOfContentWidth(out GridLength gridLength)
        {
            bool result = false;
            gridLength = new GridLength(2, GridUnitType.Star);
            if (Collection?.Count > 0)
            {
                // e.g. one 25-character title among short ones gives 1*.
                var item = Collection.FirstOrDefault(it => it.Title.Length > 20);
                if (item != null)
                {
                    gridLength = new GridLength(1, GridUnitType.Star);
                }
                else
                {
                    gridLength = new GridLength(2, GridUnitType.Star);
                }
                result = true;
            }
            return result;
        }
    }
}
