using System;
using System.Collections.Generic;

namespace Torrimex.Navsuite.SingletonManagement
{
    /// <summary>
    /// Keeps the instantiation state of each singleton type.
    /// </summary>
    public static class SingletonRegistry
    {
        private static readonly Dictionary<Type, InstantiationState> _States = new Dictionary<Type, InstantiationState>();

        /// <summary>
        /// Records the state of the singleton of the given type.
        /// </summary>
        public static void SetInstantiationState(Type type, InstantiationState state)
        {
            lock (_States)
            {
                _States[type] = state;
            }
        }
    }
}
