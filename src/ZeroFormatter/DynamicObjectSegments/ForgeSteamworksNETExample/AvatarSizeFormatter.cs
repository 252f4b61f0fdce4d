/*
 * Writes the AvatarSize enum as its int value in a fixed four-byte slot and reads it back by
 * casting that int, reporting 4 bytes through both GetLength and byteSize.
 */
#pragma warning disable 108

namespace ZeroFormatter.DynamicObjectSegments.ForgeSteamworksNETExample
{
    public class AvatarSizeFormatter<TTypeResolver> : global::ZeroFormatter.Formatters.Formatter<TTypeResolver, global::ForgeSteamworksNETExample.AvatarSize>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {
        public override int? GetLength()
        {
            return 4;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::ForgeSteamworksNETExample.AvatarSize value)
        {
            return global::ZeroFormatter.Internal.BinaryUtil.WriteInt32(ref bytes, offset, (int)value);
        }

        public override global::ForgeSteamworksNETExample.AvatarSize Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            byteSize = 4;
            // Any int read here is cast without checking that AvatarSize names it.
            return (global::ForgeSteamworksNETExample.AvatarSize)global::ZeroFormatter.Internal.BinaryUtil.ReadInt32(ref bytes, offset);
        }
    }
}
