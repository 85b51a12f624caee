/*
 * Holds a string and an integer property with fixed default values.
 */
namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    public class TestCaseDataTemplate
    {
        public string StringTest { get; set; } = "BBB";

        public int IntTest { get; set; } = 87;
    }
}
