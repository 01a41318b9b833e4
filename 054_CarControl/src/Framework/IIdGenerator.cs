/*
 * Produces ids of a type that is comparable and equatable.
 */
using System;

namespace CarControl.Framework
{
    public interface IIdGenerator<out T> where T: IComparable, IComparable<T>, IEquatable<T>
    {
        T GenerateId();
    }
}
