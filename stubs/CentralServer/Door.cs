// Stand-in for the video-surveillance central server's object model and API: door states.
namespace Clt.DomainResources
{
    public enum DoorLockStates
    {
        Unknown, Locked, Unlocked
    }

    public enum DoorOpenStates
    {
        Unknown, Open, Closed
    }
}
