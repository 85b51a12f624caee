/*
 * Collapses a grid column through a bool dependency property. A change re-runs coercion of the
 * column's width properties. The coercion callbacks return zero while the property is false and
 * pass the requested value through once it is true. With the default of false, a 1* column
 * therefore lays out at zero width until Collapsed is set to true.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.UIFramework.Modules.Compare
{
    public class CollapsibleColumn : ColumnDefinition
    {
        /// <summary>
        /// Registered in the static constructor with a default of false and OnCollapsedChanged as
        /// its change callback.
        /// </summary>
        public static readonly DependencyProperty CollapsedProperty;

        public bool Collapsed
        {
            get { return (bool)this.GetValue(CollapsedProperty); }
            set { this.SetValue(CollapsedProperty, value); }
        }

        static CollapsibleColumn()
        {
            CollapsedProperty = DependencyProperty
                .Register("Collapsed", typeof(bool), typeof(CollapsibleColumn),
                new PropertyMetadata(false, new PropertyChangedCallback(OnCollapsedChanged)));

            // Overriding the metadata only for this subclass gives it a 1* default width and
            // routes every width value through CoerceWidth, while plain ColumnDefinition stays
            // unaffected.
            WidthProperty.OverrideMetadata(typeof(CollapsibleColumn),
                new FrameworkPropertyMetadata(new GridLength(1, GridUnitType.Star), null, new CoerceValueCallback(CoerceWidth)));

            MinWidthProperty.OverrideMetadata(typeof(CollapsibleColumn),
                 new FrameworkPropertyMetadata((double)0, null, new CoerceValueCallback(CoerceMinWidth)));
        }

        /// <summary>
        /// These helpers read and write CollapsedProperty itself, so SetVisible(obj, true) has the
        /// same effect as Collapsed = true.
        /// </summary>
        public static void SetVisible(DependencyObject obj, bool nVisible)
        {
            obj.SetValue(CollapsedProperty, nVisible);
        }

        public static bool GetVisible(DependencyObject obj)
        {
            return (bool)obj.GetValue(CollapsedProperty);
        }

        private static void OnCollapsedChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            // Coercion runs only when a value is set or CoerceValue is called, so without these
            // calls a stored width would not change after Collapsed is toggled.
            obj.CoerceValue(ColumnDefinition.WidthProperty);
            obj.CoerceValue(ColumnDefinition.MinWidthProperty);
            obj.CoerceValue(ColumnDefinition.MaxWidthProperty);
        }

        private static object CoerceWidth(DependencyObject obj, object nValue)
        {
            bool isVisible = ((CollapsibleColumn)obj).Collapsed;

            if (!isVisible)
                return new GridLength(0);

            return nValue;
        }

        private static object CoerceMinWidth(DependencyObject obj, object nValue)
        {
            bool isVisible = ((CollapsibleColumn)obj).Collapsed;

            if (!isVisible)
                return (double)0;

            return nValue;
        }
    }
}
