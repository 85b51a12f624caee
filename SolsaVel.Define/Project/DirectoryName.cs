namespace SolsaVel.Define.Project
{
    /// <summary>
    /// Names of the working folders under the project data path (ProjectInfo.PROJECT_DATA_PATH).
    /// </summary>
    public static class DirectoryName
    {
        /// <summary>The EtherCAT network's temporary folder (the ENI builder's input and the compressed project).</summary>
        public const string ECATTEMP = "ECATTEMP";
    }
}
