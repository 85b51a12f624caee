namespace PelreLin.DIAStudio.DIAStudio.Common.Project
{
    /// <summary>
    /// One example project offered on the start page: its file, type and description, and the
    /// help links in English, simplified and traditional Chinese (ExampleProjectHelper fills it).
    /// </summary>
    public class ProjectExample
    {
        public string ProjectName { get; set; }

        public string ProjectPath { get; set; }

        public string ProjectType { get; set; }

        public string ProjectDescription { get; set; }

        public string HelpLink { get; set; }

        public string URL_ENG { get; set; }

        public string URL_CHS { get; set; }

        public string URL_CHT { get; set; }
    }
}
