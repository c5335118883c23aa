/*
 * Contracts and helpers shared by the table views. ITableItem carries the flags that filtering and
 * selection set on each row. SearchingEventArgs collects one text function per searchable field.
 * SearchHelpers matches search terms against those texts. TableFilter pairs a caption with a row
 * predicate and reports its state through IsActive, IsEnabled and Text, which the view binds to a
 * checkbox.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Garvanex.Infrastructure.Bindings;
using Garvanex.Infrastructure.Bindings.Commands;

namespace Garvanex.Shell.Views.TableViews
{
    public interface ITableItem
    {
        bool IsSelected { get; set; }
        bool IsVisible { get; set; }
    }

    public interface ITableViewModel : ICurrent, ISelectItems, ISearchable
    {
        ObservableCollection<UserAction> Actions { get; }
        ICommand ItemDefaultCommand { get; }
        bool IsEnabled { get; set; }
        void Refresh();
        event EventHandler FilterChanged;
    }

    public class TableViewContext
    {
        public TableViewContext()
        {
            Path = new List<string>();
        }

        public IList<string> Path { get; private set; }
    }

    public class SearchingEventArgs : EventArgs
    {
        public SearchingEventArgs()
        {
            SearchDelegates = new List<Func<object, string>>();
        }

        /// <summary>
        /// Each delegate gives one searchable text of a row.
        /// </summary>
        public IList<Func<object, string>> SearchDelegates { get; private set; }
    }

    /// <summary>
    /// A row is visible only when each term is found somewhere among its texts. For example, terms
    /// "cam" and "2" match a row whose texts are "Camera 12" and "Channel". An empty term list
    /// makes every row with texts match, and null texts are skipped.
    /// </summary>
    public static class SearchHelpers
    {
        /// <summary>
        /// True when every term occurs, ignoring case, in one of the row's texts; a row with no texts matches nothing.
        /// </summary>
        public static bool GetIsVisibleAll( IList<string> data, string[] terms )
        {
            return data != null && terms.All( term => data.Any( x => x != null && x.IndexOf( term, StringComparison.CurrentCultureIgnoreCase ) >= 0 ) );
        }
    }

    /// <summary>
    /// A filter that, while active, shows only the rows that match its predicate; its text carries the count.
    /// </summary>
    public class TableFilter<T> : PropertyChangedNotifier where T : class, ITableItem
    {
        private readonly Func<T, bool> _predicate;
        private bool _isActive;
        private bool _isEnabled;
        private string _text;

        public TableFilter( string caption, Func<T, bool> predicate )
        {
            Caption = caption;
            _predicate = predicate;
        }

        public string Caption { get; private set; }

        public bool IsActive
        {
            get { return _isActive; }
            set { SetProperty( ref _isActive, value ); }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { SetProperty( ref _isEnabled, value ); }
        }

        public string Text
        {
            get { return _text; }
            set { SetProperty( ref _text, value ); }
        }

        /// <summary>
        /// Showing and counting use the same predicate, so the count in the caption is the number
        /// of rows that activating the filter would show.
        /// </summary>
        public bool GetIsItemVisible( T item )
        {
            return _predicate( item );
        }

        public bool GetIsItemCounted( T item )
        {
            return _predicate( item );
        }

        /// <summary>
        /// For example, the caption Doors with a count of 3 gives "Doors (3)".
        /// </summary>
        public string ComposeText( int count )
        {
            return string.Format( "{0} ({1})", Caption, count );
        }
    }
}
