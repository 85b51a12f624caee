/*
 * Shows a data type from a user-defined library as a leaf in the library tree. Its label adds the
 * base type to the name, and renames write to the data type's Name.
 */
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Type;

namespace PelreLin.DranoVel.Programming.Library.LibraryManager
{
    public class ProgrammingUserDefinedLibraryDutItem : PLCLibraryItem
    {
        private PelreLin.DranoVel.Tag.DataType dut;
        /// <summary>
        /// The data type must not be null, because both its Name and BaseType are read for the
        /// initial label.
        /// </summary>
        public ProgrammingUserDefinedLibraryDutItem(PelreLin.DranoVel.Tag.DataType dut)
        {
            this.dut = dut;
            this.SetDisplayName(dut.Name);
        }
        public ProgrammingProject programmingProject { get; set; }
        /// <summary>
        //Item的PROJECT DUT内容
        /// </summary>
        public PelreLin.DranoVel.Tag.DataType Dut
        {
            get { return dut; }
        }
        /// <summary>
        ///於Rename按下Enter時，重新refresh display name。
        /// </summary>
        public override string EditName
        {
            get { return dut.Name; }
            set
            {
                dut.Name = value;
                SetDisplayName(this.EditName);
            }
        }
        private void SetDisplayName(string name)
        {
            // For example, a data type named Foo with base type Bar shows as "Foo (Bar)"; BaseType
            // is concatenated as it is.
            this.DisplayName = name + " (" + dut.BaseType + ")";
        }
    }
}
