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

            byte[] ba = new byte[stream.Length];
            stream.Read(ba, 0, ba.Length);
            return ba;
        }
    }
}
