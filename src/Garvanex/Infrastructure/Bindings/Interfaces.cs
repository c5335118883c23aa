/*
 * Declares the contracts and attributes that view models and views share. These are marker
 * interfaces with no members; interfaces for a current item, selected items, search, deletion and
 * dialog closing; and attributes that mark properties for change notification or change tracking.
 * Nothing here holds state or logic beyond storing an attribute's constructor argument.
 */
using System;
using System.Collections;

namespace Garvanex.Infrastructure.Bindings
{
    /// <summary>
    /// Has no members, as do ICommandViewModel and ISupportUpdate, so implementing it adds only the
    /// type relation.
    /// </summary>
    public interface IViewModel
    {
    }

    public interface ICommandViewModel : IViewModel
    {
    }

    public interface IDialogViewModel
    {
        /// <summary>
        /// Asks the dialog to close; the argument tells whether the changes were applied.
        /// </summary>
        event EventHandler<bool> CloseRequested;
    }

    public interface ISupportUpdate
    {
    }

    public interface ICurrent
    {
        object Current { get; set; }
        event EventHandler CurrentChanged;
    }

    public interface ISelectItems
    {
        /// <summary>
        /// The selection is passed as an untyped IEnumerable, so callers cast the items themselves.
        /// </summary>
        IEnumerable GetSelectedItems();
        void SetSelectedItems( IEnumerable items );
        event EventHandler SelectedItemsChanged;
    }

    public interface ISearchable
    {
        void Search( string criteria );
    }

    public interface IDeleteItems
    {
        event EventHandler<DeleteEventArgs> Deleted;
    }

    /// <summary>
    /// Carries no data, so a Deleted handler learns only that a deletion happened and who sent it.
    /// </summary>
    public class DeleteEventArgs : EventArgs
    {
    }

    [AttributeUsage( AttributeTargets.Property )]
    public sealed class NotifyPropertyChangedAttribute : Attribute
    {
        /// <summary>
        /// The flag has no default value, so every use of the attribute must state it.
        /// </summary>
        public NotifyPropertyChangedAttribute( bool notify )
        {
            Notify = notify;
        }

        public bool Notify { get; private set; }
    }

    public enum TrackChangesDetectionOptions
    {
        Default,
        KID,
        ColapseValues
    }

    [AttributeUsage( AttributeTargets.Field | AttributeTargets.Property )]
    public sealed class TrackChangesAttribute : Attribute
    {
        /// <summary>
        /// Without an argument the option is Default.
        /// </summary>
        public TrackChangesAttribute( TrackChangesDetectionOptions options = TrackChangesDetectionOptions.Default )
        {
            Options = options;
        }

        public TrackChangesDetectionOptions Options { get; private set; }
    }
}
