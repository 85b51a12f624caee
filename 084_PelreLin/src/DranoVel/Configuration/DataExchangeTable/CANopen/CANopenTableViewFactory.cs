/*
 * Holds two boolean display options as view-model properties whose storage goes through the base
 * class's GetProperty and SetProperty helpers; neither setter touches the other option, so both
 * can be true or false together.
 */
using System;
using PelreLin.DranoVel.Localization;
using PelreLin.DranoVel.Product;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.CANopen
{
    public class CANopenTableViewFactory : ViewModelBase, ICloneable
    {
        public CANopenTableViewFactory()
        {
        }

        /// <summary>
        /// The getter and setter pass the same property expression, so both refer to the same
        /// stored value.
        /// </summary>
        public bool IsDisplayedWithTag
        {
            get { return GetProperty(() => IsDisplayedWithTag); }
            set { SetProperty(() => IsDisplayedWithTag, value); }
        }

        public bool IsDisplayedWithNoTag
        {
            get { return GetProperty(() => IsDisplayedWithNoTag); }
            set { SetProperty(() => IsDisplayedWithNoTag, value); }
        }


        public object Clone()
        {
            return null;
        }
    }
}
