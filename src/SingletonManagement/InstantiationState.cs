namespace Torrimex.Navsuite.SingletonManagement
{
    /// <summary>
    /// The life cycle states of a singleton.
    /// </summary>
    public enum InstantiationState
    {
        /// <summary>Static construction has started.</summary>
        InProgress,
        /// <summary>Static construction has finished.</summary>
        Completed,
        /// <summary>The instance is being created.</summary>
        Instantiating,
        /// <summary>The instance has been created.</summary>
        Instantiated,
        /// <summary>The instance has been created.</summary>
        Created,
        /// <summary>The instance is stopping.</summary>
        Stopping,
        /// <summary>The instance is being disposed.</summary>
        Disposing,
        /// <summary>The instance has been disposed.</summary>
        Disposed
    }
}
