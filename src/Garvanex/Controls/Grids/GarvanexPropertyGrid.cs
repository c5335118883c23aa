using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Drawing.Design;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Garvanex.Controls.CustomRepositoryItem;
using Garvanex.Controls.CustomRepositoryItem.Generic;
using Garvanex.Controls.UserControls;
using Garvanex.Shell;
using Garvanex.Shell.Views;

namespace Garvanex.Controls.Grids.CustomPropertyGrid
{
    /// <summary>
    /// The control that edits the property in a GarvanexPropertyGrid: CustomRepositoryItem&lt;T&gt; for a T,
    /// RepositoryItemColorEdit and RepositoryItemCheckEdit for the grid's own colour and flag editors.
    /// </summary>
    [AttributeUsage( AttributeTargets.Property )]
    public sealed class EditorControlAttribute : Attribute
    {
        /// <param name="immediate">Given as true for the editors picked from a list or a dialog; not used here.</param>
        public EditorControlAttribute( Type editorType, bool immediate = false )
        {
            EditorType = editorType;
        }

        public Type EditorType { get; private set; }
    }

    /// <summary>
    /// A property grid that honours, on its objects and on their expandable parts, [Display] (name and order),
    /// [EditorControl] and [RequiredFeature] (the property shows only while the licence holds the feature). A property
    /// edited by a picker (a GarvanexIconTextEditButton) shows the linked resource's title and takes no typed text.
    /// </summary>
    public class GarvanexPropertyGrid : PropertyGrid
    {
        private static readonly HashSet<Type> Described = new HashSet<Type>();

        public GarvanexPropertyGrid()
        {
            PropertySort = PropertySort.Categorized;
        }

        protected override void OnSelectedObjectsChanged( EventArgs e )
        {
            bool added = false;
            foreach ( var selected in SelectedObjects.Where( x => x != null ) )
            {
                added |= Describe( selected.GetType() );
            }
            base.OnSelectedObjectsChanged( e );
            if ( added ) Refresh();
        }

        private static bool Describe( Type type )
        {
            if ( !Described.Add( type ) ) return false;
            TypeDescriptor.AddProvider( new Provider( TypeDescriptor.GetProvider( type ) ), type );
            return true;
        }

        private sealed class Provider : TypeDescriptionProvider
        {
            public Provider( TypeDescriptionProvider parent ) : base( parent )
            {
            }

            public override ICustomTypeDescriptor GetTypeDescriptor( Type objectType, object instance )
            {
                return new Descriptor( base.GetTypeDescriptor( objectType, instance ) );
            }
        }

        private sealed class Descriptor : CustomTypeDescriptor
        {
            public Descriptor( ICustomTypeDescriptor parent ) : base( parent )
            {
            }

            public override PropertyDescriptorCollection GetProperties()
            {
                return GetProperties( null );
            }

            public override PropertyDescriptorCollection GetProperties( Attribute[] attributes )
            {
                var properties = base.GetProperties( attributes ).Cast<PropertyDescriptor>()
                    .Where( x => x.Attributes.OfType<RequiredFeatureAttribute>().All( f => Globals.Features.Contains( f.Feature ) ) )
                    .Select( x => new Property( x ) )
                    .OrderBy( x => x.Order )
                    .ToArray();
                foreach ( var property in properties.Where( x => x.Converter is ExpandableObjectConverter ) )
                {
                    Describe( property.PropertyType );
                }
                return new PropertyDescriptorCollection( properties );
            }
        }

        private sealed class Property : PropertyDescriptor
        {
            private readonly PropertyDescriptor _inner;
            private readonly DisplayAttribute _display;
            private readonly Type _editor;
            private readonly bool _picker;

            public Property( PropertyDescriptor inner ) : base( inner )
            {
                _inner = inner;
                _display = (DisplayAttribute)inner.Attributes[typeof( DisplayAttribute )];
                var control = ( (EditorControlAttribute)inner.Attributes[typeof( EditorControlAttribute )] )?.EditorType;
                if ( control != null && control.IsGenericType && control.GetGenericTypeDefinition() == typeof( CustomRepositoryItem<> ) )
                {
                    _editor = typeof( ControlEditor<> ).MakeGenericType( control.GetGenericArguments() );
                    _picker = typeof( GarvanexIconTextEditButton ).IsAssignableFrom( control.GetGenericArguments()[0] );
                }
            }

            public int Order
            {
                get { return _display?.GetOrder() ?? int.MaxValue; }
            }

            public override string DisplayName
            {
                get { return _display?.GetName() ?? _inner.DisplayName; }
            }

            public override Type ComponentType
            {
                get { return _inner.ComponentType; }
            }

            public override Type PropertyType
            {
                get { return _inner.PropertyType; }
            }

            /// <summary>An object that its editor control changes in place needs no setter.</summary>
            public override bool IsReadOnly
            {
                get { return _inner.IsReadOnly && _editor == null; }
            }

            public override TypeConverter Converter
            {
                get { return _picker ? new LinkedResourceConverter() : _inner.Converter; }
            }

            public override object GetEditor( Type editorBaseType )
            {
                return _editor != null && editorBaseType == typeof( UITypeEditor ) ? Activator.CreateInstance( _editor ) : _inner.GetEditor( editorBaseType );
            }

            public override object GetValue( object component )
            {
                return _inner.GetValue( component );
            }

            public override void SetValue( object component, object value )
            {
                if ( !_inner.IsReadOnly ) _inner.SetValue( component, value );
                OnValueChanged( component, EventArgs.Empty );
            }

            public override bool CanResetValue( object component )
            {
                return false;
            }

            public override void ResetValue( object component )
            {
            }

            public override bool ShouldSerializeValue( object component )
            {
                return false;
            }
        }

        /// <summary>
        /// Shows a resource id as the resource's title (none for 0) and converts no text back.
        /// </summary>
        private sealed class LinkedResourceConverter : TypeConverter
        {
            public override object ConvertTo( ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType )
            {
                if ( destinationType != typeof( string ) ) return base.ConvertTo( context, culture, value, destinationType );
                return Equals( value, 0 ) ? string.Empty : Globals.Formatters.ResourceDisplayNameFormatter.Format( null, value, culture );
            }
        }

        /// <summary>
        /// Edits the value with a T: a button editor opens its own dialog at once, any other T drops down below the
        /// property. The value is T's EditValue once T reports a change (T starts at the property's value when its
        /// EditValue can be set).
        /// </summary>
        private sealed class ControlEditor<T> : UITypeEditor where T : Control, IEditValue, new()
        {
            public override UITypeEditorEditStyle GetEditStyle( ITypeDescriptorContext context )
            {
                return typeof( GarvanexIconTextEditButton ).IsAssignableFrom( typeof( T ) ) ? UITypeEditorEditStyle.Modal : UITypeEditorEditStyle.DropDown;
            }

            public override object EditValue( ITypeDescriptorContext context, IServiceProvider provider, object value )
            {
                var service = (IWindowsFormsEditorService)provider?.GetService( typeof( IWindowsFormsEditorService ) );
                using ( var editor = new T() )
                {
                    var editValue = typeof( T ).GetProperty( "EditValue" );
                    if ( editValue.CanWrite ) editValue.SetValue( editor, value );
                    bool changed = false;
                    editor.EditValueChanged += ( s, e ) =>
                    {
                        changed = true;
                        service?.CloseDropDown();
                    };
                    var button = editor as GarvanexIconTextEditButton;
                    if ( button != null )
                        button.SimpleButton.RaiseClick();
                    else
                        service?.DropDownControl( editor );
                    return changed ? editor.EditValue : value;
                }
            }
        }
    }
}
