/*
 * Generates unused names for new SFC items. Each Get*TempName method passes a fixed prefix to
 * GetDefaultSFCItemName, which counts up from 1 until the canvas controller no longer reports the
 * candidate as taken. All uniqueness checks go through the SFCCanvasModelController given to the
 * constructor.
 */
namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    internal class TempNameController
    {

        private SFCCanvasModelController controller;

        public TempNameController(SFCCanvasModelController canvasVM)
        {
            controller = canvasVM;
        }

        ~TempNameController()
        {
            controller = null;
        }

        public string GetStepTempName()
        {
            return GetDefaultSFCItemName("Step");
        }

        public string GetTransitionTempName()
        {
            return GetDefaultSFCItemName("Transition");
        }

        public string GetLineTempName()
        {
            return GetDefaultSFCItemName("Line");
        }

        public string GetJumpTempName()
        {
            return GetDefaultSFCItemName("Jump");
        }
        public string GetStopTempName()
        {
            return GetDefaultSFCItemName("Stop");
        }

        public string GetCommentTempName()
        {
            return GetDefaultSFCItemName("Comment");
        }

        public string GetConnectorTempName()
        {
            return GetDefaultSFCItemName("SFCConnector");
        }

        public string GetDefaultSFCItemName(string name)
        {
            // This first loop finds the lowest free "SFCItem_n". Its count is used only when the
            // prefix is null or empty.
            int countNumber = 1;
            while (CheckNameDuplicated(GetDefaultSFCItemNameNumber(countNumber.ToString())))
            {
                countNumber++;
            }

            if (string.IsNullOrEmpty(name))
            {
                return GetDefaultSFCItemNameNumber(countNumber.ToString());
            }
            else
            {
                // For a non-empty prefix, counting restarts at 1 and appends the number to that
                // prefix. For example, if "Step_1" and "Step_2" exist, the loop checks 1, 2 and 3
                // and returns "Step_3".
                countNumber = 1;

                while (CheckNameDuplicated(GetDuplicatedSFCItemNameNumber(name, countNumber.ToString())))
                {
                    countNumber++;
                }

                return GetDuplicatedSFCItemNameNumber(name, countNumber.ToString());
            }
        }

        public string GetDefaultSFCItemNameNumber(string countNumber)
        {
            return "SFCItem" + "_" + countNumber;
        }

        public string GetDuplicatedSFCItemNameNumber(string name, string countNumber)
        {
            return name + "_" + countNumber;
        }

        /// <summary>
        /// What counts as a duplicate is decided entirely by the canvas controller.
        /// </summary>
        public bool CheckNameDuplicated(string name)
        {
            return controller.CheckNameDuplicated(name);
        }
    }
}
