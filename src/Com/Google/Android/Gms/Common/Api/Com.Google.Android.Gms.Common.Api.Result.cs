/*
 * Declares the Play services result contract: any result exposes its Status.
 */
namespace Com.Google.Android.Gms.Common.Api {
    public interface Result {
        Com.Google.Android.Gms.Common.Api.Status getStatus();
    }
}
