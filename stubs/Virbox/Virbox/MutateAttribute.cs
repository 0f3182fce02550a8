// Stand-in for Virbox's Mutate attribute: marks a method for the protector to transform; it changes nothing at run time.
using System;

namespace Virbox
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property)]
    public sealed class MutateAttribute : Attribute
    {
    }
}
