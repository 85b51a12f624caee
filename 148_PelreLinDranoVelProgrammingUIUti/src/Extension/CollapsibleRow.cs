/*
 * Provides a grid row that can be hidden and shown through one bool property without losing its
 * sizes. Collapsing coerces Height, MinHeight and MaxHeight to zero while their own set values
 * stay stored, so clearing Collapsed gives the earlier sizes back.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Programming.UI.Utility.Extension
{
    public class CollapsibleRow : RowDefinition
    {
        public static readonly DependencyProperty CollapsedProperty = DependencyProperty.
            Register("Collapsed",
            typeof(bool),
            typeof(CollapsibleRow),
            new PropertyMetadata(false, OnCollapsedChanged));

        static CollapsibleRow()
        {
            // Keeps the usual row defaults of one star, zero and infinity, but adds CoerceHeight
            // so that a collapsed row reports zero.
            HeightProperty.OverrideMetadata(
                typeof(CollapsibleRow),
                new FrameworkPropertyMetadata(new GridLength(1, GridUnitType.Star),
                    null, CoerceHeight));

            MinHeightProperty.OverrideMetadata(
                typeof(CollapsibleRow),
                new FrameworkPropertyMetadata(0.0,
                    null, CoerceHeight));

            MaxHeightProperty.OverrideMetadata(
                typeof(CollapsibleRow),
                new FrameworkPropertyMetadata(double.PositiveInfinity,
                    null, CoerceHeight));
        }

        private static object CoerceHeight(DependencyObject d, object baseValue)
        {
            if (!((CollapsibleRow)d).Collapsed)
            {
                return baseValue;
            }
            // Height carries a GridLength while MinHeight and MaxHeight carry doubles, so the zero
            // returned must match the type of the property being coerced.
            return baseValue is GridLength ? new GridLength(0) : 0.0;
        }

        private static void OnCollapsedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Coercion runs only when a value is set or CoerceValue is called, so all three
            // properties are coerced again here for the new Collapsed state to take effect.
            d.CoerceValue(HeightProperty);
            d.CoerceValue(MinHeightProperty);
            d.CoerceValue(MaxHeightProperty);
        }

        public bool Collapsed
        {
            get { return (bool)GetValue(CollapsedProperty); }
            set { SetValue(CollapsedProperty, value); }
        }
    }
}
