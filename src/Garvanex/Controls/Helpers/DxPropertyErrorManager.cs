using System;
using System.Linq;
using System.Windows.Forms;
using Garvanex.Infrastructure.Utililities;

namespace Garvanex.Controls.Helpers
{
    /// <summary>
    /// Shows, beside every control of the owner bound to DataSource, the validation error of the bound property.
    /// </summary>
    public class DxPropertyErrorManager : ErrorProvider
    {
        private readonly Control _owner;
        private IErrorSource _source;

        public DxPropertyErrorManager( Control owner )
        {
            _owner = owner;
            BlinkStyle = ErrorBlinkStyle.NeverBlink;
        }

        public new object DataSource
        {
            get { return _source; }
            set
            {
                if ( _source != null ) _source.ErrorsChanged -= ShowErrors;
                _source = value as IErrorSource;
                if ( _source != null ) _source.ErrorsChanged += ShowErrors;
                ShowErrors( null, null );
            }
        }

        private void ShowErrors( object sender, EventArgs e )
        {
            ShowErrors( _owner );
        }

        private void ShowErrors( Control parent )
        {
            foreach ( Control control in parent.Controls )
            {
                // A control bound more than once (its value and Enabled) shows the first error among its bindings.
                string error = null;
                foreach ( Binding binding in control.DataBindings.Cast<Binding>().Where( x => x.DataSource == _source ) )
                {
                    string member = binding.BindingMemberInfo.BindingMember;
                    // A title page edits its Title as ViewTitle, and its rule may name either.
                    error = error ?? _source.GetError( member.Split( '.' ).First() ) ?? _source.GetError( binding.BindingMemberInfo.BindingField ) ??
                                     _source.GetError( member == "ViewTitle" ? "Title" : null );
                    SetError( control, error ?? string.Empty );
                }
                ShowErrors( control );
            }
        }

        protected override void Dispose( bool disposing )
        {
            DataSource = null;
            base.Dispose( disposing );
        }
    }
}
