/*
 * Holds delegates either strongly or weakly, so a subscription need not keep its subscriber alive.
 * Create chooses a strong hold when asked or when the delegate's target is not worth holding
 * weakly. Otherwise the weak wrapper keeps only weak references to the delegate and its target and
 * rebuilds the delegate from the stored method when needed.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

using Dalledor.Annotations;

namespace Dalledor.Framework;

public static class DelegateReference
{
    private static bool IsAnonymousType(Type type)
    {
        return type is not null &&
            Attribute.IsDefined(type, typeof(CompilerGeneratedAttribute), false) &&
            (type.Attributes & TypeAttributes.AnsiClass) == 0;
    }

    /// <summary>
    /// Static methods have no target to track, and a compiler-generated target such as a closure
    /// object may have no reference other than the delegate, so a weak hold could lose the handler
    /// while it is still subscribed.
    /// </summary>
    private static bool ShouldCreateStrongReference(Delegate @delegate)
    {
        var methodInfo = @delegate.Method;

        if (methodInfo.IsStatic)
            return true;

        if (IsAnonymousType(methodInfo.DeclaringType!))
            return true;

        return false;
    }

    public static IDelegateReference<T> Create<T>(T @delegate, bool keepSubscriberReference)
        where T : Delegate
    {
        Verify.Argument.IsNotNull(@delegate, nameof(@delegate));

        if (keepSubscriberReference || ShouldCreateStrongReference(@delegate))
            return new StrongDelegateReference<T>(@delegate);

        return new WeakDelegateReference<T>(@delegate);
    }

    private sealed class StrongDelegateReference<T> : IDelegateReference<T>
        where T : Delegate
    {
        public StrongDelegateReference(T @delegate)
        {
            Target = @delegate;
        }

        [NotNull]
        public T Target { get; }
    }

    private sealed class WeakDelegateReference<T> : IDelegateReference<T>
        where T : Delegate
    {
        public WeakDelegateReference(T @delegate)
        {
            _method = @delegate.Method;
            _delegateType = @delegate.GetType();
            _weakDelegateReference = new WeakReference<T>(@delegate);
            _weakTargetReference = new WeakReference<object>(@delegate.Target);
        }

        [CanBeNull]
        public T? Target
        {
            get
            {
                // The delegate object is itself weakly held and may be collected while its target
                // lives; it is then recreated from the target and method and cached again. Null
                // means the target is gone.
                if (_weakDelegateReference.TryGetTarget(out var @delegate))
                    return @delegate;

                if (!_weakTargetReference.TryGetTarget(out var target))
                    return null;

                @delegate = (T)Delegate.CreateDelegate(_delegateType, target, _method);

                _weakDelegateReference.SetTarget(@delegate);

                return @delegate;
            }
        }

        private readonly WeakReference<object> _weakTargetReference;
        private readonly WeakReference<T> _weakDelegateReference;
        private readonly MethodInfo _method;
        private readonly Type _delegateType;
    }
}
