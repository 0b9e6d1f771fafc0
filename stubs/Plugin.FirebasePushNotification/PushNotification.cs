// Stand-in for the Plugin.FirebasePushNotification library: no push service here; the token is
// one made for this install.
using System;

namespace Plugin.FirebasePushNotification
{
    public class FirebasePushNotification
    {
        public string Token { get; } = Guid.NewGuid().ToString("N");
    }

    public static class CrossFirebasePushNotification
    {
        public static FirebasePushNotification Current { get; } = new FirebasePushNotification();
    }
}
