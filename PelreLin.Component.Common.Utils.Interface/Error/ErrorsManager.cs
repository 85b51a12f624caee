using PelreLin.Component.Common.Utils.Interface;
using System.Collections.Generic;

namespace PelreLin.Component.Common.Utils.Error
{
    /// <summary>
    /// Collects the errors of a compile.
    /// </summary>
    public class ErrorsManager : ICompileErrors
    {
        private readonly List<IErrorItem> _Errors = new List<IErrorItem>();

        public void AddErrorItem(IErrorItem item)
        {
            _Errors.Add(item);
        }

        public void AddErrorItemRange(IEnumerable<IErrorItem> items)
        {
            _Errors.AddRange(items);
        }

        public void Clear()
        {
            _Errors.Clear();
        }

        public IEnumerable<IErrorItem> GetList()
        {
            return _Errors.ToArray();
        }
    }
}
