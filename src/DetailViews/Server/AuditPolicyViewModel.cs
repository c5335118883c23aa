/*
 * Edits a server's audit policy: which event types are audited and how many days and records are
 * kept. Load clones the resource and takes the Policies object either from the parent's shared
 * Objects or from the response. It then rebuilds Events and a sorted snapshot of the original
 * types with list-change events suspended, sets both limits and resets change tracking.
 * Events_ListChanged compares the sorted list against that snapshot to flag edits. Save writes
 * events and limits back into the policy and adds it to the update request unless it is already
 * there.
 */
using CentralServer;
using CentralServer.Audit;
using Garvanex.Data;
using Garvanex.Infrastructure;
using Garvanex.Infrastructure.Annotations;
using Garvanex.Infrastructure.Bindings;
using Garvanex.Infrastructure.Utililities;
using Garvanex.Infrastructure.Validation;
using Garvanex.Shell.Properties;
using Garvanex.Shell.Views.DetailViews.Shared.Audit;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Garvanex.Shell.Views.DetailViews.Server
{
    public class AuditPolicyViewModel : GarvanexPageViewModel, ICSObjectPageViewModel, IEventFilterViewModel
    {
        public AuditPolicyViewModel()
        {
            Classes = new List<EventClass>
                      {
                          EventClass.Configuration,
                          EventClass.Security,
                          EventClass.UserActivity,
                          EventClass.SystemInformation
                      };
            Events = new BindingList<EventType>();
            Events.ListChanged += Events_ListChanged;
            // Zero is accepted for MaxDays; the upper bound is int.MaxValue.
            AddValidationRule(() => MaxDays, () => this,
                              x => ValidationHelpers.IsInRange(x.MaxDays, 0, int.MaxValue),
                              x => string.Format(Resources.Validation_FieldValueMustBeInRangeFormat, 0, int.MaxValue));
            AddValidationRule(() => MaxRecords, () => this,
                              x => ValidationHelpers.IsInRange(x.MaxRecords, ServerAuditPolicy.LimitMinRecordsToHold, ServerAuditPolicy.LimitMaxRecordsToHold),
                              x => string.Format(Resources.Validation_FieldValueMustBeInRangeFormat, ServerAuditPolicy.LimitMinRecordsToHold, ServerAuditPolicy.LimitMaxRecordsToHold));
        }

		/// <summary>
		/// Only Events_ListChanged writes this, so edits to the event list, which is not a property
		/// here, are still marked as changes.
		/// </summary>
		[TrackChanges]
		[UsedImplicitly]
        private bool _isChanged;

        /// <summary>
        /// This stays false until Load finds a Policies object in the parent's list or the
        /// response.
        /// </summary>
        public bool HasPolicies => _policies != null;

        private int _maxDays;
        [TrackChanges]
        public int MaxDays
        {
            get { return _maxDays; }
            set { SetProperty2(ref _maxDays, value); }
        }

        private int _maxRecords;
        [TrackChanges]
        public int MaxRecords
        {
            get { return _maxRecords; }
            set { SetProperty2(ref _maxRecords, value); }
        }

        public void Load(ICSObject resource, ObjectResult response)
        {
            // Save compares its argument by reference with this clone, not with the resource that
            // was passed in.
            _resource = (CentralServer.Server)((System.ICloneable)resource).Clone();
            // SingleOrDefault throws if the parent holds more than one Policies object.
            Policies policies = (Policies)ParentViewModel.Objects.SingleOrDefault(x => x.ObjectType == ObjectType.Policies);
            if (policies != null)
            {
                _policies = policies;
            }
            else if (response != null)
            {
                _policies = response.GetCsObjects<Policies>().FirstOrDefault();
                if (_policies != null)
                {
                    // Adding the object to the shared list lets later loads reuse this same
                    // instance instead of taking another one from a response.
                    ParentViewModel.Objects.Add(_policies);
                }
            }
            // Suspension keeps Events_ListChanged from running while the list is rebuilt. On the
            // first Load, _originalEventTypes is still null when Clear runs.
            using (this.Events.SuspendListChangedEvents(true))
            {
                Events.Clear();
                _originalEventTypes = new List<EventType>();
                if (_policies != null)
                {//audit
                    var auditPolicy = _policies.GetAuditPolicy();
                    foreach (var eventType in auditPolicy.Events)
                    {
                        // The snapshot keeps every listed type, including duplicates and types
                        // missing from EventInfoMap, while Events keeps only unique mapped ones.
                        _originalEventTypes.Add(eventType);
                        if (Events.Contains(eventType) == false)
                            if (AuditEventHelpers.EventInfoMap.ContainsKey(eventType))
                            {
                                Events.Add(eventType);
                            }
                    }
                    // Sorting makes the comparison in Events_ListChanged ignore order.
                    _originalEventTypes = _originalEventTypes.OrderBy(x => x).ToList();

                    MaxDays = auditPolicy.MaxDaysToHold;
                    MaxRecords = auditPolicy.MaxRecordsToHold;
                }
            }
            // The reset follows the MaxDays and MaxRecords assignments, so loaded values do not
            // count as user edits.
            ResetChanges();            
            UpdateState();
        }

        public void Save(ICSObject resource, UpdateRequest request)
        {
            // Nothing is written when the stored clone itself is passed in.
            if (ReferenceEquals(resource, _resource))
            {
                return;
            }
            if (_policies != null)
            {
                var auditPolicy = _policies.GetAuditPolicy();
                auditPolicy.Events.Clear();
                foreach (var eventType in Events)
                    auditPolicy.Events.Add(eventType);

                auditPolicy.MaxDaysToHold = MaxDays;
                auditPolicy.MaxRecordsToHold = MaxRecords;
                _policies.SetAuditPolicy(auditPolicy);
                // The lookup is by reference, so if another page sharing this Policies instance
                // already added it, it is not added twice.
                var requestObject = request.UpdateRequestObjects.FirstOrDefault(x => ReferenceEquals(x.CSObject, _policies));
                if (requestObject == null)
                {
                    request.UpdateRequestObjects.Add(_policies.ToUpdateRequestObject());
                }
            }            
        }

        public IList<EventClass> Classes { get; private set; }
        public BindingList<EventType> Events { get; private set; }
        public bool ShowClasses => true;

        private List<EventType> _originalEventTypes;

        private void Events_ListChanged(object sender, ListChangedEventArgs e)
        {
            // For example, a snapshot of [1,3] and Events of [3,1] sort equal, so nothing is
            // flagged; removing 3 leaves [1], so the page is flagged as changed.
            _isChanged = _originalEventTypes.SequenceEqual(Events.OrderBy(x => x)) == false;
            UpdateState();
        }

        private CentralServer.Policies _policies;

        private CentralServer.Server _resource;

        /// <summary>
        /// This explicit implementation forwards to the base class's IsValid.
        /// </summary>
        bool IGarvanexPageViewModel.IsValid => IsValid;
    }
}
