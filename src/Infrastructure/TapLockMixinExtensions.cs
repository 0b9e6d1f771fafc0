/*
 * Extension methods give any ITapLockMixin a flag lock: AcquireTapLock sets Locked and returns
 * true only if it was clear, and ReleaseTapLock clears it.
 */
namespace GARVADEX.BrokerApp.Infrastructure
{
    public static class TapLockMixinExtensions
    { 
        public static bool AcquireTapLock (this ITapLockMixin obj)
        {
            var v = obj.TapLockMixinVars;
            if (!v.Locked)
            {
                v.Locked = true;
                // The updated vars are assigned back so the object keeps the set flag.
                obj.TapLockMixinVars = v;
                return true;
            }
            return false;
        }

        public static void ReleaseTapLock(this ITapLockMixin obj)
        {
            var v = obj.TapLockMixinVars;
            v.Locked = false;
            obj.TapLockMixinVars = v;
        }
    }
}
