using PelreLin.Component.Common.Utils.Interface;
using System.Collections.Generic;
using System.ComponentModel;

namespace PelreLin.Component.Common.Utils.Error
{
    /// <summary>
    /// Collects the errors of a compile; a change of the list is announced (PropertyChanged) to
    /// the views that show it.
    /// </summary>
    public class ErrorsManager : ICompileErrors, INotifyPropertyChanged
    {
        private readonly List<IErrorItem> _Errors = new List<IErrorItem>();

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnListChanged()
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ErrorList"));
        }

        public void AddErrorItem(IErrorItem item)
        {
            _Errors.Add(item);
            OnListChanged();
        }

        public void AddErrorItemRange(IEnumerable<IErrorItem> items)
        {
            _Errors.AddRange(items);
            OnListChanged();
        }

        public void Clear()
        {
            _Errors.Clear();
            OnListChanged();
        }

        public IEnumerable<IErrorItem> GetList()
        {
            return _Errors.ToArray();
        }
    }
}
