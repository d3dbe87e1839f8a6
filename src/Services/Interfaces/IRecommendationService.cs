/*
 * Declares the club recommendation calls: sessions that are created, read and listed, a
 * recommendation made for a session from a GamerInput, and lookups of clubs, brands, images,
 * optimals and the latest publication. Every member takes an authorization token first and, last,
 * a CancellationToken that defaults to none.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ClubRecommendationAlgorithm.Models;
using SytaTra.Models.ClubRecommendation;

namespace SytaTra.Services.Interfaces
{
    public interface IRecommendationService
    {
        Task<Guid> CreateSessionAsync(Guid authorizationToken, CancellationToken cancellationToken = default);
        Task<ClubRecommendationResponse> CreateClubRecommendationAsync(Guid authorizationToken, Guid sessionGuid, GamerInput gamerInput, CancellationToken cancellationToken = default);
        Task<SessionModel> GetSessionAsync(Guid authorizationToken, Guid sessionGuid, CancellationToken cancellationToken = default);
        /// <summary>
        /// The caller pages through sessions itself, with a limit that defaults to 10 and a
        /// nullable offset; ListSessionsAutoPagingAsync takes neither.
        /// </summary>
        Task<IEnumerable<SessionModel>> ListSessionsAsync(Guid authorizationToken, int limit = 10, int? offset = null, CancellationToken cancellationToken = default);
        /// <summary>
        /// Returns an IAsyncEnumerable rather than a Task, so callers read it with await foreach.
        /// </summary>
        IAsyncEnumerable<SessionModel> ListSessionsAutoPagingAsync(Guid authorizationToken, CancellationToken cancellationToken = default);
        Task<IEnumerable<ClubModel>> SearchClubsAsync(Guid authorizationToken, SearchClubsRequest request, CancellationToken cancellationToken = default);
        Task<IEnumerable<ClubBrandModel>> GetClubBrandsAsync(Guid authorizationToken, CancellationToken cancellationToken = default);
        Task<IEnumerable<ClubBrandImageModel>> GetClubBrandImagesAsync(Guid authorizationToken, string clubBrandName, CancellationToken cancellationToken = default);
        Task<IEnumerable<ClubImageModel>> GetClubImagesAsync(Guid authorizationToken, string clubReferenceId, CancellationToken cancellationToken = default);
        Task<IEnumerable<OptimalModel>> GetOptimalsAsync(Guid authorizationToken, double headSpeedMs, double angleOfAttackDeg, CancellationToken cancellationToken = default);
        Task<PublicationResponse> GetLatestPublicationAsync(Guid authorizationToken, CancellationToken cancellationToken = default);
    }
}
