// Stand-in for DevExpress Mvvm.UI: Interaction.Behaviors, the behaviours attached to an element.
using System.Collections.ObjectModel;
using System.Windows;

namespace DevExpress.Mvvm.UI
{
    public static class Interaction
    {
        public static readonly DependencyProperty BehaviorsProperty =
            DependencyProperty.RegisterAttached("BehaviorsInternal", typeof(ObservableCollection<DependencyObject>), typeof(Interaction));

        public static ObservableCollection<DependencyObject> GetBehaviors(DependencyObject d)
        {
            var list = (ObservableCollection<DependencyObject>)d.GetValue(BehaviorsProperty);
            if (list == null)
            {
                list = new ObservableCollection<DependencyObject>();
                d.SetValue(BehaviorsProperty, list);
            }
            return list;
        }
    }
}
