/*
 * Chooses between NSLampStaticTemplate and NSLampBlinkTemplate from a node's NSLampImageBlink flag
 * and re-selects when that flag changes. Every selection attaches a handler to the node that
 * removes itself on the first NSLampImageBlink change and re-assigns this selector to the
 * ContentPresenter. That forces a new SelectTemplate call, which attaches the next handler.
 * Exceptions are swallowed, and the static template is returned.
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
    class NSLampTemplateSelector : DataTemplateSelector
    {
        public DataTemplate NSLampStaticTemplate { get; set; }
        public DataTemplate NSLampBlinkTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            DataTemplate result = NSLampStaticTemplate;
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
                            if (args.PropertyName == "NSLampImageBlink")
                            {
                                ((NotifyPropertyChanged)value).PropertyChanged -= popupPropertyChanged;
                                ContentPresenter p = (ContentPresenter)container;
                                // Setting null before this makes the selector property really
                                // change, so WPF runs the selection again; re-assigning the same
                                // instance alone would not.
                                p.ContentTemplateSelector = null;
                                p.ContentTemplateSelector = this;
                            }
                        };
                        ((NotifyPropertyChanged)value).PropertyChanged += popupPropertyChanged;
                        if (value.NSLampImageBlink)
                        {
                            result = NSLampBlinkTemplate;
                        }
                        else
                        {
                            result = NSLampStaticTemplate;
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
