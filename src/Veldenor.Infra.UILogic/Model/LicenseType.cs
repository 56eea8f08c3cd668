/*
 * The license states the licensing service reports: free, trial or paid.
 */
using System;

namespace Veldenor.Infra.UILogic.Model
{
    [Flags]
    public enum LicenseType
    {
        Free,
        Trial,
        Paid
    }
}
