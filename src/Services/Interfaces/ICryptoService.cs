/*
 * Declares async encryption of an object to a string and decryption of JSON messages to typed
 * objects, plus a RequestId and a KeyExchange that turns an authorization token into a Guid.
 */
using System;
using System.Threading.Tasks;

namespace SytaTra.Services.Interfaces
{
    public interface ICryptoService
    {
        Guid RequestId { get; }
        Task<Guid> KeyExchange(Guid authorizationToken);
        Task<string> EncryptObject<T>(T obj, Guid authorizationToken);
        Task<T> DecryptJsonToObject<T>(string encryptedMessageJson, Guid authorizationToken);
        Task<T> DecryptJsonToObject<T>(Guid requestId, string encryptedMessageJson);
        Task<T> DecryptJsonToObject<T>(string serverPrivateKeyHex, Guid requestId, string encryptedMessageJson);
    }
}
