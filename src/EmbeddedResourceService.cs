/*
 * Reads a resource embedded in the executing assembly into a byte array sized from the stream's
 * length, filling it with a single Read call.
 */
using SytaTra.Services.Interfaces;
using System.IO;
using System.Reflection;

namespace SytaTra.Services
{
    internal sealed class EmbeddedResourceService : IEmbeddedResourceService
    {
        public byte[] Read(string resourcePath)
        {
            using Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourcePath);

            byte[] bytes = new byte[stream.Length];
            stream.Read(bytes, 0, bytes.Length);
            return bytes;
        }
    }
}
