// Replacement for the maker's channel library: the message the MagiCreate editor exchanges.
namespace BelviLixGroup.WcfAPI.MagiCreate
{
    public class MessageParams
    {
        public string QpdFile { get; set; }
        public MessageStatus Status { get; set; }
    }
}
