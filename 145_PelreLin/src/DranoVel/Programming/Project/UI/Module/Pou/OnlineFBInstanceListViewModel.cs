/*
 * Lets the user pick a function block instance from a grid and reports the choice through events.
 * OK reads the grid's TableView from the command parameter, stores the first selected row in
 * SelectedFB and raises OK_event, while Cancel raises Cancel_event. The list and other properties
 * are set by the caller with no change notification.
 */
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.Pou
{
    public class OnlineFBInstanceListViewModel : ViewModelBase
    {
        public ObservableCollection<FbInstance> FBInstanceList { get; set; }
        public FbInstance SelectedFB { get; set; }
        public bool IsImplement { get; set; }
        public string SearchedText { get; set; }

        private ICommand cancelCommand;
        private ICommand okCommand;

        public event EventHandler OK_event;
        public event EventHandler Cancel_event;


        public OnlineFBInstanceListViewModel()
        {

        }

        public ICommand OKCommand
        {
            get
            {
                return okCommand ?? (okCommand = DelegateCommandFactory.Create<object>(OnOkButton));
            }
        }

        public ICommand CancelCommand
        {
            get { return cancelCommand ?? (cancelCommand = DelegateCommandFactory.Create(OnCancelButton)); }
        }

        /// <summary>
        /// Nothing happens unless the parameter is a TableView with a selected row; a row that is
        /// not an FbInstance leaves SelectedFB null, but OK_event is still raised.
        /// </summary>
        protected void OnOkButton(object clickRow)
        {
            if ((clickRow as DevExpress.Xpf.Grid.TableView)?.SelectedRows?.Count > 0)
            {
                var selectedRow = (clickRow as DevExpress.Xpf.Grid.TableView).SelectedRows[0];
                SelectedFB = selectedRow as FbInstance;
                OK_event.Invoke(this, EventArgs.Empty);
            }
        }

        protected void OnCancelButton()
        {
            Cancel_event.Invoke(this, EventArgs.Empty);
        }
    }
}
