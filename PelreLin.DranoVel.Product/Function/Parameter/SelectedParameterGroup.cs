namespace PelreLin.DranoVel.Product.Function.Parameter
{
    /// <summary>
    /// The customer group "Selected List": the parameters that the user picked out of a device's
    /// parameter setting.
    /// </summary>
    public class SelectedParameterGroup : ParameterCustomerGroup
    {
        public SelectedParameterGroup(IParametersUnit parametersUnit)
            : base(parametersUnit, "Selected List")
        {
        }
    }
}
