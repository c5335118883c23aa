/*
 * Lays out the mail server's fields top to bottom on the details panel and binds each one to the
 * view model once ViewModelBinding supplies it. Text fields are GarvanexTextBox controls with a
 * caption, and the security mode is a combo box over MailServerSecurityMode. The two password
 * fields are masked and enabled only while IsSetPassword is true. A DxPropertyErrorManager over
 * the view model shows validation errors.
 */
using System;
using System.Windows.Forms;
using CentralServer;
using Garvanex.Controls.Helpers;
using Garvanex.Controls.UserControls;
using Garvanex.Shell.Properties;

namespace Garvanex.Shell.Views.DetailViews.MailServer
{
    /// <summary>
    /// The mail server's fields, with their validation errors beside them.
    /// </summary>
    public class MailServerDetailView : DetailPageView
    {
        public MailServerDetailView()
        {
            ViewModelBinding += ( s, e ) => Bind( (MailServerDetailViewModel)ViewModel );
        }

        private void Bind( MailServerDetailViewModel viewModel )
        {
            // Fields appear in the order they are added, because Add stacks each one below the one
            // before it.
            ControlBindings.AddBinding( Field( Resources.MailServerDetailView_Title ).TextEdit, x => x.EditValue, viewModel, x => x.ViewTitle );
            ControlBindings.AddBinding( Field( Resources.MailServerDetailView_Host ).TextEdit, x => x.EditValue, viewModel, x => x.Host );
            ControlBindings.AddBinding( Field( Resources.MailServerDetailView_Port ).TextEdit, x => x.EditValue, viewModel, x => x.Port );
            var securityMode = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, DataSource = Enum.GetValues( typeof( MailServerSecurityMode ) ), Dock = DockStyle.Top };
            Add( new Label { Text = Resources.MailServerDetailView_SecurityMode, Dock = DockStyle.Top } );
            Add( securityMode );
            // This is the combo box's only binding, which the handler below reaches as
            // DataBindings[0].
            ControlBindings.AddBinding( securityMode, x => x.SelectedItem, viewModel, x => x.SecurityMode );
            // SelectedItem announces no change that the binding hears.
            securityMode.SelectedIndexChanged += ( s, e ) => securityMode.DataBindings[0].WriteValue();
            ControlBindings.AddBinding( Field( Resources.MailServerDetailView_Username ).TextEdit, x => x.EditValue, viewModel, x => x.Username );
            var setPassword = new CheckBox { Text = Resources.MailServerDetailView_SetPassword, Dock = DockStyle.Top };
            Add( setPassword );
            ControlBindings.AddBinding( setPassword, x => x.Checked, viewModel, x => x.IsSetPassword );
            GarvanexTextBox password = Field( Resources.MailServerDetailView_Password );
            password.TextEdit.UseSystemPasswordChar = true;
            ControlBindings.AddBinding( password.TextEdit, x => x.EditValue, viewModel, x => x.Password );
            // Both password fields take Enabled from IsSetPassword, so they accept input only
            // while the checkbox is checked.
            ControlBindings.AddBinding( password.TextEdit, x => x.Enabled, viewModel, x => x.IsSetPassword );
            GarvanexTextBox password2 = Field( Resources.MailServerDetailView_Password2 );
            password2.TextEdit.UseSystemPasswordChar = true;
            ControlBindings.AddBinding( password2.TextEdit, x => x.EditValue, viewModel, x => x.Password2 );
            ControlBindings.AddBinding( password2.TextEdit, x => x.Enabled, viewModel, x => x.IsSetPassword );
            ControlBindings.AddBinding( Field( Resources.MailServerDetailView_Sender ).TextEdit, x => x.EditValue, viewModel, x => x.Sender );
            ControlBindings.AddBinding( Field( Resources.MailServerDetailView_AggregationCount ).TextEdit, x => x.EditValue, viewModel, x => x.AggregationCount );
            ControlBindings.AddBinding( Field( Resources.MailServerDetailView_AggregationTime ).TextEdit, x => x.EditValue, viewModel, x => x.AggregationTime );
            // Registered with ControlBindings, the error manager reads errors from the view model
            // for the controls on this view.
            ControlBindings.Register( new DxPropertyErrorManager( this ) { DataSource = viewModel } );
            // Load writes the fields without announcing each: the controls read them all again on its state update.
            viewModel.RaiseEmptyPropertyChanged = true;
        }

        private GarvanexTextBox Field( string caption )
        {
            var field = new GarvanexTextBox { Caption = caption, Dock = DockStyle.Top };
            Add( field );
            return field;
        }

        /// <summary>
        /// Docked at the top, each added field goes below the ones before it.
        /// </summary>
        private void Add( Control control )
        {
            Panel.Controls.Add( control );
            // BringToFront moves the control to the front of the z-order, and top docking lays
            // that control out last, so it lands below the ones added before it. Without this
            // step, each new control would sit above the earlier ones.
            control.BringToFront();
        }
    }
}
