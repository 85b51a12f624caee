    /*
     * Pairs a topic string with an integer language id.
     */
    namespace PelreLin.DranoVel.Web
    {
        public class TopicModel
        {
            public string Topic { get; set; }

            public int LanguageId { get; set; }
        }
    }
