namespace GARVADEX.BrokerApp.Infrastructure
{
    /// <summary>
    /// In some cases we need access to the control variables of the TapLockMixin outside of the behavior instance.
    /// </summary>
    public interface ITapLockMixin
    {
        /// <summary>
        /// Gets or sets TapLock mixin vars.
        /// </summary>
        TapLockMixinVars TapLockMixinVars
        {
            // TapLockMixinVars is a struct, so the getter returns a copy; changing Locked on it
            // needs a set back.
            get; set;
        }
    }

    /// <summary>
    /// TapLockMixin control variable holder.
    /// </summary>
    public struct TapLockMixinVars
    {
        /// <summary>
        /// Get or sets TapLocked flag value.
        /// </summary>
        public bool Locked;
    }
}
