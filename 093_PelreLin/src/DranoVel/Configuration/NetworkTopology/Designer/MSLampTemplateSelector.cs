/*
 * Picks a static or blinking template for a node's MS lamp and repeats that choice whenever the
 * node reports MSLampImageBlink changed. Each SelectTemplate call hooks a one-shot PropertyChanged
 * handler on the node. When that handler fires, it unhooks itself and resets the container's
 * ContentTemplateSelector, which makes WPF call SelectTemplate again and so hook a fresh handler.
 * A null item, an item that is not a NetworkNodeInfo, or any exception gives the static template.
 */
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    class MSLampTemplateSelector : DataTemplateSelector
    {
        public DataTemplate MSLampStaticTemplate { get; set; }
        public DataTemplate MSLampBlinkTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            DataTemplate result = MSLampStaticTemplate;
            try
            {
                if (item != null)
                {
                    var value = item as NetworkNodeInfo;
                    if (value != null)
                    {
                        PropertyChangedEventHandler popupPropertyChanged = null;
                        popupPropertyChanged = (o, args) =>
                        {
                            if (args.PropertyName == "MSLampImageBlink")
                            {
                                ((NotifyPropertyChanged)value).PropertyChanged -= popupPropertyChanged;
                                ContentPresenter p = (ContentPresenter)container;
                                // Clearing to null first is needed because assigning the same
                                // selector again would leave the property unchanged and trigger no
                                // new selection.
                                p.ContentTemplateSelector = null;
                                p.ContentTemplateSelector = this;
                            }
                        };
                        ((NotifyPropertyChanged)value).PropertyChanged += popupPropertyChanged;
                        if (value.MSLampImageBlink)
                        {
                            result = MSLampBlinkTemplate;
                        }
                        else
                        {
                            result = MSLampStaticTemplate;
                        }
                    }
                }
            }
            catch (Exception e)
            {
            }
            return result;
        }
    }
}
