namespace Garvanex.Shell.Types
{
    using Garvanex.Controls;

    /// <summary>Built-in icons of the map items by the number of their "_&lt;n&gt;" id.</summary>
    public enum OIcon
    {
        Links_Default = 16,
        SharedLayouts_Default = (int)UiBitmap.Layout
    }
}
