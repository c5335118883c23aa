using CentralServer.Audit;

namespace Garvanex.Data.AuditRecords
{
    public static class AuditEventNames
    {
        public static string Get(EventType type)
        {
            return Properties.Resources.ResourceManager.GetString("AuditEventType_" + type) ?? type.ToString();
        }
    }
}
