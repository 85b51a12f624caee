// Stand-in for Caliburn.Micro (WPF platform part): Message.Attach, "[Event E] = [Action M]" pairs separated by ';'.
// Each named event of the element calls the parameterless method M of the element's DataContext.
using System;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;

namespace Caliburn.Micro
{
    public static class Message
    {
        public static readonly DependencyProperty AttachProperty =
            DependencyProperty.RegisterAttached("Attach", typeof(string), typeof(Message), new PropertyMetadata(null, OnAttachChanged));

        private static readonly Regex Pair = new Regex(@"\[\s*Event\s+(\w+)\s*\]\s*=\s*\[\s*Action\s+(\w+)\s*(\(\s*\))?\s*\]");

        public static string GetAttach(DependencyObject element)
        {
            return (string)element.GetValue(AttachProperty);
        }

        public static void SetAttach(DependencyObject element, string value)
        {
            element.SetValue(AttachProperty, value);
        }

        private static void OnAttachChanged(DependencyObject element, DependencyPropertyChangedEventArgs e)
        {
            foreach (Match match in Pair.Matches((string)e.NewValue ?? string.Empty))
            {
                EventInfo eventInfo = element.GetType().GetEvent(match.Groups[1].Value);
                if (eventInfo == null)
                {
                    throw new ArgumentException("No event " + match.Groups[1].Value + " on " + element.GetType().Name + ".");
                }
                var action = new ActionMessage(element, match.Groups[2].Value);
                eventInfo.AddEventHandler(element, Delegate.CreateDelegate(eventInfo.EventHandlerType, action, ActionMessage.InvokeMethod));
            }
        }

        private class ActionMessage
        {
            public static readonly MethodInfo InvokeMethod = typeof(ActionMessage).GetMethod(nameof(Invoke));

            private readonly DependencyObject _element;
            private readonly string _methodName;

            public ActionMessage(DependencyObject element, string methodName)
            {
                _element = element;
                _methodName = methodName;
            }

            public void Invoke(object sender, EventArgs e)
            {
                object target = (_element as FrameworkElement)?.DataContext ?? (_element as FrameworkContentElement)?.DataContext;
                if (target == null)
                {
                    return;
                }
                MethodInfo method = target.GetType().GetMethod(_methodName, Type.EmptyTypes);
                if (method == null)
                {
                    throw new MissingMethodException(target.GetType().FullName, _methodName);
                }
                method.Invoke(target, null);
            }
        }
    }
}
