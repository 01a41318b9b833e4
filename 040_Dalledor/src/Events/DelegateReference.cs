/*
 * Wraps event handler delegates so that a subscription either keeps its subscriber alive or holds
 * it only weakly. Create picks the strong wrapper when asked to keep the subscriber, when the
 * method is static, or when the method is declared on a type marked CompilerGeneratedAttribute.
 * Otherwise the weak wrapper holds the delegate and its target in weak references, and keeps the
 * method and delegate type so it can rebuild the delegate while the target lives.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Dalledor.Events
{
	internal static class DelegateReference
	{
		static Boolean IsAnonymousType(Type type)
		{
			return Attribute.IsDefined(type, typeof(CompilerGeneratedAttribute), false)
				&& (type.Attributes & TypeAttributes.NotPublic) == 0;
		}

		/// <summary>
		/// A static method has a null Target, so a weak wrapper could never rebuild it once the
		/// delegate itself was collected.
		/// </summary>
		static Boolean ShouldCreateStrongReference(Delegate @delegate)
		{
			MethodInfo method = @delegate.Method;
			if (method.IsStatic)
			{
				return true;
			}
			if (IsAnonymousType(method.DeclaringType))
			{
				return true;
			}

			return false;
		}

		public static IDelegateReference Create(Delegate @delegate, Boolean keepSubscriberReference)
		{
			Verify.Argument.IsNotNull(@delegate, nameof(@delegate));

			if (keepSubscriberReference || ShouldCreateStrongReference(@delegate))
			{
				return new StrongDelegateReference(@delegate);
			}

			return new WeakDelegateReference(@delegate);
		}

		sealed class StrongDelegateReference : IDelegateReference
		{
			public StrongDelegateReference(Delegate @delegate)
			{
				Target = @delegate;
			}

			public Delegate Target
			{
				get;
			}
		}

		sealed class WeakDelegateReference : IDelegateReference
		{
			readonly WeakReference _weakTargetReference;
			readonly WeakReference<Delegate> _weakDelegateReference;
			readonly MethodInfo _method;
			readonly Type _delegateType;

			public WeakDelegateReference(Delegate @delegate)
			{
				_method = @delegate.Method;
				_delegateType = @delegate.GetType();
				_weakDelegateReference = new WeakReference<Delegate>(@delegate);
				_weakTargetReference = new WeakReference(@delegate.Target);
			}

			public Delegate Target
			{
				get
				{
					if (_weakDelegateReference.TryGetTarget(out Delegate target))
					{
						return target;
					}

					object targetInstance = _weakTargetReference.Target;
					if (targetInstance != null)
					{
						// The delegate was collected but its target is still alive, so an
						// equivalent delegate is rebuilt and cached again for later reads.
						target = Delegate.CreateDelegate(_delegateType, targetInstance, _method);
						_weakDelegateReference.SetTarget(target);
						return target;
					}

					// Null means both the delegate and its target have been collected.
					return null;
				}
			}
		}
	}
}
