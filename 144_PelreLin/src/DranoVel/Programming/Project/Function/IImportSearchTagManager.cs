/*
 * Contract for filling the given variable scope and variable collections, with a settable product
 * type and series.
 */
using System.Collections.ObjectModel;
using PelreLin.DranoVel.Tag; 

namespace PelreLin.DranoVel.Programming.Project.Function
{
    public interface IImportSearchTagManager
    {
        string ProductType { get; set; }
        string ProductSeries { get; set; }

        void GetVarList(ObservableCollection<VarScope> varScopeList, ObservableCollection<Variable> varlist);
    }
}
