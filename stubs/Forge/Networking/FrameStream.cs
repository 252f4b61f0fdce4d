// Stand-in for Forge Networking's FrameStream (library absent): one received message, its bytes and where it came from.
namespace BeardedManStudios.Forge.Networking.Frame
{
    public class FrameStream
    {
        public BMSByte StreamData { get; set; }
        public ulong TimeStep { get; set; }
        public NetworkingPlayer Sender { get; set; }

        // Object-creation frames: the owner's player id, the create code and the metadata the creator passed.
        public uint OwnerId { get; set; }
        public int CreateCode { get; set; }
        public byte[] Metadata { get; set; }

        public FrameStream(BMSByte streamData, ulong timeStep, NetworkingPlayer sender)
        {
            StreamData = streamData;
            TimeStep = timeStep;
            Sender = sender;
        }
    }
}
