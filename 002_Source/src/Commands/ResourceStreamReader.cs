using System.IO;

namespace DotTool.Commands
{
    internal static class ResourceStreamReader
    {
        // The resource ships in plain form: the stream's bytes are the string data as they are.
        internal static byte[] Decode(long key, Stream stream)
        {
            var data = new MemoryStream();
            stream.CopyTo(data);
            return data.ToArray();
        }
    }
}
