using System;
using System.Collections.Generic;
using System.Linq;
using CentralServer;
using Garvanex.Infrastructure.Bindings;

namespace Garvanex.Shell.Views.DetailViews
{
    public enum PageViewType
    {
        Details,
        Members,
        Permissions,
        AuditPolicy,
        CounterFilter,
        Map,
        Mappings
    }

    public class PageViewModelInfo
    {
        public PageViewModelInfo( PageViewType pageViewType )
        {
            PageViewType = pageViewType;
        }

        public PageViewType PageViewType { get; private set; }
    }

    /// <summary>
    /// The pages that an object editor offers.
    /// </summary>
    public class PageViewModelInfos : List<PageViewModelInfo>
    {
        public void Register( PageViewModelInfo info )
        {
            Add( info );
        }
    }

    public class PageViewChangedEventArgs : EventArgs
    {
        public PageViewChangedEventArgs( PageViewType pageViewType )
        {
            PageViewType = pageViewType;
        }

        public PageViewType PageViewType { get; private set; }
    }

    public class GarvanexPageViewModelStateChangedEventArgs : EventArgs
    {
        public GarvanexPageViewModelStateChangedEventArgs( IGarvanexPageViewModel page )
        {
            Page = page;
        }

        public IGarvanexPageViewModel Page { get; private set; }
    }

    /// <summary>
    /// Where a new object is created; nothing narrows it yet.
    /// </summary>
    public class ResourceContext
    {
    }

    /// <summary>
    /// A page of an object editor. A page without its own Load and Save shows its editor's view model
    /// (ParentViewModel).
    /// </summary>
    public class GarvanexPageViewModel : CommandViewModel, IGarvanexPageViewModel
    {
        public IGarvanexObjectViewModel ParentViewModel { get; private set; }

        /// <summary>
        /// Captions of the bound properties, by property name.
        /// </summary>
        public IDictionary<string, string> FieldNames { get; set; }

        public void SetParent( IGarvanexObjectViewModel viewModel )
        {
            ParentViewModel = viewModel;
        }

        public virtual void Activate()
        {
        }

        /// <summary>
        /// Tells the user the page's errors, each after its field's caption in FieldNames, or its property name.
        /// </summary>
        public void RaiseValidationError()
        {
            UpdateState();
            if ( Errors.Count == 0 ) return;
            DialogUtils.ShowError( string.Join( Environment.NewLine, Errors.Select( x =>
                ( FieldNames != null && FieldNames.ContainsKey( x.Key ) ? FieldNames[x.Key] : x.Key ) + ": " + x.Value ) ) );
        }

        public virtual void Initialize()
        {
        }

        public virtual void FillObjectRequest( ObjectRequestEx request )
        {
        }

        public virtual bool BeforeCreateUpdateRequest()
        {
            return true;
        }
    }

    /// <summary>
    /// A page that gives its editor's title: ViewTitle as typed, or, while IsAutoTitle holds, GenerateTitle().
    /// </summary>
    public class TitleProviderResourcePageViewModel : GarvanexPageViewModel, ITitleProvider
    {
        private string _viewTitle;
        private bool _isAutoTitle;

        public TitleProviderResourcePageViewModel()
        {
            RegisterProperty<TitleProviderResourcePageViewModel, string>( x => x.ViewTitle, true );
        }

        public string ViewTitle
        {
            get { return _isAutoTitle ? GenerateTitle() : _viewTitle; }
            set
            {
                // The generated title written back keeps the title generated; it is stored all the same, for when that ends.
                _isAutoTitle = _isAutoTitle && value == ViewTitle;
                SetProperty2( ref _viewTitle, value );
            }
        }

        public bool IsAutoTitle
        {
            get { return _isAutoTitle; }
            set { SetProperty2( ref _isAutoTitle, value ); }
        }

        public string Title
        {
            get { return ViewTitle; }
        }

        protected virtual string GenerateTitle()
        {
            return _viewTitle;
        }
    }
}
