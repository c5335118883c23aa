namespace Garvanex.Data
{
    /// <summary>
    /// Licensed features; the values are the licence's feature codes.
    /// </summary>
    public enum Feature
    {
        Folders = 1, Dvrr, DeviceSources, DataArchives, Maps, FailoverClusters, Layouts, VideoWalls, Preferences,
        TextureData, Reports, AccessControlDevices, Events, MailServer, OpcServer, Organization, Tracking
    }
}
