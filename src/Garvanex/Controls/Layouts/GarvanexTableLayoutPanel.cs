/*
 * An empty TableLayoutPanel subclass that adds no behaviour of its own.
 */
using System.Windows.Forms;

namespace Garvanex.Controls.Layouts
{
    public class GarvanexTableLayoutPanel : TableLayoutPanel
    {
    }
}
