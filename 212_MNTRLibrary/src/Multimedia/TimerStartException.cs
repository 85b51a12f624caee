/*
 * An ApplicationException subclass whose only constructor passes a message to the base.
 */
using System;

namespace Multimedia
{
    public class TimerStartException : System.ApplicationException
    {
        public TimerStartException(string message) : base(message)
        {

        }
    }
}
