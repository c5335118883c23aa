/*
 * Keeps an editable table of mapping rules in a binding list, tied to a parent mappings view
 * model. The create and delete commands add or remove rows. Each add, change or delete reported by
 * the list, and each call to Change, sets the tracked _isChanged flag and then calls UpdateState.
 * The reset delegate registered in the constructor clears that flag. Current and the selected
 * items are stored separately, and each raises its own event when set.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using CentralServer;
using Garvanex.Infrastructure.Annotations;
using Garvanex.Infrastructure.Bindings;
using Garvanex.Infrastructure.Bindings.Commands;
using Garvanex.Shell.Views.DetailViews.Storage;

namespace Garvanex.Shell.Views.DetailViews.DataSourceProfile
{
    public class MappingsTableViewModel : ChangeableViewModel, ISearchable, ISelectItems, ICurrent
    {
        private readonly UiBindingList<MappingsTableItem> _items;
        private MappingsTableItem _current;

        /// <summary>
        /// The flag is set from list events rather than from each field edit.
        /// </summary>
        [TrackChanges]
        [UsedImplicitly]
        private bool _isChanged;

        private IEnumerable _selectedItems;

        public BindingList<MappingsTableItem> Items
        {
            get { return _items; }
        }

        public MappingsViewModel Parent { get; private set; }

        public MappingsTableViewModel(MappingsViewModel parent)
        {
            Parent = parent;

            _items = new UiBindingList<MappingsTableItem>();
           
            DeleteCommand = new HardCommand(ExecuteDeleteCommnd, CanExecuteDeleteCommnd)
                .ApplyTo(this, x => x.DeleteCommand);
            CreateCommand = new HardCommand(ExecuteCreateCommand).ApplyTo(this, x => x.CreateCommand);

            RegisterResetChangesDelegate(() => _isChanged = false);

            // Subscribed after the commands are built, so every later list edit, including those
            // made by the commands, marks the table changed.
            Items.ListChanged += Items_ListChanged;
        }

        private void Items_ListChanged(object sender, ListChangedEventArgs e)
        {
            // Other change kinds, such as a reset or a moved item, leave the flag as it is but
            // still call UpdateState.
            if (e.ListChangedType == ListChangedType.ItemAdded ||
                e.ListChangedType == ListChangedType.ItemChanged ||
                e.ListChangedType == ListChangedType.ItemDeleted)
            {
                _isChanged = true;
            }
            UpdateState();
        }

        /// <summary>
        /// Lets callers mark the table changed for edits that the list does not report.
        /// </summary>
        public void Change()
        {
            _isChanged = true;
            UpdateState();
        }

        private bool CanExecuteDeleteCommnd()
        {
            // Delete is offered only when the current item's rule type is MappingTable, so rows
            // with other rule types cannot be removed this way.
            return _current != null &&  _current.RuleEditor.Type == PosConfigRuleFlags.MappingTable;
        }

        private void ExecuteDeleteCommnd()
        {
            _items.Remove(_current);

            UpdateState();
        }

        private void ExecuteCreateCommand()
        {
            // New rows always start as MappingTable rules, so they can be deleted again, and the
            // new row is made current.
            var item = new MappingsTableItem(new PosConfigRule { Type = PosConfigRuleFlags.MappingTable });
            _items.Add(item);
            Current = item;
            UpdateState();
        }

        public ICommand DeleteCommand { get; private set; }
        public ICommand CreateCommand { get; private set; }

        public void Search(string criteria)
        {
        }

        public IEnumerable GetSelectedItems()
        {
            // Returns an empty sequence rather than null before any selection has been set.
            return _selectedItems ?? Enumerable.Empty<MappingsTableItem>();
        }

        public void SetSelectedItems(IEnumerable items)
        {
            _selectedItems = items;
            OnSelectedItemsChanged();
        }

        public event EventHandler SelectedItemsChanged;

        public MappingsTableItem Current 
        {
            get { return _current; }
            set
            {
                // When SetField2 reports no change, CurrentChanged is not raised.
                if (!SetField2(ref _current, value))
                {
                    return;
                }
                OnCurrentChanged();
            }
        }

        object ICurrent.Current
        {
            get { return Current; }
            // The cast throws if a value of another type is set through the interface.
            set { Current = (MappingsTableItem) value; }
        }

        public event EventHandler CurrentChanged;

        protected virtual void OnCurrentChanged()
        {
            var handler = CurrentChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        protected virtual void OnSelectedItemsChanged()
        {
            var handler = SelectedItemsChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
