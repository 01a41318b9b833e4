/*
 * Processes an unhandled exception passed to Process.
 */
using System;

namespace CarControl
{
    public interface IUnhandledExceptionBehavior
    {
        void Process(Exception exception);
    }
}
