using System.Collections.ObjectModel;
using System.ComponentModel;
using PelreLin.DranoVel.Tag.InitialValue;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.Tag
{
    /// <summary>
    /// it is ITag interface.
    /// </summary>
    public interface ITag
    {
        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Get or set name of <see cref="ITag"/>.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Get or set alias name for <see cref="ITag"/>.
        /// </summary>
        string AliasFor { get; set; }

        /// <summary>
        /// Gets or sets <see cref="BaseTag"/>.
        /// </summary>
        string BaseTag { get; set; }

        /// <summary>
        /// Gets or sets <see cref="Address"/>.
        /// </summary>
        string Address { get; set; }

        /// <summary>
        /// Get or set initiation value of <see cref="ITag"/>.
        /// </summary>
        BaseInitialValue InitialValue { get; set; }

        /// <summary>
        /// Get or set <see cref="Comment"/>.
        /// </summary>
        string Comment { get; set; }

        /// <summary>
        /// Get or set type of <see cref="ITag"/>.
        /// </summary>
        BaseType DataType { get; set; }

        /// <summary>
        /// Get or set class of <see cref="ITag"/>.
        /// </summary>
        VarScope VariableClass { get; set; }

        /// <summary>
        /// Gets class of <see cref="ITag"/> with VAR prefix.
        /// </summary>
        string ShowVarClassString { get; }

        /// <summary>
        /// Gets or sets member variable's qualifier. eg. RETAIN..
        /// </summary>
        ObservableCollection<VarQualifier> VariableQualifiers { get; set; }

        /// <summary>
        /// 通知此屬性被修改了
        /// </summary>
        /// <param name="propertyName">屬性名稱</param>
        void RaiseProperty(string propertyName);
    }
}
