using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

using static System.Linq.Expressions.Expression;

namespace Dalledor.Reflection;

/// <summary>
/// Provides information about a constructor that was matched by the <see cref="ReflectionExtensions.GetConstructor(Type)"/>
/// or <see cref="ReflectionExtensions.GetConstructor(Type, Object[])"/>.
/// </summary>
/// <remarks>
/// Provides support for building expressions and invoking the constructor.
/// </remarks>
public sealed class MatchedConstructor
{
    /// <summary>
    /// A null parameter array is accepted and stands for a constructor call with no arguments.
    /// </summary>
    internal MatchedConstructor(ConstructorInfo constructorInfo, Object?[]? parameterValues)
    {
        Verify.Argument.IsNotNull(constructorInfo);

        this.ConstructorInfo = constructorInfo;
        this.ParameterValuesRaw = parameterValues;
    }

    /// <summary>Gets the type being constructed.</summary>
    public Type ConstructedType => this.ConstructorInfo.DeclaringType!;

    /// <summary>Gets the constructor being selected.</summary>
    public ConstructorInfo ConstructorInfo { get; }

    /// <summary>Gets the number of parameter values.</summary>
    public Int32 ParameterValuesCount => this.ParameterValuesRaw?.Length ?? 0;

    /// <summary>Gets the raw array of parameter values.</summary>
    private Object?[]? ParameterValuesRaw { get; }

    /// <summary>Gets the parameter values passed to the constructor.</summary>
    public IReadOnlyList<Object?>? ParameterValues => this.ParameterValuesRaw;

    /// <summary>
    /// Invokes a <see cref="ConstructorInfo" /> with the specified set of parameters.
    /// </summary>
    /// <returns>An instance of the declaring class.</returns>
    public Object Invoke()
    {
        // Passing a null array to ConstructorInfo.Invoke is valid for a parameterless constructor.
        return this.ConstructorInfo.Invoke(this.ParameterValuesRaw);
    }

    public Expression ToExpression()
    {
        var parameters = this.ConstructorInfo.GetParameters();

        // Each stored value becomes a constant typed as its parameter, so a boxed int passed to a
        // long parameter is not converted and fails when the expression is built. Zip stops at the
        // shorter sequence, so fewer values than parameters gives too few arguments to New.
        var constants = parameters?.Length > 0
            ? this.ParameterValuesRaw.Zip(parameters, (v, p) => Constant(v, p.ParameterType)) : null;

        // A null argument list is valid for New with a parameterless constructor.
        return New(this.ConstructorInfo, constants);
    }

    public LambdaExpression ToLambdaExpression()
    {
        // The lambda type is Func of the declaring type, so calling the compiled delegate needs a
        // cast to that Func.
        return Lambda(typeof(Func<>).MakeGenericType(this.ConstructedType), this.ToExpression());
    }

    public Delegate Compile()
    {
        return this.ToLambdaExpression().Compile();
    }
}
