/*
 * Adds property validation and sub-model aggregation to ChangeableViewModel. Rules are stored as
 * closures keyed by property name. Validate runs them into a fresh error map, swaps it in and
 * raises ErrorsChanged only when the map differs, and also validates every registered sub-model. A
 * sub-model's StateChanged calls this model's UpdateState, and OnStateChanged validates before
 * passing on. IsChanged and ResetChanges extend over the sub-models.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Garvanex.Infrastructure.Utililities;

namespace Garvanex.Infrastructure.Bindings
{
    /// <summary>
    /// Validation rules per property; errors are recomputed by Validate and on every state update.
    /// Sub-models take part in validation, change tracking and state.
    /// </summary>
    public class ValidatableViewModel : ChangeableViewModel, IErrorSource
    {
        /// <summary>
        /// Each entry holds a property name, a check that returns true when valid, and a message
        /// factory; the order in which rules are added decides which rule reports first for a
        /// property.
        /// </summary>
        private readonly List<Tuple<string, Func<bool>, Func<string>>> _rules = new List<Tuple<string, Func<bool>, Func<string>>>();
        private readonly List<ValidatableViewModel> _subModels = new List<ValidatableViewModel>();
        private Dictionary<string, string> _errors = new Dictionary<string, string>();

        public event EventHandler ErrorsChanged;

        public bool IsValid
        {
            // Reading it revalidates, so a read may raise ErrorsChanged.
            get { return Validate(); }
        }

        /// <summary>
        /// The errors of the last validation, by property name.
        /// </summary>
        protected IDictionary<string, string> Errors => _errors;

        public string GetError( string propertyName )
        {
            string error;
            // A null name is looked up as the empty string; a name with no entry gives null.
            return _errors.TryGetValue( propertyName ?? string.Empty, out error ) ? error : null;
        }

        public bool Validate()
        {
            var errors = new Dictionary<string, string>();
            // Where is evaluated lazily, so errors grows during the loop: once a property has a
            // message, its later rules are not even run. Two failing rules on the same property
            // give only the first one's message.
            foreach ( var rule in _rules.Where( x => !errors.ContainsKey( x.Item1 ) && !x.Item2() ) )
            {
                errors[rule.Item1] = rule.Item3();
            }
            // x.Validate() is called first so that every sub-model validates even after one has
            // failed; their errors stay in the sub-models, not in this map.
            bool subModelsValid = _subModels.Aggregate( true, ( valid, x ) => x.Validate() && valid );
            // Comparing key-sorted pairs ignores dictionary order, so an unchanged set of errors
            // raises no event.
            if ( !errors.OrderBy( x => x.Key ).SequenceEqual( _errors.OrderBy( x => x.Key ) ) )
            {
                _errors = errors;
                EventHandler handler = ErrorsChanged;
                if ( handler != null ) handler( this, EventArgs.Empty );
            }
            return errors.Count == 0 && subModelsValid;
        }

        public void AddValidationRule<TModel, TProperty>( Expression<Func<TProperty>> property, Func<TModel> model,
                                                          Func<TModel, bool> rule, Func<TModel, string> message )
        {
            // model is called on each check, so the rule sees the model's current value rather
            // than the one at registration.
            _rules.Add( Tuple.Create( ReflectionHelpers.GetPropertyName( property ), (Func<bool>)( () => rule( model() ) ),
                                      (Func<string>)( () => message( model() ) ) ) );
        }

        public override bool IsChanged
        {
            get { return base.IsChanged || _subModels.Any( x => x.IsChanged ); }
        }

        public override void ResetChanges()
        {
            // Sub-models are reset before the base state.
            _subModels.ForEach( x => x.ResetChanges() );
            base.ResetChanges();
        }

        protected override void OnStateChanged()
        {
            // Errors are brought up to date before handlers of the state change run.
            Validate();
            base.OnStateChanged();
        }

        protected void RegisterSubModel<T>( Expression<Func<T>> property ) where T : ValidatableViewModel
        {
            // The expression is evaluated once, so a sub-model put into the property later is not
            // registered.
            AddSubModel( property.Compile()() );
        }

        private void AddSubModel( ValidatableViewModel subModel )
        {
            _subModels.Add( subModel );
            subModel.StateChanged += ( s, e ) => UpdateState();
        }

        /// <summary>
        /// Sets a property (its setter may be private) to the sub-model and registers it.
        /// </summary>
        public static void AssignSubmodel<TViewModel, TSubmodel>( TViewModel viewModel, Expression<Func<TViewModel, TSubmodel>> property, TSubmodel submodel )
            where TViewModel : ValidatableViewModel
        {
            // NonPublic also finds a property that is itself non-public.
            PropertyInfo info = typeof( TViewModel ).GetProperty( ReflectionHelpers.GetPropertyName( property ),
                                                                 BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic );
            info.SetValue( viewModel, submodel, null );
            // The cast goes through object because TSubmodel has no constraint; the submodel must
            // be a ValidatableViewModel at run time.
            viewModel.AddSubModel( (ValidatableViewModel)(object)submodel );
        }
    }
}
