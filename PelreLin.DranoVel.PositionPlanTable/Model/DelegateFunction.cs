namespace PelreLin.DranoVel.PositionPlanTable.Model
{
    /// <summary>The delegates of the table's events.</summary>
    public class DelegateFunction
    {
        /// <summary>Asks the view to show the print preview of the table.</summary>
        public delegate void PrintPreviewHandler();
    }
}
