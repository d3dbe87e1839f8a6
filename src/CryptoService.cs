using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using SytaTra.Extensions;
using SytaTra.Services.Interfaces;
using Newtonsoft.Json;
using SytaTra.Models.Secure;
using SytaTra.Helpers;
using SytaTra.Models;

namespace SytaTra.Services
{
    public class CryptoService : ICryptoService
    {
        private readonly ISecureService _secureService;
        /// <summary>
        /// This stays empty until the first KeyExchange. GetCryptoServiceProvider treats empty or
        /// whitespace as "no exchange yet".
        /// </summary>
        private string _clientSymmetricKey = string.Empty;

        public CryptoService(ISecureService secureService)
        {
            _secureService = secureService;
        }

        /// <summary>
        /// Every KeyExchange replaces this, and it is reused as the AES IV. Guid.ToByteArray gives
        /// exactly 16 bytes, the AES block size.
        /// </summary>
        public Guid RequestId { get; private set; }

        /// <summary>
        /// First we obtain the data in a byte format to prepare it to be decrypted.
        /// Then we create the Crypto service provider with the ClientSymmetricKey,
        /// once created, we can decrypt the response.
        /// 
        /// We move the response to a memory stream, then we create a crypto stream defining
        /// that the memory stream will read the data and decrypt it using the crypto provider's decryptor.
        /// To finalize, we move the decrypted data to a string using a streamreader and we deserialize
        /// it using JsonConvert.
        /// </summary>
        public async Task<T> DecryptJsonToObject<T>(string encryptedMessageJson, Guid authorizationToken)
        {
            // Expects bare Base64; unlike the three-argument overload, surrounding quotes are not
            // stripped.
            byte[] encryptedMessageByteArray = Convert.FromBase64String(encryptedMessageJson);

            using var cryptoServiceProvider = await GetCryptoServiceProvider(authorizationToken).ConfigureAwait(false);

            using var encryptedMemoryStream = new MemoryStream(encryptedMessageByteArray);
            await using var cryptoStream = new CryptoStream(encryptedMemoryStream, cryptoServiceProvider.CreateDecryptor(), CryptoStreamMode.Read);
            using var plainTextReader = new StreamReader(cryptoStream);
            var decryptedJson = await plainTextReader.ReadToEndAsync().ConfigureAwait(false);
            cryptoStream.Close();

            return JsonConvert.DeserializeObject<T>(decryptedJson);
        }

        /// <summary>
        /// With the object to encrypt we obtain a text in a JSON format,
        /// then we convert this to a byte array.
        /// 
        /// We create the Crypto service provider using the ClientSymmetricKey,
        /// once created we move the obtained array to a memory stream.
        /// 
        /// Then we create our Crypto stream that will write the json
        /// using the encryptor provided by the crypto provider instance.
        /// 
        /// To finalize we move back the array of bytes and convert them as a base64 string.
        /// The obtained string can be sent through a web request.
        /// </summary>
        public async Task<string> EncryptObject<T>(T obj, Guid authorizationToken)
        {
            var plainJson = JsonConvert.SerializeObject(obj);
            var plainJsonBytes = Encoding.UTF8.GetBytes(plainJson);

            using var cryptoServiceProvider = await GetCryptoServiceProvider(authorizationToken).ConfigureAwait(false);
            
            using var memoryStream = new MemoryStream();
            await using var cryptoStream = new CryptoStream(memoryStream, cryptoServiceProvider.CreateEncryptor(), CryptoStreamMode.Write);
            cryptoStream.Write(plainJsonBytes, 0, plainJsonBytes.Length);
            // Close must come before ToArray because it flushes the final padded block.
            // MemoryStream.ToArray still works after the stream is closed.
            cryptoStream.Close();

            var encryptedMessageByteArray = memoryStream.ToArray();
            return Convert.ToBase64String(encryptedMessageByteArray);
        }



        private async Task<AesCryptoServiceProvider> GetCryptoServiceProvider(Guid authorizationToken)
        {
            // Only the first call exchanges keys; later calls reuse the stored key and RequestId.
            if (string.IsNullOrWhiteSpace(_clientSymmetricKey))
            {
                await KeyExchange(authorizationToken).ConfigureAwait(false);
            }

            // The hex key must decode to 16, 24 or 32 bytes for AES to accept it. The IV uses
            // Guid's byte layout, whose first three fields are little-endian, so the other side
            // must build the same bytes to decrypt.
            return new AesCryptoServiceProvider
            {
                Key = _clientSymmetricKey.HexToByteArray(),
                IV = RequestId.ToByteArray(),
                Mode = CipherMode.CBC,
                // In .NET, the PKCS#5 and PKCS#7 paddings are exactly the same.
                Padding = PaddingMode.PKCS7
            };
        }

        public async Task<Guid> KeyExchange(Guid authorizationToken)
        {
            // A fresh key pair is made for each exchange. Its private half is never stored, only
            // the derived secret.
            var keyService = new Helpers.ECDiffieHellmanCng();

            // Convert binary public key to hex string so that we can send it over HTTP request
            var clientPublicKey = keyService.GetPublicKeyBytesForSecureAPI().AsHexString();

            // A new RequestId is set before the call so the server receives the same id this
            // instance will use as the IV.
            RequestId = Guid.NewGuid();
            var response = await _secureService.KeyExchange(new KeyExchangeParams
            {
                RequestId = RequestId,
                AuthorizationToken = authorizationToken,
                ClientPublicKey = clientPublicKey
            }).ConfigureAwait(false);

            // Convert hex string server public key to binary
            var publicKey = response.Key.HexToByteArray();

            // Create shared secret key from client private key and server public, in binary
            var sharedSecret = keyService.GenerateSharedSecretSecureAPI(publicKey);

            // Convert binary shared key into hex for future processing in SDK as a crypto key
            _clientSymmetricKey = sharedSecret.AsHexString();

            return RequestId;
        }

        /// <summary>
        /// This never starts an exchange, so KeyExchange must already have run. Its key is paired
        /// with the given requestId as the IV.
        /// </summary>
        public async Task<T> DecryptJsonToObject<T>(Guid requestId, string encryptedMessageJson)
        {
            return await DecryptJsonToObject<T>(_clientSymmetricKey, requestId, encryptedMessageJson);
        }

        public async Task<T> DecryptJsonToObject<T>(string serverPrivateKeyHex, Guid requestId, string encryptedMessageJson)
        {
            // Quotes are removed so a body returned as a JSON string literal still decodes; '"'
            // never occurs in Base64.
            byte[] encryptedMessageByteArray = Convert.FromBase64String(encryptedMessageJson.Replace("\"", ""));

            using var cryptoServiceProvider = new AesCryptoServiceProvider
            {
                Key = serverPrivateKeyHex.HexToByteArray(),
                IV = requestId.ToByteArray(),
                Mode = CipherMode.CBC,
                // In.NET, the PKCS#5 and PKCS#7 paddings are exactly the same.
                Padding = PaddingMode.PKCS7
            };

            using var encryptedMemoryStream = new MemoryStream(encryptedMessageByteArray);
            await using var cryptoStream = new CryptoStream(encryptedMemoryStream, cryptoServiceProvider.CreateDecryptor(), CryptoStreamMode.Read);
            using var plainTextReader = new StreamReader(cryptoStream);
            var decryptedJson = await plainTextReader.ReadToEndAsync().ConfigureAwait(false);
            cryptoStream.Close();

            return JsonConvert.DeserializeObject<T>(decryptedJson);
        }
    }
}
