using System;
using System.ComponentModel;
using Garvanex.Infrastructure.Utililities;

namespace Garvanex.Shell.Views
{
    public static partial class Helpers
    {
        /// <summary>
        /// No ListChanged event fires while the scope is open; with recurse, one Reset fires when it closes.
        /// A nested scope leaves the events to the outer one.
        /// </summary>
        public static IDisposable SuspendListChangedEvents<T>( this BindingList<T> list, bool recurse = true )
        {
            bool raise = list.RaiseListChangedEvents;
            list.RaiseListChangedEvents = false;
            return new SimpleMonitor.Scope( () =>
            {
                list.RaiseListChangedEvents = raise;
                if ( raise && recurse )
                {
                    list.ResetBindings();
                }
            } );
        }
    }
}
