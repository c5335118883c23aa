// Stand-in for the DevExpress WinForms editors (DevExpress can't be had here): only the types and members that the
// program names, each a thin layer over plain Windows Forms.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    /// <summary>
    /// A text box whose EditValue is its text; EditValueChanged follows TextChanged.
    /// </summary>
    public class TextEdit : TextBox
    {
        public event EventHandler EditValueChanged;

        [Bindable( true )]
        public object EditValue
        {
            get { return Text; }
            set { Text = value == null ? string.Empty : Convert.ToString( value ); }
        }

        protected override void OnTextChanged( EventArgs e )
        {
            base.OnTextChanged( e );
            EventHandler handler = EditValueChanged;
            if ( handler != null ) handler( this, EventArgs.Empty );
        }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItem : ISupportInitialize
    {
        public bool ReadOnly { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
    }

    /// <summary>
    /// Marks a colour property for the property grid's colour editor.
    /// </summary>
    public class RepositoryItemColorEdit : RepositoryItem
    {
    }

    /// <summary>
    /// Marks a flag property for the property grid's check box.
    /// </summary>
    public class RepositoryItemCheckEdit : RepositoryItem
    {
    }
}
