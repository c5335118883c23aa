/*
 * Gives view models change tracking. Each tracked getter has a snapshot, stored at the same index
 * in a parallel baseline list. IsChanged compares the current snapshots with the baseline, then
 * asks any tracked value that is itself an IChangeable, then the registered delegates.
 * ResetChanges resets the child models and delegates, takes new snapshots and calls UpdateState.
 * UpdateState raises StateChanged and re-announces the registered property names, and the
 * SetField2/SetProperty2 setters call it after every real change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using Garvanex.Infrastructure.Utililities;

namespace Garvanex.Infrastructure.Bindings
{
    /// <summary>
    /// Tracks changes of the fields and properties marked [TrackChanges] and of those registered with
    /// TrackChanges(...): ResetChanges takes their values as the baseline, IsChanged compares with it.
    /// </summary>
    public class ChangeableViewModel : PropertyChangedNotifier, IChangeable
    {
        /// <summary>
        /// _trackedGetters and _baseline must stay the same length and order, because IsChanged
        /// pairs them by index.
        /// </summary>
        private readonly List<Func<object>> _trackedGetters = new List<Func<object>>();
        private readonly List<object> _baseline = new List<object>();
        private readonly List<Func<bool>> _isChangedDelegates = new List<Func<bool>>();
        private readonly List<Action> _resetChangesDelegates = new List<Action>();
        private readonly List<string> _stateProperties = new List<string>();

        public ChangeableViewModel()
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            // This runs in the base constructor, after derived field initializers but before
            // derived constructor bodies. Values set in those bodies count as changes until
            // ResetChanges is called.
            for ( Type type = GetType(); type != null && type != typeof( ChangeableViewModel ); type = type.BaseType )
            {
                foreach ( MemberInfo member in type.GetFields( flags ).Cast<MemberInfo>().Concat( type.GetProperties( flags ) )
                                                   .Where( x => x.IsDefined( typeof( TrackChangesAttribute ), true ) ) )
                {
                    var field = member as FieldInfo;
                    var property = member as PropertyInfo;
                    Track( () => field != null ? field.GetValue( this ) : property.GetValue( this, null ) );
                }
            }
        }

        public event EventHandler StateChanged;

        public bool RaiseEmptyPropertyChanged { get; set; }

        public virtual bool IsChanged
        {
            get
            {
                // The snapshots are compared with object.Equals. A boxed value type compares by
                // value, while other objects compare by reference unless their class overrides
                // Equals.
                if ( _trackedGetters.Select( x => Snapshot( x() ) ).Where( ( x, i ) => !Equals( x, _baseline[i] ) ).Any() )
                {
                    return true;
                }
                return _trackedGetters.Select( x => x() ).OfType<IChangeable>().Any( x => x.IsChanged ) || _isChangedDelegates.Any( x => x() );
            }
        }

        public virtual void ResetChanges()
        {
            // Children are reset before the baseline is rebuilt. UpdateState comes last, so
            // listeners already see IsChanged as false.
            foreach ( IChangeable changeable in _trackedGetters.Select( x => x() ).OfType<IChangeable>() )
            {
                changeable.ResetChanges();
            }
            foreach ( Action reset in _resetChangesDelegates )
            {
                reset();
            }
            _baseline.Clear();
            _baseline.AddRange( _trackedGetters.Select( x => Snapshot( x() ) ) );
            UpdateState();
        }

        private static object Snapshot( object value )
        {
            // A tracked sub-model reports its own changes; its reference is the baseline.
            var list = value as System.Collections.IEnumerable;
            return list != null && !( value is string ) ? string.Join( "\u0001", list.Cast<object>() ) : value;
        }

        /// <summary>
        /// Tracks the value from now on: its current value is its baseline.
        /// </summary>
        protected void TrackChanges<T>( Func<T> getter )
        {
            Track( () => getter() );
        }

        private void Track( Func<object> getter )
        {
            _trackedGetters.Add( getter );
            // The baseline is the value at the moment of registration, not at the last
            // ResetChanges.
            _baseline.Add( Snapshot( getter() ) );
        }

        protected void RegisterGetIsChangedDelegate( Func<bool> isChanged, int order = 0 )
        {
            _isChangedDelegates.Add( isChanged );
        }

        protected void RegisterResetChangesDelegate( Action reset )
        {
            _resetChangesDelegates.Add( reset );
        }

        /// <summary>
        /// The property is re-announced (PropertyChanged) by every UpdateState.
        /// </summary>
        protected void RegisterProperty<TModel, TProperty>( Expression<Func<TModel, TProperty>> property, bool raiseOnUpdateState )
        {
            string name = ReflectionHelpers.GetPropertyName( property );
            if ( raiseOnUpdateState )
            {
                _stateProperties.Add( name );
            }
        }

        public void UpdateState()
        {
            // The order is StateChanged first, then an empty-name PropertyChanged when
            // RaiseEmptyPropertyChanged is set, then each registered name.
            OnStateChanged();
            if ( RaiseEmptyPropertyChanged )
            {
                OnPropertyChanged( string.Empty );
            }
            foreach ( string name in _stateProperties )
            {
                OnPropertyChanged( name );
            }
        }

        protected virtual void OnStateChanged()
        {
            EventHandler handler = StateChanged;
            if ( handler != null ) handler( this, EventArgs.Empty );
        }

        protected bool SetField<TValue>( ref TValue field, TValue value, [CallerMemberName] string propertyName = null )
        {
            return SetProperty( ref field, value, propertyName );
        }

        /// <summary>
        /// Like SetField, and a change also updates the state (StateChanged, validation, commands).
        /// </summary>
        protected bool SetField2<TValue>( ref TValue field, TValue value, [CallerMemberName] string propertyName = null )
        {
            // UpdateState runs only when SetProperty reports that the value changed.
            if ( !SetProperty( ref field, value, propertyName ) )
            {
                return false;
            }
            UpdateState();
            return true;
        }

        protected void SetProperty2<TValue>( ref TValue field, TValue value, [CallerMemberName] string propertyName = null )
        {
            SetField2( ref field, value, propertyName );
        }

        protected void SetProperty2<TValue>( Func<TValue> get, Action<TValue> set, TValue value, [CallerMemberName] string propertyName = null )
        {
            // Nothing is set or raised when the default comparer finds the values equal. Otherwise
            // the value is set, then PropertyChanged is raised, then the state is updated.
            if ( EqualityComparer<TValue>.Default.Equals( get(), value ) )
            {
                return;
            }
            set( value );
            OnPropertyChanged( propertyName );
            UpdateState();
        }
    }
}
