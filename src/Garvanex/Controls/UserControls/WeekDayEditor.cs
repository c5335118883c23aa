/*
 * Edits a set of weekdays as seven check boxes, shown Monday first. Value converts between the
 * ticked boxes and the WeekDays flags: each box's Tag holds its DayOfWeek, and each flag's bit is
 * 1 shifted by that day's number. The two static helpers do this conversion in both directions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace Garvanex.Controls.UserControls
{
    /// <summary>
    /// Sunday is bit 0 (value 1) and Saturday is bit 6 (value 64), which matches the DayOfWeek
    /// numbering.
    /// </summary>
    [Flags]
    public enum WeekDays
    {
        None = 0,
        Sunday = 1 << DayOfWeek.Sunday,
        Monday = 1 << DayOfWeek.Monday,
        Tuesday = 1 << DayOfWeek.Tuesday,
        Wednesday = 1 << DayOfWeek.Wednesday,
        Thursday = 1 << DayOfWeek.Thursday,
        Friday = 1 << DayOfWeek.Friday,
        Saturday = 1 << DayOfWeek.Saturday
    }

    /// <summary>
    /// A check box for each day of the week; Value holds the ticked days.
    /// </summary>
    public class WeekDayEditor : FlowLayoutPanel
    {
        private readonly CheckBox[] _days;

        public WeekDayEditor()
        {
            AutoSize = true;
            WrapContents = false;
            // (x + 1) % 7 turns 0…6 into Monday…Saturday, then 6 into 0 (Sunday), so Sunday comes
            // last. The names come from the current culture.
            _days = Enumerable.Range( 0, 7 ).Select( x => (DayOfWeek)( ( x + 1 ) % 7 ) )
                              .Select( x => new CheckBox { Text = CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedDayName( x ), Tag = x, AutoSize = true } )
                              .ToArray();
            foreach ( CheckBox day in _days )
            {
                // Setting Value raises ValueChanged once for each box whose state actually
                // changes, and not at all if nothing changes.
                day.CheckedChanged += ( s, e ) =>
                {
                    EventHandler handler = ValueChanged;
                    if ( handler != null ) handler( this, EventArgs.Empty );
                };
                Controls.Add( day );
            }
        }

        public event EventHandler ValueChanged;

        public WeekDays Value
        {
            get { return ToWeekDays( _days.Where( x => x.Checked ).Select( x => (DayOfWeek)x.Tag ) ); }
            set
            {
                var days = new HashSet<DayOfWeek>( ToDaysOfWeek( value ) );
                foreach ( CheckBox day in _days ) day.Checked = days.Contains( (DayOfWeek)day.Tag );
            }
        }

        public static WeekDays ToWeekDays( IEnumerable<DayOfWeek> days )
        {
            // For example, Monday and Wednesday give 2 | 8 = 10. A duplicated day sets the same
            // bit again, with no effect.
            return days.Aggregate( WeekDays.None, ( result, x ) => result | (WeekDays)( 1 << (int)x ) );
        }

        public static IEnumerable<DayOfWeek> ToDaysOfWeek( WeekDays days )
        {
            // The result is in Sunday-first order. Bits above Saturday's are ignored.
            return Enum.GetValues( typeof( DayOfWeek ) ).Cast<DayOfWeek>().Where( x => ( days & (WeekDays)( 1 << (int)x ) ) != 0 );
        }
    }
}
