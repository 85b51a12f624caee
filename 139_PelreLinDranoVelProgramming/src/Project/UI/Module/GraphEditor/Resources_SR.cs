namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// Language keys of the ladder canvas menu commands; each key is its own name, looked up by the
    /// language manager like the other "PRG_"/"BOP_" keys.
    /// </summary>
    internal static class Resources_SR
    {
        public const string BOP_DELETE = nameof(BOP_DELETE);
        public const string PRG_Block_EnEno_Disabled = nameof(PRG_Block_EnEno_Disabled);
        public const string PRG_Block_EnEno_Enabled = nameof(PRG_Block_EnEno_Enabled);
        public const string PRG_EnableDisableNetworks = nameof(PRG_EnableDisableNetworks);
        public const string PRG_FBTriggerNormallyTransitionNegative = nameof(PRG_FBTriggerNormallyTransitionNegative);
        public const string PRG_FBTriggerNormallyTransitionPositive = nameof(PRG_FBTriggerNormallyTransitionPositive);
        public const string PRG_InsertParallelCoilAbove = nameof(PRG_InsertParallelCoilAbove);
        public const string PRG_InsertParallelCoilUnder = nameof(PRG_InsertParallelCoilUnder);
        public const string PRG_InsertParallelContactAbove = nameof(PRG_InsertParallelContactAbove);
        public const string PRG_InsertParallelContactUnder = nameof(PRG_InsertParallelContactUnder);
        public const string PRG_InsertParallelFBTriggerAbove = nameof(PRG_InsertParallelFBTriggerAbove);
        public const string PRG_InsertParallelFBTriggerUnder = nameof(PRG_InsertParallelFBTriggerUnder);
        public const string PRG_InsertParallelJumpAbove = nameof(PRG_InsertParallelJumpAbove);
        public const string PRG_InsertParallelJumpUnder = nameof(PRG_InsertParallelJumpUnder);
        public const string PRG_InsertParallelTriggerAbove = nameof(PRG_InsertParallelTriggerAbove);
        public const string PRG_InsertParallelTriggerUnder = nameof(PRG_InsertParallelTriggerUnder);
        public const string PRG_InsertST = nameof(PRG_InsertST);
        public const string PRG_Jump = nameof(PRG_Jump);
        public const string PRG_Label = nameof(PRG_Label);
        public const string PRG_SET_OFF = nameof(PRG_SET_OFF);
        public const string PRG_SET_ON = nameof(PRG_SET_ON);
        public const string PRG_TriggerNormallyTransitionNegative = nameof(PRG_TriggerNormallyTransitionNegative);
        public const string PRG_TriggerNormallyTransitionPositive = nameof(PRG_TriggerNormallyTransitionPositive);
        public const string PRG_TriggerNotTransition = nameof(PRG_TriggerNotTransition);
    }
}
