// Stand-in for GooglePlayTangle and AppleTangle: they stand for the app's obfuscated store keys, which the project does not have.
// No key, no decoder: Data() returns no bytes.

namespace UnityEngine.Purchasing.Security
{
    public static class GooglePlayTangle
    {
        public static byte[] Data() { return new byte[0]; }
    }

    public static class AppleTangle
    {
        public static byte[] Data() { return new byte[0]; }
    }
}
