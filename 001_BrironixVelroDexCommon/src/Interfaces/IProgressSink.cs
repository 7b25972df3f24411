/*
 * Declares a progress receiver with settable Maximum, Value and Details, read-only Status and
 * decimal Progress, and a Cancel event.
 */
using Brironix.VelroDex.Common.Objects.Enumerations;
using System;

namespace Brironix.VelroDex.Common.Interfaces
{
    public interface IProgressSink
    {
        event EventHandler Cancel;

        ProgressStatus Status { get; }

        decimal Progress { get; }

        int Maximum { get; set; }

        int Value { get; set; }

        string Details { get; set; }
    }
}
