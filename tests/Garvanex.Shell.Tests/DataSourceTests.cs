/*
 * Covers the mappings page of a data-source profile, whose rules are either filters or
 * mapping-table rules. The first two facts use the page view model alone, loaded with a clean
 * change state; the rest open the profile's editor view on a stored profile, change the mappings,
 * apply, and reopen a fresh view through Open to read back what the server kept.
 */
using System.Linq;
using System.Windows.Forms;
using CentralServer;
using Garvanex.Controls.Controls;
using Garvanex.Infrastructure.Bindings;
using Garvanex.Shell.Views.DetailViews;
using Garvanex.Shell.Views.DetailViews.DataSourceProfile;
using Xunit;

namespace Garvanex.Shell.Tests
{
    public class DataSourceTests
    {
        /// <summary>
        /// One rule of each kind: the filter comes first, the mapping-table rule second.
        /// </summary>
        private static DataSourceProfile Profile()
        {
            return new DataSourceProfile
            {
                Title = "POS",
                Rules =
                {
                    new PosConfigRule { Type = PosConfigRuleFlags.Filter, Value = "filter" },
                    new PosConfigRule { Type = PosConfigRuleFlags.MappingTable, Value = "table" }
                }
            };
        }

        private static MappingsViewModel Loaded( DataSourceProfile profile )
        {
            var page = new MappingsViewModel();
            page.Load( profile, new ObjectResult() );
            // Clears the change state left by loading so each test measures only its own edits.
            page.ResetChanges();
            return page;
        }

        /// <summary>
        /// Selects the one rule of the given kind and runs delete on it; Single throws unless that
        /// kind is present exactly once.
        /// </summary>
        private static void Delete( MappingsTableViewModel table, PosConfigRuleFlags type )
        {
            table.Current = table.Items.Single( x => x.RuleEditor.Type == type );
            table.DeleteCommand.Execute( null );
        }

        [Fact]
        public void DeleteIsAllowedOnlyOnMappingTableRulesAndMarksTheProfileChanged()
        {
            MappingsViewModel page = Loaded( Profile() );

            // Deleting the filter does nothing: both rules remain and the page stays unchanged.
            Delete( page.Table, PosConfigRuleFlags.Filter );

            Assert.Equal( 2, page.Table.Items.Count );
            Assert.False( page.IsChanged );

            // Deleting the mapping-table rule removes it, leaves the filter and marks the page
            // changed until ResetChanges.
            Delete( page.Table, PosConfigRuleFlags.MappingTable );

            Assert.Equal( "filter", page.Table.Items.Single().RuleEditor.Value );
            Assert.True( page.IsChanged );

            page.ResetChanges();

            Assert.False( page.IsChanged );
        }

        [Fact]
        public void ReorderingIsNoChange()
        {
            // Reversing the rules through Reset puts the mapping-table rule first yet reports no
            // change, so rule order is not compared.
            MappingsViewModel page = Loaded( Profile() );

            ( (UiBindingList<MappingsTableItem>)page.Table.Items ).Reset( page.Table.Items.Reverse().ToList() );

            Assert.Equal( "table", page.Table.Items[0].RuleEditor.Value );
            Assert.False( page.IsChanged );
        }

        private static MappingsViewModel Open( int id, out IGarvanexObjectViewModel editor )
        {
            var view = new DataSourceProfileView();
            // The page is fetched before the object is loaded, and the returned view model then
            // reflects the object loaded afterward.
            var page = (MappingsViewModel)( (GarvanexXtraView)view.ShowPage( PageViewType.Mappings ) ).ViewModel;
            editor = view.ObjectViewModel;
            editor.LoadObject( id );
            return page;
        }

        [Fact]
        public void DeletingAMappingTableRuleInTheEditorRemovesItFromTheServer()
        {
            int id = Session.Start().Add( Profile() );
            IGarvanexObjectViewModel editor;
            MappingsViewModel page = Open( id, out editor );

            Delete( page.Table, PosConfigRuleFlags.MappingTable );
            // The removal alone must enable Apply; saving then sends it to the server.
            Assert.True( editor.ApplyCommand.CanExecute( null ) );
            Assert.True( editor.ApplyChanges( false ) );

            Assert.Equal( new[] { "filter" }, Open( id, out editor ).Table.Items.Select( x => x.RuleEditor.Value ) );
        }

        [Fact]
        public void ARuleAddedInTheEditorIsSavedAsAMappingTableRule()
        {
            int id = Session.Start().Add( Profile() );
            IGarvanexObjectViewModel editor;
            MappingsViewModel page = Open( id, out editor );

            // The new rule gets only a value here; reopening shows it was saved as a mapping-table
            // rule.
            page.Table.CreateCommand.Execute( null );
            page.Table.Current.RuleEditor.Value = "A=1";
            Assert.True( editor.ApplyChanges( false ) );

            Assert.Equal( PosConfigRuleFlags.MappingTable, Open( id, out editor ).Table.Items.Single( x => x.RuleEditor.Value == "A=1" ).RuleEditor.Type );
        }

        [Fact]
        public void AValueEditedInTheGridIsSaved()
        {
            int id = Session.Start().Add( Profile() );
            var view = new DataSourceProfileView();
            view.ObjectViewModel.LoadObject( id );
            // Unlike Open, this shows the view in its editor dialog before fetching the page, and
            // edits a cell of the page's single DataGridView instead of the view model.
            new ObjectEditorForm( view ).Show();

            // Row 0 is the filter rule, so its value becomes "edited" while the mapping-table rule
            // keeps "table".
            UserTests.Descendants( view.ShowPage( PageViewType.Mappings ) ).OfType<DataGridView>().Single().Rows[0].Cells["Value"].Value = "edited";
            Assert.True( view.ObjectViewModel.ApplyCommand.CanExecute( null ) );
            Assert.True( view.ObjectViewModel.ApplyChanges( false ) );

            IGarvanexObjectViewModel editor;
            Assert.Equal( new[] { "edited", "table" }, Open( id, out editor ).Table.Items.Select( x => x.RuleEditor.Value ) );
        }
    }
}
