/*
 * Declares callbacks that turn a logger or tracer message key into its display text.
 */
using PelreLin.DranoVel.Communication.ScopeProtocol.Logger;
using PelreLin.DranoVel.Communication.ScopeProtocol.Tracer;

namespace PelreLin.DranoVel.Communication.ScopeProtocol
{
    public delegate string GetLoggerMsgHandler(ScopeDLoggerLangMsgKey langMsgKey);

    public delegate string GetTracerMsgHandler(ScopeDTracerLangMsgKey langMsgKey);
}
