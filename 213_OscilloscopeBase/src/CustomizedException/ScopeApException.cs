using System;
using OscilloscopeBase.Helper;
using OscilloscopeBase.Properties;

namespace OscilloscopeBase.CustomizedException
{
    /// <summary>
    /// An error of the scope programs: the part that failed, the message key (or the plain text)
    /// and the message in the current language.
    /// </summary>
    public class ScopeApException : Exception
    {
        public ScopeExceptionType ExceptionType { get; set; }

        public object LangMsgKey { get; set; }

        public string MsgInCurrentLanguage { get; set; }

        public ScopeApException(ScopeBaseLangMsgKey msgKey, params string[] parameters)
            : this(ScopeExceptionType.ScopeApBase, msgKey, parameters)
        {
        }

        public ScopeApException(ScopeDTracerLangMsgKey msgKey, params string[] parameters)
            : this(ScopeExceptionType.Scope_DataTracer, msgKey, parameters)
        {
        }

        public ScopeApException(ScopeDLoggerLangMsgKey msgKey, params string[] parameters)
            : this(ScopeExceptionType.Scope_DataLogger, msgKey, parameters)
        {
        }

        public ScopeApException(string msg, params string[] parameters)
            : base(String.Format(msg, parameters))
        {
            ExceptionType = ScopeExceptionType.PlainText;
            LangMsgKey = msg;
            MsgInCurrentLanguage = Message;
        }

        private ScopeApException(ScopeExceptionType type, Enum msgKey, string[] parameters)
            : base(string.Format("{0}({1})", msgKey.GetType().Name, msgKey))
        {
            ExceptionType = type;
            LangMsgKey = msgKey;
            MsgInCurrentLanguage = String.Format(new CulturesHelper(new LangResources()).GetString(msgKey.ToString()), parameters);
        }
    }
}
