/*
 * Contract for requesting a player's statistics through a Google API client, returning a pending
 * result.
 */
namespace Com.Google.Android.Gms.Games.Stats {
    public interface Stats {
        Com.Google.Android.Gms.Common.Api.PendingResult<Com.Google.Android.Gms.Games.Stats.Stats_LoadPlayerStatsResultObject> loadPlayerStats(Com.Google.Android.Gms.Common.Api.GoogleApiClient arg_GoogleApiClient_1, bool arg_bool_2);
    }
}
