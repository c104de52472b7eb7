// Stand-in for Google Play services' Java binding types (declarations only, not their code): the
// interfaces in src/Com name these in signatures, but nothing here creates or calls them.
namespace Com.Google.Android.Gms.Common.Api {

    public class Status { }
    public class PendingResult<R> { }
    public class GoogleApiClient { }
}

namespace Com.Google.Android.Gms.Games.Stats {

    public class Stats_LoadPlayerStatsResultObject { }
}
