using System;

namespace Torrimex.Toolkit.DisposableBase
{
    /// <summary>
    /// Marks a field whose value is disposed together with the instance that holds it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public sealed class DisposableAttribute : Attribute
    {
    }
}
