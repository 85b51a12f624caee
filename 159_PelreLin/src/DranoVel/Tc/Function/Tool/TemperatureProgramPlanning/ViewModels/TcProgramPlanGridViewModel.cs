/*
 * Grid view model that forwards Items and the temperature mask to the plan manager and reacts to
 * two of its notifications. A TempertureMask change is re-raised for bindings, and a "RaiseAll"
 * notice calls the RefreshUI callback the view supplied. Disposal unhooks the handler and clears
 * both the callback and the manager reference.
 */
using PelreLin.DranoVel.Tc.Function.Tool.TemperatureProgramPlanning.Interface;
using PelreLin.DranoVel.Tc.Function.Tool.TemperatureProgramPlanning.Models;
using PelreLin.DranoVel.UIFramework;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace PelreLin.DranoVel.Tc.Function.Tool.TemperatureProgramPlanning.ViewModels
{
    public class TcProgramPlanGridViewModel : UIViewModelBase
    {
        TcProgramPlanManager Manager;

        /// <summary>
        /// Set by the grid view after construction; until then, and after disposal, "RaiseAll"
        /// notices do nothing.
        /// </summary>
        public Action RefreshUI;

        public IEnumerable<ITcProgramPlanRow> Items
        {
            get { return Manager.Items; }
            set
            {
                Manager.Items = value;
            }
        }

        public string TempertureMask
        {
            get { return Manager.TempertureMask; }
        }

        public TcProgramPlanGridViewModel(TcProgramPlanManager manager)
        {
            Manager = manager;
            Manager.PropertyChanged += Manager_PropertyChanged;
        }

        private void Manager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "TempertureMask")
            {
                RaisePropertyChanged("TempertureMask");
            }
            else if (e.PropertyName == "RaiseAll")
            {
                // The null-conditional invoke does nothing when no callback has been set or
                // disposal has cleared it.
                RefreshUI?.Invoke();
            }
        }

        protected override void OnDispose()
        {
            Manager.PropertyChanged -= Manager_PropertyChanged;
            RefreshUI = null;
            // After this, any use of Items or TempertureMask throws, because both read through
            // Manager.
            Manager = null;
            base.OnDispose();
        }
    }
}
