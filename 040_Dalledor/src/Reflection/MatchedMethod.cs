using System;

using static Dalledor.Verify.Argument;

namespace Dalledor.Reflection;

using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

using static System.Linq.Expressions.Expression;

/// <summary>
/// Provides information about a method that was matched by the <see cref="ReflectionExtensions.GetMethod(Type, string?)"/>.
/// </summary>
/// <remarks>
/// Provides support for invoking the method.
/// </remarks>
public sealed class MatchedMethod
{
    /// <summary>
    /// A null parameter array is accepted and stands for a call with no arguments.
    /// </summary>
    internal MatchedMethod(MethodInfo methodInfo, Object?[]? parameterValues)
    {
        IsNotNull(methodInfo);

        this.MethodInfo = methodInfo;
        this.ParameterValuesRaw = parameterValues;
    }

    /// <summary>Gets the method being selected.</summary>
    [NotNull] public MethodInfo MethodInfo { get; }

    /// <summary>Gets the number of parameter values.</summary>
    public Int32 ParameterValuesCount => this.ParameterValuesRaw?.Length ?? 0;

    /// <summary>Gets the raw array of parameter values.</summary>
    [CanBeNull] private Object?[]? ParameterValuesRaw { get; }

    /// <summary>Gets the parameter values passed to the method.</summary>
    [CanBeNull] public IReadOnlyList<Object?>? ParameterValues => this.ParameterValuesRaw;

    /// <summary>
    /// Invokes a <see cref="MethodInfo" />.
    /// </summary>
    /// <param name="instance">The object on which to invoke the method; <see langword="null"/> for static methods.</param>
    /// <returns>The return value of the invoked method.</returns>
    public Object? Invoke(Object? instance)
    {
        // For an instance method, passing a null instance makes the reflection call throw.
        return this.MethodInfo.Invoke(instance, this.ParameterValuesRaw);
    }

    private Expression ToParametrizedExpressionCore(Expression? instance)
    {
        var parameters = this.MethodInfo.GetParameters();

        // Values are wrapped as constants typed by their parameters, so their count and types must
        // match the method or building the call fails.
        var constants = parameters?.Length > 0
            ? this.ParameterValuesRaw.Zip(parameters, (v, p) => Constant(v, p.ParameterType)) : null;

        // A non-null instance picks the instance overload of Call; a null one picks the static
        // overload, which throws for instance methods.
        return instance != null
             ? Call(instance, this.MethodInfo, constants)
             : Call(this.MethodInfo, constants);
    }

    public Expression ToParametrizedExpression(Expression? instance)
    {
        // The static or instance rule is checked before building, so a mismatch fails as an
        // argument error rather than deep inside the expression API.
        if(this.MethodInfo.IsStatic)
            Verify.Argument.IsTrue(instance == null, nameof(instance), "Instance must be null for static methods.");
        else
            Verify.Argument.IsTrue(instance != null, nameof(instance), "Instance cannot be null for non-static methods.");

        return instance != null
             ? this.ToParametrizedExpressionCore(instance)
             : this.ToParametrizedExpressionCore(null);
    }

    public Expression ToExpression(Object? instance)
    {
        if(this.MethodInfo.IsStatic)
            Verify.Argument.IsTrue(instance == null, nameof(instance), "Instance must be null for static methods.");
        else
            Verify.Argument.IsTrue(instance != null, nameof(instance), "Instance cannot be null for non-static methods.");

        // The object is captured as a constant, so the built expression always targets that same
        // instance.
        return instance != null
              ? this.ToParametrizedExpressionCore(Constant(instance))
              : this.ToParametrizedExpressionCore(null);
    }

    public LambdaExpression ToParametrizedLambdaExpression(ParameterExpression? instance)
    {
        if(this.MethodInfo.IsStatic)
            Verify.Argument.IsTrue(instance == null, nameof(instance), "Instance must be null for static methods.");
        else
            Verify.Argument.IsTrue(instance != null, nameof(instance), "Instance cannot be null for non-static methods.");

        // Arguments are baked in as constants, so the delegate takes only the instance, if any:
        // Action or Func<R> for static methods, and Action<T> or Func<T,R> with the declaring type
        // for instance methods.
        var funcType = this.MethodInfo.ReturnType == typeof(void)
            ? this.MethodInfo.IsStatic
                ? typeof(Action)
                : typeof(Action<>).MakeGenericType(this.MethodInfo.DeclaringType!)
            : this.MethodInfo.IsStatic
                ? typeof(Func<>).MakeGenericType(this.MethodInfo.ReturnType)
                : typeof(Func<,>).MakeGenericType(this.MethodInfo.DeclaringType!, this.MethodInfo.ReturnType);

        // The instance parameter must be listed as the lambda parameter, or compiling fails with
        // an unbound variable.
        return instance != null
             ? Lambda(funcType, this.ToParametrizedExpressionCore(instance), instance)
             : Lambda(funcType, this.ToParametrizedExpressionCore(null));
    }

    public LambdaExpression ToLambdaExpression(Object? instance)
    {
        if(this.MethodInfo.IsStatic)
            Verify.Argument.IsTrue(instance == null, nameof(instance), "Instance must be null for static methods.");
        else
            Verify.Argument.IsTrue(instance != null, nameof(instance), "Instance cannot be null for non-static methods.");

        // The instance is baked in, so the delegate takes no arguments whatever the method's kind.
        var funcType = this.MethodInfo.ReturnType == typeof(void)
            ? typeof(Action) : typeof(Func<>).MakeGenericType(this.MethodInfo.ReturnType);

        // A null instance is passed on as null, so the core picks the static form of Call for a
        // static method.
        return Lambda(funcType, this.ToParametrizedExpressionCore(instance != null ? Constant(instance) : null));
    }

    public Delegate Compile(Object? instance)
    {
        return this.ToLambdaExpression(instance).Compile();
    }

    public Delegate Compile()
    {
        // For an instance method the delegate takes the target as its only argument; for a static
        // method it takes none.
        var instance = !this.MethodInfo.IsStatic
            ? Parameter(this.MethodInfo.DeclaringType!, "instance") : null;

        return this.ToParametrizedLambdaExpression(instance).Compile();
    }
}
