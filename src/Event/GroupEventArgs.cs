/*
 * Carries the result of an asynchronous call to its handler: an error flag with message and
 * exception, a caller state object and the raw response text.
 */
using System;

namespace PeopleGroup.Event
{
    public class GroupEventArgs : System.EventArgs
    {
        public bool IsError { get; internal set; }
        public string ErrorMessage { get; internal set; }
        public Exception Error { get; internal set; }

        public object UserState { get; set; }

        public string Response { get; set; }
    }
}
