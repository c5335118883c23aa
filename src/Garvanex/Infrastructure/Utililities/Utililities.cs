/*
 * Provides small shared helpers: the change and error contracts that view models implement, a
 * counter-based busy flag whose Lock scope undoes itself on Dispose, member-name extraction from
 * lambda expressions, hash combining, and formatting through an ICustomFormatter.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;

namespace Garvanex.Infrastructure.Utililities
{
    public interface IChangeable
    {
        bool IsChanged { get; }
        void ResetChanges();
    }

    public interface IErrorSource
    {
        /// <summary>
        /// The validation error of the property, or null.
        /// </summary>
        string GetError( string propertyName );
        event EventHandler ErrorsChanged;
    }

    /// <summary>
    /// A re-entrant busy flag: IsBusy holds while any Lock() scope is open.
    /// </summary>
    public class SimpleMonitor
    {
        private int _count;

        public bool IsBusy
        {
            get { return _count > 0; }
        }

        public IDisposable Lock()
        {
            // Interlocked keeps the count right when scopes open and close on different threads;
            // two open scopes give a count of 2.
            Interlocked.Increment( ref _count );
            return new Scope( () => Interlocked.Decrement( ref _count ) );
        }

        public sealed class Scope : IDisposable
        {
            private Action _dispose;

            public Scope( Action dispose )
            {
                _dispose = dispose;
            }

            public void Dispose()
            {
                // Exchange hands the action to just one caller, so disposing a scope twice
                // decrements only once.
                Action dispose = Interlocked.Exchange( ref _dispose, null );
                if ( dispose != null ) dispose();
            }
        }
    }

    public static class ReflectionHelpers
    {
        public static string GetPropertyName<TModel, TProperty>( Expression<Func<TModel, TProperty>> property )
        {
            return GetMemberName( property.Body );
        }

        public static string GetPropertyName<TProperty>( Expression<Func<TProperty>> property )
        {
            return GetMemberName( property.Body );
        }

        private static string GetMemberName( Expression body )
        {
            var unary = body as UnaryExpression;
            // A Convert node, which boxing a value type into an object result adds, is unwrapped
            // first; () => Count yields "Count". A body that is not a member access fails the
            // cast.
            return ( (MemberExpression)( unary != null ? unary.Operand : body ) ).Member.Name;
        }
    }

    public static class HashHelper
    {
        public static int GetHashCode( params object[] values )
        {
            // Starts at 17 and folds in each value as hash*31 plus its hash, wrapping on overflow,
            // with null counting as 0. For hashes 1 and 2: 17*31+1 = 528, then 528*31+2 = 16370.
            return values.Aggregate( 17, ( hash, x ) => unchecked( hash * 31 + ( x == null ? 0 : x.GetHashCode() ) ) );
        }
    }

    public static class FormatHelpers
    {
        public static string FormatWith<T>( this T value, ICustomFormatter formatter, string format = null )
        {
            // The formatter gets no format provider.
            return formatter.Format( format, value, null );
        }
    }
}
