#if NETCORE30
#else
namespace System.Runtime.CompilerServices
{
    using System;

    /// <summary>

    /// Represents a compiler that sets <c>localsinit</c> flag to <see langword="false"/> in method metadata which is stored in the assembly file.

    /// </summary>

    [AttributeUsage(AttributeTargets.Module | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Event | AttributeTargets.Interface, Inherited = false)]
    public sealed class SkipLocalsInitAttribute : Attribute
    {
        /// <summary>

        /// Initializes a new instance of the <see cref="SkipLocalsInitAttribute"/> class.

        /// </summary>

        public SkipLocalsInitAttribute()
        {
        }
    }
}

#endif
