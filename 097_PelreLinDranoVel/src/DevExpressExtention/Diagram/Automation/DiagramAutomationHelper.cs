/*
 * Adds UI Automation support to diagram elements. It gives each automation peer a unique ID and
 * collects the outermost automation peers found in a visual tree. It also reads attached
 * automation properties from a fallback chain of elements, and turns diagram bindings for the
 * automation ID and name into WPF bindings. For those bindings, the expression is parsed into a
 * criteria tree, and its distinct property names become binding paths. An ExpressionEvaluator,
 * wrapped in CriteriaConverter or CriteriaMultiConverter, then computes the bound value. The three
 * peer classes at the end each map one extended diagram type to its peer in the default peer
 * creator.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.Diagram.Core;
using DevExpress.Mvvm.Native;
using DevExpress.Xpf.Diagram;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Data;
using System.Windows.Media;

namespace PelreLin.DranoVel.DevExpressExtention.Diagram.Automation
{
    public static class DiagramAutomationHelper
    {
        /// <summary>
        /// These are matched against DiagramBinding.PropertyName in RegisterAutomationProperties.
        /// The ID name is compared ignoring case, while the Name comparison uses the default
        /// case-sensitive overload.
        /// </summary>
        static readonly string AUTOMATIONID = "AutomationProperties.AutomationId";
        static readonly string AUTOMATIONNAME = "AutomationProperties.Name";

        /// <summary>
        /// Maps each peer to its assigned ID; the stored values also act as the set of IDs already
        /// taken. It is created on first use by the AutomationIDs property.
        /// </summary>
        private static WeakReferenceDictionary<AutomationPeer, string> automationIDs;
        /// <summary>
        /// A peer that already has an ID keeps it, unless targetValue is given; in that case the
        /// stored ID is replaced without any uniqueness check. A new peer with no targetValue gets
        /// the element's type name plus its Name, with a numeric suffix if that string is taken.
        /// </summary>
        public static string CreateAutomationID(DependencyObject obj, AutomationPeer peer, string targetValue = null)
        {
            if (AutomationIDs.ContainsKey(peer))
            {
                if (targetValue != null)
                    AutomationIDs[peer] = targetValue;

                return AutomationIDs[peer];
            }

            // An explicit targetValue for a new peer is stored exactly as given, even if another
            // peer already holds it.
            if (targetValue == null)
            {
                targetValue = CreateAutomationIDCore(obj);
                // Example with three unnamed Border elements: the first gets "Border". The second
                // finds "Border" taken, probes "Border0", which is free, and gets suffix 0. The
                // third finds "Border0" taken, probes "Border1", which is free, and gets
                // "Border1".
                if (AutomationIDs.ContainsValue(targetValue))
                {
                    int number = 0;
                    // The loop body is empty on purpose. Because of the post-increment, number
                    // ends one past the free suffix, which is why number - 1 is appended below.
                    while (AutomationIDs.ContainsValue(targetValue + (number++).ToString()))
                    {
                    }
                    targetValue += (number - 1).ToString();
                }
            }

            AutomationIDs.Add(peer, targetValue);

            return targetValue;
        }
        /// <summary>
        /// A null obj yields an empty base, so peers without an element receive "", "0", "1" and so
        /// on.
        /// </summary>
        static string CreateAutomationIDCore(DependencyObject obj)
        {
            string idString = string.Empty;
            if (obj != null)
            {
                idString += obj.GetType().Name;
                idString += GetName(obj);
            }

            return idString;
        }
        /// <summary>
        /// Only FrameworkElement and FrameworkContentElement carry a Name here; any other object
        /// contributes nothing to the ID.
        /// </summary>
        static string GetName(DependencyObject obj)
        {
            FrameworkElement uiElem = obj as FrameworkElement;
            if (uiElem != null && uiElem.Name != string.Empty)
                return uiElem.Name;

            FrameworkContentElement contentElem = obj as FrameworkContentElement;
            if (contentElem != null && contentElem.Name != string.Empty)
                return contentElem.Name;

            return string.Empty;
        }
        static WeakReferenceDictionary<AutomationPeer, string> AutomationIDs
        {
            get
            {
                if (automationIDs == null)
                    automationIDs = new WeakReferenceDictionary<AutomationPeer, string>();
                return automationIDs;
            }
        }

        /// <summary>
        /// Walks the tree depth first and stops descending at the first element that produces a
        /// peer. As a result, only the outermost peer-bearing elements are collected, in
        /// visual-tree order. Elements whose CreatePeerForElement returns null are looked through
        /// to their children. A null list or owner does nothing.
        /// </summary>
        public static void GetChildrenRecursive(List<AutomationPeer> children, DependencyObject owner)
        {
            if (children == null || owner == null) return;

            AutomationPeer peer = null;
            TryToGetPeer(ref peer, owner);
            if (peer != null)
            {
                children.Add(peer);
                return;
            }

            int chCount = VisualTreeHelper.GetChildrenCount(owner);
            if (chCount == 0) return;
            for (int i = 0; i < chCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(owner, i);
                GetChildrenRecursive(children, child);
            }
        }
        private static void TryToGetPeer(ref AutomationPeer peer, DependencyObject peerOwner)
        {
            if (peerOwner is UIElement)
                peer = UIElementAutomationPeer.CreatePeerForElement(peerOwner as UIElement);

            if (peerOwner is ContentElement)
                peer = ContentElementAutomationPeer.CreatePeerForElement(peerOwner as ContentElement);
        }

        /// <summary>
        /// Tries each element provider in order and returns the property value of the first
        /// non-null element whose value comes from anything but the default. The succeeded flag
        /// tells that case apart from an explicitly set null; when nothing matches, the result is
        /// null with succeeded false.
        /// </summary>
        public static object TryGetAutomationPropertyValue(DependencyProperty attachedAutomationProperty,
            out bool succeeded, params Func<DependencyObject>[] getElementFunctions)
        {
            succeeded = false;
            foreach (var getElement in getElementFunctions)
            {
                var element = getElement();
                if (element != null)
                {
                    if (DependencyPropertyHelper.GetValueSource(element, attachedAutomationProperty).BaseValueSource != BaseValueSource.Default)
                    {
                        succeeded = true;
                        return element.GetValue(attachedAutomationProperty);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Only bindings whose property name matches the two constants affect the element; all
        /// others are ignored.
        /// </summary>
        public static void RegisterAutomationProperties(FrameworkElement element, DiagramBindingCollection bindings)
        {
            foreach (var binding in bindings)
            {
                if (String.Compare(binding.PropertyName, AUTOMATIONID, true) == 0)
                    SetBinding(element, AutomationProperties.AutomationIdProperty, binding);
                else if (String.Compare(binding.PropertyName, AUTOMATIONNAME) == 0)
                    SetBinding(element, AutomationProperties.NameProperty, binding);
            }
        }

        /// <summary>
        /// Builds a WPF binding from a diagram binding's expression. A non-empty expression that
        /// fails to parse binds nothing, while a null or empty expression produces a pathless
        /// binding. Property names are collected by flattening the criteria tree and removing
        /// duplicates.
        /// </summary>
        private static void SetBinding(FrameworkElement element, DependencyProperty dp, DiagramBinding binding)
        {
            var criteria = CriteriaOperator.TryParse(binding.Expression);
            if (criteria == null && !string.IsNullOrEmpty(binding.Expression)) return;
            string[] propertyNames = criteria == null ?
                new string[] { } :
                criteria.Yield()
                .Flatten(x => x.Accept(CriteriaHierarchyVisitor.Instance))
                .OfType<OperandProperty>()
                .Select(x => x.PropertyName)
                .Distinct()
                .ToArray();
            // Descriptor i reads items[i], so the order of propertyNames must match the order of
            // values the converter passes. For "[First] + [Last]", the MultiBinding passes the
            // First and Last values at index 0 and index 1.
            PropertyDescriptor[] descriptors =
                propertyNames.Select((name, i) =>
                    new CallbacksPropertyDescriptor<object[], object>(name, null, items => items[i], null, null, null, null)).ToArray();
            var evaluator = new ExpressionEvaluator(new PropertyDescriptorCollection(descriptors), criteria);
            ExpressionEvaluator backEvaluator = null;
            // Without an explicit back expression, write-back defaults to "value" (an identity)
            // only when the forward expression is a single bare property.
            var criteriaBack = binding.BackExpression == null ?
                criteria is OperandProperty ? "value" : null :
                binding.BackExpression;
            // Two-way binding requires exactly one referenced property. Otherwise backEvaluator
            // stays null and the binding becomes OneWay.
            if (binding.Mode == DiagramBindingMode.TwoWay && criteriaBack != null && descriptors.Length == 1)
            {
                var criteriaOperatorBack = CriteriaOperator.TryParse(criteriaBack);
                // An unparsable back expression cancels the whole binding, not just the
                // write-back.
                if (criteriaOperatorBack == null) return;
                // The back evaluator sees the target value as a property named "value".
                // Reassigning descriptors does not affect the forward evaluator, which is already
                // built.
                var descriptor = new CallbacksPropertyDescriptor<object, object>("value", null, x => x, null, null, null, null);
                descriptors = new[] { descriptor };
                backEvaluator = new ExpressionEvaluator(new PropertyDescriptorCollection(descriptors), criteriaOperatorBack);
            }
            SetBinding(element, dp, propertyNames, evaluator.Evaluate, backEvaluator == null ? (Func<object, object>)null : backEvaluator.Evaluate);
        }
        private static void SetBinding(FrameworkElement element, DependencyProperty property,
            string[] propertyNames, Func<object[], object> evaluator, Func<object, object> backEvaluator)
        {
            var mode = backEvaluator == null ? BindingMode.OneWay : BindingMode.TwoWay;
            if (!propertyNames.Any())
            {
                // A pathless binding passes the whole DataContext to the evaluator.
                element.SetBinding(property, new Binding() { Mode = mode, Converter = new CriteriaConverter(evaluator, backEvaluator) });
                return;
            }
            // A single path uses a plain Binding; CriteriaConverter wraps the one value in an
            // array for the evaluator.
            if (propertyNames.Length == 1)
            {
                var binding = new Binding(propertyNames.Single())
                {
                    Mode = mode,
                    Converter = new CriteriaConverter(evaluator, backEvaluator),
                    ValidatesOnExceptions = true
                };
                element.SetBinding(property, binding);
            }
            else
            {
                // This branch always runs with OneWay mode, because a back evaluator only exists
                // when exactly one property name is present.
                var multiBinding = new MultiBinding() { Mode = mode, Converter = new CriteriaMultiConverter(evaluator) };
                propertyNames.Select(name => new Binding(name) { Mode = mode, ValidatesOnExceptions = true })
                             .ForEach(multiBinding.Bindings.Add);
                element.SetBinding(property, multiBinding);
            }
        }
    }

    /// <summary>
    /// Adapts a criteria evaluator to a single-source binding. ConvertBack is only reached in
    /// TwoWay mode, which is set only when backEvaluator is non-null.
    /// </summary>
    class CriteriaConverter : IValueConverter
    {
        private readonly Func<object[], object> evaluator;
        private readonly Func<object, object> backEvaluator;

        public CriteriaConverter(Func<object[], object> evaluator, Func<object, object> backEvaluator)
        {
            this.evaluator = evaluator;
            this.backEvaluator = backEvaluator;
        }

        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return evaluator(value.YieldToArray());
        }
        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return backEvaluator(value);
        }
    }

    class CriteriaMultiConverter : IMultiValueConverter
    {
        private readonly Func<object[], object> evaluator;

        public CriteriaMultiConverter(Func<object[], object> evaluator)
        {
            this.evaluator = evaluator;
        }

        object IMultiValueConverter.Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Unlike the single-value converter, this one casts the evaluated result to the
            // binding's target type.
            return TypeCastHelper.TryCast(evaluator(values), targetType);
        }
        object[] IMultiValueConverter.ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    static class LinqExtensions
    {
        /// <summary>
        /// A null source is treated as empty.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            if (source == null) return;
            foreach (T element in source)
                action(element);
        }
        public static IEnumerable<T> Yield<T>(this T singleElement)
        {
            yield return singleElement;
        }
        public static T[] YieldToArray<T>(this T singleElement)
        {
            return new[] { singleElement };
        }
        /// <summary>
        /// Produces a depth-first pre-order sequence, with each item followed by all its
        /// descendants. Recursion ends when getItems returns an empty sequence.
        /// </summary>
        public static IEnumerable<T> Flatten<T>(this IEnumerable<T> source, Func<T, IEnumerable<T>> getItems)
        {
            return source.SelectMany(item => item.Yield().Concat(getItems(item).Flatten(getItems)));
        }
    }

    class DiagramConnectorAutomationPeer : BaseDiagramAutomationPeer
    {
        public const string ITEM_STATUS_FORMAT = "Selected={0} Content={1}";
        public DiagramConnectorAutomationPeer(FrameworkElement element) : base(element) { }

        public static void Register()
        {
            // The peer is registered for DiagramConnectorEx, while the factory casts the owner to
            // DiagramConnector.
            DiagramAutomationPeersCreator.Default.RegisterObject(typeof(DiagramConnectorEx),
                typeof(DiagramConnectorAutomationPeer),
                owner => new DiagramConnectorAutomationPeer((DiagramConnector)owner));
        }

        protected override Rect GetBoundingRectangleCore()
        {
            // Grows a non-empty rectangle by one unit on every side; for example, (10,20,30,40)
            // becomes (9,19,32,42). An empty rectangle is returned unchanged.
            Rect retval = base.GetBoundingRectangleCore();
            const int devWidth = 1;
            if (!retval.IsEmpty)
                return new Rect(retval.Left - devWidth, retval.Top - devWidth, retval.Width + devWidth * 2, retval.Height + devWidth * 2);
            return retval;
        }

        /// <summary>
        /// Reports selection as 1 or 0 together with the content, for example "Selected=1
        /// Content=Start". Owners that are not DiagramConnectorEx get an empty string.
        /// </summary>
        protected override string GetItemStatusCore()
        {
            DiagramConnectorEx connector = Owner as DiagramConnectorEx;
            if (connector == null) return String.Empty;
            return String.Format(ITEM_STATUS_FORMAT,
                connector.IsSelected ? "1" : "0",
                connector.Content);
        }
    }

    class DiagramContainerAutomationPeer : BaseDiagramAutomationPeer
    {
        public DiagramContainerAutomationPeer(FrameworkElement element) : base(element) { }

        public static void Register()
        {
            // Maps DiagramContainerEx to this peer; the factory casts the owner to
            // DiagramContainer.
            DiagramAutomationPeersCreator.Default.RegisterObject(typeof(DiagramContainerEx),
                typeof(DiagramContainerAutomationPeer),
                owner => new DiagramContainerAutomationPeer((DiagramContainer)owner));
        }
    }

    class DiagramContentItemAutomationPeer : BaseDiagramAutomationPeer
    {
        public DiagramContentItemAutomationPeer(FrameworkElement element) : base(element) { }

        public static void Register()
        {
            // Maps DiagramContentItemEx to this peer; the factory casts the owner to
            // DiagramContentItem.
            DiagramAutomationPeersCreator.Default.RegisterObject(typeof(DiagramContentItemEx),
                typeof(DiagramContentItemAutomationPeer),
                owner => new DiagramContentItemAutomationPeer((DiagramContentItem)owner));
        }
    }
}
