// Stand-in for ISPrism (the maker's framework): EditableObjectCollectionVM, written for this project from its callers.
using System;
using System.Collections.ObjectModel;

namespace ISPrism.ViewModel.Common.Wrappers
{
    /// <summary>
    /// A list of editable rows that raises <see cref="ItemEndEdit"/> when the edit of one of its
    /// <see cref="EditableObjectVM"/> items ends (e.g. a DataGrid row is committed). Items are
    /// followed as they are added, replaced, removed and cleared.
    /// </summary>
    public class EditableObjectCollectionVM<T> : ObservableCollection<T>
    {
        public delegate void ItemEndEditEventHandler(T item);

        public event ItemEndEditEventHandler ItemEndEdit;

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            hook(item);
        }

        protected override void SetItem(int index, T item)
        {
            unhook(this[index]);
            base.SetItem(index, item);
            hook(item);
        }

        protected override void RemoveItem(int index)
        {
            unhook(this[index]);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (T item in this)
            {
                unhook(item);
            }
            base.ClearItems();
        }

        private void hook(T item)
        {
            EditableObjectVM editable = item as EditableObjectVM;
            if (editable != null)
            {
                editable.EditEnded += item_EditEnded;
            }
        }

        private void unhook(T item)
        {
            EditableObjectVM editable = item as EditableObjectVM;
            if (editable != null)
            {
                editable.EditEnded -= item_EditEnded;
            }
        }

        private void item_EditEnded(object sender, EventArgs e)
        {
            ItemEndEditEventHandler handler = ItemEndEdit;
            if (handler != null)
            {
                handler((T)sender);
            }
        }
    }
}
