/*
 * Declares async session calls in two groups. The first holds play and plain sessions, driven by
 * parameter objects. The second holds pro sessions and shots, each taking an authorization token
 * and an optional CancellationToken.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using SytaTra.Models.Sessions;
using SytaTra.Models.Sessions.Pro;

namespace SytaTra.Services.Interfaces
{
    public interface ISessionService
    {
        Task<StartPlaySessionResult> StartPlaySessionAsync(StartPlaySessionParams startPlaySessionParams);
        Task EndPlaySessionAsync(EndPlaySessionParams endPlaySessionParams);
        Task<StartSessionResult> StartSessionAsync(StartSessionParams startSessionParams);
        /// <summary>
        /// Unlike StartSessionAsync, which gives a StartSessionResult, ending a session yields a
        /// plain string.
        /// </summary>
        Task<string> EndSessionAsync(EndSessionParams endSessionParams);
        Task DeleteSessionAsync(DeleteSessionParams sessionDeleteModel);
        Task<GetUserSessionsResult> GetUserSessionsAsync(Guid authorizationToken);
        Task<GetSessionCountResult> GetSessionCountAsync(GetSessionCountParams getSessionCountParams);
        /// <summary>
        /// Both pro creators return a Guid of the kind that GetProSessionAsync and GetProShotAsync
        /// take.
        /// </summary>
        Task<Guid> CreateProSessionAsync(Guid authorizationToken, CreateSessionRequest request, CancellationToken cancellationToken = default);
        Task<Guid> CreateProShotAsync(Guid authorizationToken, CreateShotRequest request, CancellationToken cancellationToken = default);
        Task<PerformanceSessionModel> GetProSessionAsync(Guid authorizationToken, Guid sessionGuid, CancellationToken cancellationToken = default);
        Task<PerformanceShotModel> GetProShotAsync(Guid authorizationToken, Guid shotGuid, CancellationToken cancellationToken = default);
        /// <summary>
        /// pageIndex defaults to 0 and pageSize to 25; appGuid may be left null.
        /// </summary>
        Task<ListSessionsResponse> ListProSessionsAsync(Guid authorizationToken, int pageIndex = 0, int pageSize = 25, Guid? appGuid = null, CancellationToken cancellationToken = default);
    }
}
