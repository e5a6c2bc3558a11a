// Stand-in for the Google Play services Status (Com.Google.Android.Gms.Common.Api), the type that the vendored
// GoogleMobileAds Result interface names; nothing of it is called.

namespace Com.Google.Android.Gms.Common.Api
{
    /// <summary>
    /// Empty here; the Play services Status carries a status code.
    /// </summary>
    public class Status
    {
    }
}
