// Stand-in for Unity IAP's generated obfuscated store keys (UnityEngine.Purchasing.Security): no key, empty data.

namespace UnityEngine.Purchasing.Security
{
    public class GooglePlayTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }

    public class AppleTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }
}
