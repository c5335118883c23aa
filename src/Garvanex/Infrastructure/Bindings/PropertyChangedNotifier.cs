/*
 * Implements INotifyPropertyChanged for derived classes: SetProperty stores a new value and raises
 * PropertyChanged through the overridable OnPropertyChanged only when the value differs.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Garvanex.Infrastructure.Bindings
{
    public class PropertyChangedNotifier : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged( string propertyName )
        {
            // Copying the delegate first means a handler removed on another thread between the
            // check and the call cannot leave the call on null.
            PropertyChangedEventHandler handler = PropertyChanged;
            if ( handler != null ) handler( this, new PropertyChangedEventArgs( propertyName ) );
        }

        /// <summary>
        /// Assigns and raises PropertyChanged; returns false, raising nothing, when the value is unchanged.
        /// </summary>
        protected bool SetProperty<TValue>( ref TValue field, TValue value, [CallerMemberName] string propertyName = null )
        {
            // The default comparer copes with null and uses IEquatable<T> when present, so
            // assigning an equal value, such as an equal string, raises nothing.
            if ( EqualityComparer<TValue>.Default.Equals( field, value ) )
            {
                return false;
            }
            field = value;
            OnPropertyChanged( propertyName );
            return true;
        }
    }
}
