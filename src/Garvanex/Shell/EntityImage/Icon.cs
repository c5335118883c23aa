namespace Garvanex.Shell.EntityImage
{
    /// <summary>Built-in icons by the number of their "_&lt;n&gt;" id.</summary>
    public static class Icon
    {
        public const int Camera = 9;
    }
}
