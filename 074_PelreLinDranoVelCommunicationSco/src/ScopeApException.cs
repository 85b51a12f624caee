/*
 * Builds scope-protocol exceptions that carry a message key and localized text. Key-based
 * constructors get a message template for a tracer or logger key from a static, lock-guarded
 * lookup event and format the parameters into it, while the plain-text constructor formats its own
 * string. Handlers must be attached before such an exception is built, or the localized text stays
 * empty.
 */
using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Communication.ScopeProtocol
{
    public class ScopeApException : Exception
    {
        public ScopeExceptionType ExceptionType { get; set; }

        private object langMsgKey = new object();
        /// <summary>
        /// Holds the enum key, or the unformatted string for plain-text exceptions.
        /// </summary>
        public object LangMsgKey
        {
            get
            {
                return langMsgKey;
            }
            set
            {
                langMsgKey = value;
            }
        }
        public string MsgInCurrentLanguage { get; set; }

        /// <summary>
        /// Message only names the key in the form ScopeDTracerLangMsgKey(key); the readable text
        /// goes to MsgInCurrentLanguage, with parameters filling the template's {0}, {1}
        /// placeholders.
        /// </summary>
        public ScopeApException(ScopeDTracerLangMsgKey msgKey, params string[] parameters)
            : base(string.Format("ScopeDTracerLangMsgKey({0})", msgKey.ToString()))
        {
            ExceptionType = ScopeExceptionType.Scope_DataTracer;
            LangMsgKey = msgKey;
            string msg = _GetTracerMsg(msgKey);
            this.MsgInCurrentLanguage = String.Format(msg, parameters);
        }

        /// <summary>
        /// Message and MsgInCurrentLanguage get the same formatted text; too few parameters for
        /// msg's placeholders makes String.Format throw.
        /// </summary>
        public ScopeApException(string msg, params string[] parameters)
            : base(String.Format(msg, parameters))
        {
            ExceptionType = ScopeExceptionType.PlainText;
            LangMsgKey = msg;
            this.MsgInCurrentLanguage = Message;
        }

        public ScopeApException(ScopeDLoggerLangMsgKey msgKey, params string[] parameters)
            : base(string.Format("ScopeDLoggerLangMsgKey({0})", msgKey.ToString()))
        {
            ExceptionType = ScopeExceptionType.Scope_DataLogger;
            LangMsgKey = msgKey;
            string msg = _GetLoggerMsg(msgKey);
            this.MsgInCurrentLanguage = String.Format(msg, parameters);
        }     

        /// <summary>
        /// Each handler goes into both the private event and a list under one lock, so
        /// RemoveAllTracerDelegates can detach exactly what was attached.
        /// </summary>
        public static event GetTracerMsgHandler GetTracerMsg
        {
            add
            {
                lock (tracerLock)
                {
                    RealGetTracerMsg += value;
                    tracerDelegates.Add(value);
                }
            }
            remove
            {
                lock (tracerLock)
                {
                    RealGetTracerMsg -= value;
                    tracerDelegates.Remove(value);
                }
            }
        }
        public static event GetLoggerMsgHandler GetLoggerMsg
        {
            add
            {
                lock (loggerLock)
                {
                    RealGetLoggerMsg += value;
                    loggerDelegates.Add(value);
                }
            }
            remove
            {
                lock (loggerLock)
                {
                    RealGetLoggerMsg -= value;
                    loggerDelegates.Remove(value);
                }
            }
        }
        /// <summary>
        /// Track subscribed handlers so all can be removed in one call.
        /// </summary>
        static List<GetTracerMsgHandler> tracerDelegates = new List<GetTracerMsgHandler>();
        static List<GetLoggerMsgHandler> loggerDelegates = new List<GetLoggerMsgHandler>();
        static object tracerLock = new object();
        static object loggerLock = new object();

        /// <summary>
        /// Unsubscribes every listed handler from the private event, then empties the list, leaving
        /// tracer keys with no lookup.
        /// </summary>
        public static void RemoveAllTracerDelegates()
        {
            lock (tracerLock)
            {
                foreach (GetTracerMsgHandler f in tracerDelegates)
                {
                    RealGetTracerMsg -= f;
                }
                tracerDelegates.Clear();
            }
        }
        public static void RemoveAllLoggerDelegates()
        {
            lock (loggerLock)
            {
                foreach (GetLoggerMsgHandler f in loggerDelegates)
                {
                    RealGetLoggerMsg -= f;
                }
                loggerDelegates.Clear();
            }
        }

        /// <summary>
        /// With several handlers attached, the multicast call returns the last handler's result;
        /// with none it returns an empty string, so the formatted text is empty.
        /// </summary>
        private string _GetTracerMsg(ScopeDTracerLangMsgKey langMsgKey)
        {
            if (RealGetTracerMsg != null)
            {
                return RealGetTracerMsg(langMsgKey);
            }
            return "";
        }
        private string _GetLoggerMsg(ScopeDLoggerLangMsgKey langMsgKey)
        {
            if (RealGetLoggerMsg != null)
            {
                return RealGetLoggerMsg(langMsgKey);
            }
            return "";
        }
        private static event GetTracerMsgHandler RealGetTracerMsg;
        private static event GetLoggerMsgHandler RealGetLoggerMsg;
    }

}
