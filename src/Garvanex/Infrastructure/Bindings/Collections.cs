using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Garvanex.Infrastructure.Bindings
{
    public class UiBindingList<T> : BindingList<T>
    {
        /// <summary>
        /// Replaces the content with one Reset notification (none while notifications are suspended).
        /// </summary>
        public void Reset( IEnumerable<T> items )
        {
            bool raise = RaiseListChangedEvents;
            RaiseListChangedEvents = false;
            ClearItems();
            foreach ( T item in items )
            {
                Add( item );
            }
            RaiseListChangedEvents = raise;
            if ( raise )
            {
                ResetBindings();
            }
        }
    }

    /// <summary>
    /// Clear removes the items one by one, so listeners see a Remove for each and never a Reset.
    /// </summary>
    public class NonResetableObservableCollection<T> : ObservableCollection<T>
    {
        protected override void ClearItems()
        {
            while ( Count > 0 )
            {
                RemoveAt( Count - 1 );
            }
        }
    }
}
