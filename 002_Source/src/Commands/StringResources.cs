/*
 * Loads an embedded resource once, decodes it into a byte table, and reads length-prefixed UTF-16
 * strings from that table by byte offset.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace DotTool.Commands
{
    internal class StringResources
    {
        internal static readonly byte[] StringData;

        /// <summary>
        /// Runs once before first use: the resource name is stored Base64-encoded, turned back into
        /// UTF-8 text, and the opened stream is passed to ResourceStreamReader.Decode.
        /// </summary>
        static StringResources()
        {
            if (StringData == null)
            {
                string resourceName = "RE9ULVRvb2wk";
                byte[] nameBytes = Convert.FromBase64String(resourceName);
                resourceName = Encoding.UTF8.GetString(nameBytes, 0, nameBytes.Length);
                Stream resourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
                StringData = ResourceStreamReader.Decode(97L, resourceStream);
            }
        }

        /// <summary>
        /// The prefix gives the length in bytes. A lead byte below 0x80 is the length itself; a
        /// lead of the form 10xxxxxx adds one byte for a 14-bit length; otherwise three more bytes
        /// give a 30-bit length. For example, bytes 0x81 0x04 give (0x01 &lt;&lt; 8) | 0x04 = 260
        /// bytes, which reads as 130 UTF-16 characters.
        /// </summary>
        internal static string ReadString(int offset)
        {
            int length;
            int lead = StringData[offset];
            if ((lead & 0x80) == 0)
            {
                length = lead;
                offset++;
            }
            else if ((lead & 0x40) == 0)
            {
                length = (lead & 0x7F) << 8;
                length |= StringData[offset + 1];
                offset += 2;
            }
            else
            {
                length = (lead & 0x3F) << 24;
                length |= StringData[offset + 1] << 16;
                length |= StringData[offset + 2] << 8;
                length |= StringData[offset + 3];
                offset += 4;
            }

            // A zero length returns an empty string without reading past the prefix.
            if (length < 1)
                return string.Empty;

            string value = Encoding.Unicode.GetString(StringData, offset, length);
            // Interning returns one shared instance per distinct text, so repeated reads of the
            // same offset yield the same reference.
            return string.Intern(value);
        }
    }
}
