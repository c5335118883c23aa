using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq.Expressions;
using System.Windows.Forms;
using Garvanex.Infrastructure.Bindings.Commands;

namespace Garvanex.Controls.Controls
{
    /// <summary>
    /// A view over a view model: ViewModelBinding is raised once the view is loaded and has a view model,
    /// ViewModelUnbinding before the view model is replaced, and the bindings made through ControlBindings are
    /// removed then.
    /// </summary>
    public class GarvanexXtraView : UserControl
    {
        private readonly ControlBindings _controlBindings = new ControlBindings();
        private object _viewModel;
        private bool _isBound;

        public Type ViewModelType { get; set; }

        public event EventHandler ViewModelBinding;
        public event EventHandler ViewModelUnbinding;

        public ControlBindings ControlBindings
        {
            get { return _controlBindings; }
        }

        public virtual object ViewModel
        {
            get { return _viewModel; }
            set
            {
                if ( _isBound )
                {
                    Raise( ViewModelUnbinding );
                    _controlBindings.Clear();
                    _isBound = false;
                }
                _viewModel = value;
                if ( Created ) Bind();
            }
        }

        protected override void OnLoad( EventArgs e )
        {
            base.OnLoad( e );
            Bind();
        }

        private void Bind()
        {
            if ( _isBound || _viewModel == null ) return;
            _isBound = true;
            Raise( ViewModelBinding );
        }

        private void Raise( EventHandler handler )
        {
            if ( handler != null ) handler( this, EventArgs.Empty );
        }
    }
}

namespace Garvanex.Controls
{
    /// <summary>
    /// Two-way bindings between control properties and view-model properties (a path such as x.A.B is followed),
    /// and commands on buttons.
    /// </summary>
    public class ControlBindings
    {
        private readonly List<System.Action> _unbind = new List<System.Action>();

        public void AddBinding<TControl, TControlValue, TSource, TSourceValue>( TControl control, Expression<Func<TControl, TControlValue>> controlMember,
                                                                                TSource source, Expression<Func<TSource, TSourceValue>> sourceMember,
                                                                                DataSourceUpdateMode mode = DataSourceUpdateMode.OnPropertyChanged )
            where TControl : Control
        {
            string path = Path( sourceMember.Body );
            var binding = new Binding( Path( controlMember.Body ), source, path, true, mode );
            // While the control writes (Parse to BindingComplete), it is not read back: a partial entry stays as typed.
            // Mono's constructor drops formattingEnabled, without which no BindingComplete is raised.
            binding.FormattingEnabled = true;
            bool writing = false;
            binding.BindingComplete += ( s, e ) => writing = false;
            // Text that does not convert to the property's type leaves the property as it is.
            binding.Parse += ( s, e ) =>
            {
                writing = true;
                if ( e.Value == null || e.DesiredType.IsInstanceOfType( e.Value ) ) return;
                try
                {
                    e.Value = TypeDescriptor.GetConverter( e.DesiredType ).ConvertFrom( null, CultureInfo.CurrentCulture, e.Value );
                }
                catch ( Exception )
                {
                    e.Value = GetValue( source, path );
                }
            };
            control.DataBindings.Add( binding );
            _unbind.Add( () => control.DataBindings.Remove( binding ) );
            // Mono's Binding doesn't follow INotifyPropertyChanged: the control reads the changed value here, also when
            // an object on the path (x.A of x.A.B) announces its own property.
            object target = source;
            foreach ( string name in path.Split( '.' ) )
            {
                var notifier = target as INotifyPropertyChanged;
                if ( notifier == null ) return;
                PropertyChangedEventHandler changed = ( s, e ) =>
                {
                    if ( !writing && ( string.IsNullOrEmpty( e.PropertyName ) || e.PropertyName == name ) ) binding.ReadValue();
                };
                notifier.PropertyChanged += changed;
                _unbind.Add( () => notifier.PropertyChanged -= changed );
                target = target.GetType().GetProperty( name ).GetValue( target, null );
            }
        }

        private static object GetValue( object source, string path )
        {
            foreach ( string name in path.Split( '.' ) )
            {
                source = source.GetType().GetProperty( name ).GetValue( source, null );
            }
            return source;
        }

        /// <summary>
        /// The button runs the command and is enabled while the command can execute.
        /// </summary>
        public void AddCommandBinding( Control button, ICommand command )
        {
            EventHandler click = ( s, e ) => command.Execute( null );
            EventHandler update = ( s, e ) => button.Enabled = command.CanExecute( null );
            button.Click += click;
            command.CanExecuteChanged += update;
            update( null, null );
            _unbind.Add( () =>
            {
                button.Click -= click;
                command.CanExecuteChanged -= update;
            } );
        }

        public void Register( IDisposable binding )
        {
            _unbind.Add( binding.Dispose );
        }

        public void Clear()
        {
            _unbind.ForEach( x => x() );
            _unbind.Clear();
        }

        private static string Path( Expression body )
        {
            var unary = body as UnaryExpression;
            var member = (MemberExpression)( unary != null ? unary.Operand : body );
            return member.Expression is MemberExpression ? Path( member.Expression ) + "." + member.Member.Name : member.Member.Name;
        }
    }
}
