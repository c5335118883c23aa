/*
 * Builds the audit journal table from the session's audit records, reversed and, for the user
 * table, limited to records with a user. The columns feed both the grid and the CSV export, so
 * their order sets the file's field order. One filter per event type lets the rows be narrowed.
 * The two table views differ only in the flag they pass.
 */
using System;
using System.IO;
using System.Linq;
using CentralServer;
using CentralServer.Audit;
using Garvanex.Data;
using Garvanex.Shell.Views.DetailViews.Shared.Audit;
using Garvanex.Shell.Properties;

namespace Garvanex.Shell.Views.TableViews.Audit
{
    /// <summary>
    /// The server's audit records, newest first: every record (server events) or those of users (user activity),
    /// with a filter for each event type. Its export writes the visible rows to a CSV file.
    /// </summary>
    public class AuditJournalViewModel : ReadOnlyTableViewModel<AuditRecord>
    {
        /// <summary>
        /// With users set, records whose UserId is 0 (server events) are dropped before the
        /// sequence is reversed.
        /// </summary>
        public AuditJournalViewModel( bool users )
            : base( s => s.GetAuditRecords().Where( x => !users || x.UserId != 0 ).Reverse() )
        {
            AddColumn( Resources.AuditJournal_Time_Column, x => x.Time );
            // The server column exists only in the server events table, so the two tables have
            // different column sets.
            if ( !users )
            {
                AddColumn( Resources.Monitoring_Server_Column, x => x.ServerTitle );
            }
            AddColumn( Resources.Monitoring_User_Column, x => x.UserTitle );
            AddColumn( Resources.AuditJournal_Event_Column, x => AuditEventHelpers.EventInfoMap[x.EventType].Text );
            AddColumn( Resources.AuditJournal_Object_Column, x => x.ObjectTitle );
            // Records on no object (ObjectId 0) get an empty kind.
            AddColumn( Resources.TableView_Kind_Column, x => x.ObjectId == 0 ? null : new CsObjectInfo( x.ObjectType.ToCSObjectTypes() ).Name );
            foreach ( EventType type in Enum.GetValues( typeof( EventType ) ) )
            {
                // Each filter keeps its own type, because every foreach iteration has a fresh loop
                // variable.
                Filters.Add( new TableFilter<TableRow<AuditRecord>>( AuditEventHelpers.EventInfoMap[type].Text, x => x.Value.EventType == type ) );
            }
            Actions.Add( CreateExportToCsvAction() );
        }

        /// <summary>A header row, then a line for each visible row; a field holding a comma, quote or line break is quoted.</summary>
        protected override void OnExportToCsv( ExportToCsvEventArgs eventArgs )
        {
            base.OnExportToCsv( eventArgs );
            // The header holds the column captions; each visible row then gives one value per
            // column, in the same order.
            var lines = new[] { Columns.Select( x => x.Item1 ) }
                .Concat( Items.Where( x => x.IsVisible ).Select( row => Columns.Select( x => Text( x.Item2( row.Value ) ) ) ) );
            try
            {
                // For example, Door "A", east is written as "Door ""A"", east" with the
                // surrounding quotes.
                File.WriteAllLines( eventArgs.Path, lines.Select( line => string.Join( ",", line.Select( x =>
                    x.IndexOfAny( new[] { ',', '"', '\r', '\n' } ) < 0 ? x : "\"" + x.Replace( "\"", "\"\"" ) + "\"" ) ) ) );
            }
            catch ( Exception e )
            {
                // A write failure, such as a locked file, shows an error dialog instead of
                // propagating.
                DialogUtils.ShowError( e.Message );
            }
        }
    }
}

namespace Garvanex.Shell.Views.TableViews.Audit.AuditJournalServers
{
    public class AuditJournalServersTableView : ReadOnlyTableView<AuditRecord>
    {
        public AuditJournalServersTableView() : base( new AuditJournalViewModel( false ) )
        {
        }
    }
}

namespace Garvanex.Shell.Views.TableViews.Audit.AuditJournalUsers
{
    public class AuditJournalUsersTableView : ReadOnlyTableView<AuditRecord>
    {
        public AuditJournalUsersTableView() : base( new AuditJournalViewModel( true ) )
        {
        }
    }
}
