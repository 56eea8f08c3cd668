/*
 * Contract for refreshing the stored location, with a callback run on completion.
 */
using System;

namespace Veldenor.WhereWasI.Logic
{
    public interface ILocationUpdater
    {
        void UpdateLocation(Action completedHandler);
    }
}
