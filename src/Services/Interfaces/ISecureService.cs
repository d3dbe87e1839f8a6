/*
 * Declares one async key exchange from KeyExchangeParams to a KeyExchangeResult.
 */
using System.Threading.Tasks;
using SytaTra.Models.Secure;

namespace SytaTra.Services.Interfaces
{
    public interface ISecureService
    {
        Task<KeyExchangeResult> KeyExchange(KeyExchangeParams keyExchangeParams);
    }
}
