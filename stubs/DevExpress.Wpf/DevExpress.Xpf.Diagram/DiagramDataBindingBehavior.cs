// Stand-in for DevExpress Xpf.Diagram: the behaviour that makes a diagram's items from bound data.
using System;
using System.Collections;
using DevExpress.Diagram.Core;
using DevExpress.Mvvm.UI.Interactivity;

namespace DevExpress.Xpf.Diagram
{
    public class DiagramDataBindingBehavior : Behavior<DiagramControl>
    {
        public IEnumerable ItemsSource { get; set; }

        public event EventHandler<DiagramItemsGeneratedEventArgs> ItemsGenerated;

        public event EventHandler<DiagramCustomLayoutItemsEventArgs> CustomLayoutItems;

        public event EventHandler<DiagramGenerateItemEventArgs> GenerateItem;

        public event EventHandler<DiagramGenerateConnectorEventArgs> GenerateConnector;

        private int initCount;

        /// <summary>Holds back regenerating the items while the bound data changes in bulk.</summary>
        public void BeginInit()
        {
            initCount++;
        }

        public void EndInit()
        {
            if (initCount > 0) initCount--;
        }

        public bool IsInitializing => initCount > 0;
    }
}
