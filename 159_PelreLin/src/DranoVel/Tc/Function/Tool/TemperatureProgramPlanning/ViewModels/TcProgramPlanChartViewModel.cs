/*
 * Chart view model that exposes the manager's DataSource table to bindings and re-raises the
 * manager's DataSource change notice, so the chart rebinds when the manager replaces its table.
 * Refresh hands straight through to the manager, and disposal unhooks the change handler.
 */
using PelreLin.DranoVel.Tc.Function.Tool.TemperatureProgramPlanning.Models;
using PelreLin.DranoVel.UIFramework;
using System.ComponentModel;

namespace PelreLin.DranoVel.Tc.Function.Tool.TemperatureProgramPlanning.ViewModels
{
    public class TcProgramPlanChartViewModel : UIViewModelBase
    {
        TcProgramPlanManager Manager;

        public System.Data.DataTable DataSource
        {
            get { return Manager.DataSource; }
            set
            {
                // Writes go straight to the manager; this view model keeps no table of its own.
                Manager.DataSource = value;
            }
        }

        public TcProgramPlanChartViewModel(TcProgramPlanManager manager)
        {
            Manager = manager;
            Manager.PropertyChanged += Manager_PropertyChanged;
        }

        private void Manager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other manager property names are ignored here.
            if (e.PropertyName == "DataSource")
                RaisePropertyChanged("DataSource");
        }

        protected override void OnDispose()
        {
            if (Manager != null)
            {
                Manager.PropertyChanged -= Manager_PropertyChanged;
                base.OnDispose();
            }
        }

        public void Refresh()
        {
            Manager.RefreshUI();
        }
    }
}
