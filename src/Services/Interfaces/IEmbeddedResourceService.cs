/*
 * Declares reading a resource, named by a path string, as bytes.
 */
namespace SytaTra.Services.Interfaces
{
    public interface IEmbeddedResourceService
    {
        byte[] Read(string resourcePath);
    }
}
