using System.IO;

namespace AssemblyLoading
{
    internal static class ResourceDecoder
    {
        // Resources ship in plain form: nothing to decode, the stream's bytes are returned as they are.
        internal static byte[] DecodeWithFallback(long key, Stream stream)
        {
            // A missing resource yields a null stream, which throws here. The caller's stream is
            // not disposed.
            using (MemoryStream memoryStream = new MemoryStream())
            {
                stream.CopyTo(memoryStream);
                return memoryStream.ToArray();
            }
        }
    }
}
