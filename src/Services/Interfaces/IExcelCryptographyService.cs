/*
 * Declares writing byte data to a file path under a password.
 */
namespace SytaTra.Services.Interfaces
{
    public interface IExcelCryptographyService
    {
        void SaveAs(byte[] data, string filePath, string password);
    }
}
