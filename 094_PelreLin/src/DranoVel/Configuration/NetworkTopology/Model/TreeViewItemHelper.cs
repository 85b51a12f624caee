/*
 * Keeps tri-state check marks in a device and port tree in step through two WPF attached
 * properties, IsChecked and Parent. Setting a device to true or false pushes that value down to
 * each of its ports. Setting a port recounts all ports of its parent device and sets the device to
 * true, false or null for mixed. The push down needs the device's Ports collection, and the
 * recount works only for ports whose Parent property was set. Because every set raises the change
 * handler again, the two directions call into each other.
 */
namespace PelreLin.DranoVel.Configuration.NetworkTopology.Model
{
    using System.Linq;
    using System.Windows;

    /// <summary>
    /// 提供一个接口用来控制TreeView条目的属性
    /// </summary>
    public class TreeViewItemHelper : DependencyObject
    {
        /// <summary>
        /// IsChecked property
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty =
            DependencyProperty.RegisterAttached("IsChecked", typeof(bool?), typeof(TreeViewItemHelper),
                new PropertyMetadata(false, OnIsCheckedPropertyChanged));

        /// <summary>
        /// IsChecked值更改时的触发事件
        /// </summary>
        /// <param name="d">依赖对象</param>
        /// <param name="e">属性修改事件</param>
        private static void OnIsCheckedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only a device with a definite value pushes it down. A null value means mixed state,
            // which the port branch below sets, so pushing it would overwrite each port's own
            // choice.
            if (d is QuickConnectionNetworkDevice)
            {
                var x = (bool?)e.NewValue;
                if (x.HasValue)
                {
                    foreach (var port in (d as QuickConnectionNetworkDevice).Ports)
                    {
                        // While the push runs, each port change recounts the device. The device
                        // can pass through null until every port matches, then ends at the pushed
                        // value.
                        SetIsChecked(port, (bool?)e.NewValue);
                    }
                }
            }

            // A port with no Parent set skips the recount, so its device never reflects it.
            if (d is QuickConnectionNetworkPort && (d as QuickConnectionNetworkPort).GetValue(ParentProperty) != null)
            {
                // Despite its name, this counts sibling ports whose check is true. The next line
                // counts those that are false, and ports holding null count in neither.
                int NoPortsCheckedCount = ((from x in ((d as QuickConnectionNetworkPort).GetValue(ParentProperty) as QuickConnectionNetworkDevice).Ports where GetIsChecked(x) == true select x).Count());
                int PortsCheckedCount = ((from x in ((d as QuickConnectionNetworkPort).GetValue(ParentProperty) as QuickConnectionNetworkDevice).Ports where GetIsChecked(x) == false select x).Count());
                // Example with three ports: two true and one false give null, and three true give
                // true. Any case with no true port, including all null or no ports, falls to
                // false.
                if (NoPortsCheckedCount > 0 && PortsCheckedCount > 0)
                {
                    SetIsChecked((d as QuickConnectionNetworkPort).GetValue(ParentProperty) as DependencyObject, null);
                }
                else if (NoPortsCheckedCount > 0)
                {
                    SetIsChecked((d as QuickConnectionNetworkPort).GetValue(ParentProperty) as DependencyObject, true);
                }
                else
                {
                    SetIsChecked((d as QuickConnectionNetworkPort).GetValue(ParentProperty) as DependencyObject, false);
                }
            }
        }

        #region getter and setter

        /// <summary>
        /// Sets IsChecked.
        /// </summary>
        /// <param name="element">依赖对象</param>
        /// <param name="IsChecked">IsChecked值</param>
        public static void SetIsChecked(DependencyObject element, bool? IsChecked)
        {
            // The registered change handler runs only when the stored value actually changes.
            // Setting the same value again starts no further push or recount.
            element.SetValue(IsCheckedProperty, IsChecked);
        }

        /// <summary>
        /// Gets IsChecked.
        /// </summary>
        /// <param name="element">依赖对象</param>
        /// <returns>IsChecked值</returns>
        public static bool? GetIsChecked(DependencyObject element)
        {
            // An element never set returns false, the registered default, not null.
            return (bool?)element.GetValue(IsCheckedProperty);
        }

        /// <summary>
        /// Parent property
        /// </summary>
        public static readonly DependencyProperty ParentProperty =
            DependencyProperty.RegisterAttached("Parent", typeof(object), typeof(TreeViewItemHelper));

        /// <summary>
        /// Sets Parent.
        /// </summary>
        /// <param name="element">依赖对象</param>
        /// <param name="Parent">Parent值</param>
        public static void SetParent(DependencyObject element, object Parent)
        {
            // The value is stored as object, and the port recount casts it to
            // QuickConnectionNetworkDevice. A parent of another type makes that cast yield null.
            element.SetValue(ParentProperty, Parent);
        }

        /// <summary>
        /// Gets Parent.
        /// </summary>
        /// <param name="element">依赖对象</param>
        /// <returns>Parent值</returns>
        public static object GetParent(DependencyObject element)
        {
            return (object)element.GetValue(ParentProperty);
        }

        #endregion
    }
}
