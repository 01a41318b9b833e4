/*
 * Rebuilds an expression tree with the types in TypeTransformation swapped for their targets, so a
 * lambda written against one type works on another. Each parameter is replaced once and the
 * replacement is reused through _parameters. A member access or instance call whose declaring type
 * no longer fits the rebuilt receiver is looked up again by name on the new type and its
 * interfaces. An instance keeps its parameter map across calls to Visit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace CarControl.DataStorage
{
    /// <summary>
    /// Rewrites a lambda so that every type named in TypeTransformation is replaced by its target
    /// type: parameters get the target type, members and methods are bound again by name on the
    /// new type, and casts and type tests use the mapped type. Generic types and methods have
    /// their type arguments mapped as well.
    /// </summary>
    internal sealed class LambdaConverter : ExpressionVisitor
    {
        /// <summary>
        /// Maps each original parameter to its single replacement, so the lambda's parameter list
        /// and its body refer to the same object. A body parameter that was a different object than
        /// the listed one would be left unbound.
        /// </summary>
        private readonly Dictionary<ParameterExpression, ParameterExpression> _parameters =
            new Dictionary<ParameterExpression, ParameterExpression>();

        public Dictionary<Type, Type> TypeTransformation { get; set; } = new Dictionary<Type, Type>();

        protected override Expression VisitLambda<T>(Expression<T> node)
        {
            // Parameters are visited before the body, so their replacements are already in
            // _parameters when the body refers to them. typeof(T) is the delegate type and is
            // mapped too: Func<Old, bool> becomes Func<New, bool>.
            var parameters = node.Parameters.Select(p => (ParameterExpression)VisitParameter(p)).ToList();
            var body = Visit(node.Body);
            return Expression.Lambda(MapType(typeof(T)), body, node.Name, node.TailCall, parameters);
        }

        protected override Expression VisitParameter(ParameterExpression node)
        {
            if (_parameters.TryGetValue(node, out var replacement))
                return replacement;

            var type = MapType(node.Type);
            // Parameters of unmapped types are returned as they are and are not stored.
            if (type == node.Type)
                return node;

            replacement = Expression.Parameter(type, node.Name);
            _parameters.Add(node, replacement);
            return replacement;
        }

        protected override Expression VisitMember(MemberExpression node)
        {
            var inner = Visit(node.Expression);
            // A null inner means a static member. When the rebuilt receiver's type still derives
            // from or implements the member's declaring type, the original member is reused.
            if (inner == null || node.Member.DeclaringType.IsAssignableFrom(inner.Type))
                return node.Update(inner);

            // Otherwise the member is found by name, with properties before fields, on the new
            // type first and then on its interfaces. For example, x.Name on Old becomes x.Name on
            // New.
            var member = FindMember(inner.Type, node.Member.Name);
            if (member == null)
                throw new InvalidOperationException(string.Format("Type '{0}' has no member '{1}'.", inner.Type, node.Member.Name));

            return Expression.MakeMemberAccess(inner, member);
        }

        protected override Expression VisitMethodCall(MethodCallExpression node)
        {
            var instance = Visit(node.Object);
            var arguments = Visit(node.Arguments);
            var method = node.Method;

            if (method.IsGenericMethod)
            {
                // Generic method type arguments are mapped. For example, Enumerable.Any<Old>
                // becomes Any<New> for an argument that is now IEnumerable<New>.
                var typeArguments = method.GetGenericArguments().Select(MapType).ToArray();
                method = method.GetGenericMethodDefinition().MakeGenericMethod(typeArguments);
            }

            if (instance != null && !method.DeclaringType.IsAssignableFrom(instance.Type))
            {
                // The method is searched by name and by the rebuilt argument types. If no type or
                // interface has such a method, the original method is kept.
                var argumentTypes = arguments.Select(a => a.Type).ToArray();
                method = GetTypeAndInterfaces(instance.Type)
                    .Select(t => t.GetMethod(method.Name, argumentTypes))
                    .FirstOrDefault(m => m != null) ?? method;
            }

            return Expression.Call(instance, method, arguments);
        }

        protected override Expression VisitUnary(UnaryExpression node)
        {
            var operand = Visit(node.Operand);
            var type = MapType(node.Type);
            if (operand == node.Operand && type == node.Type)
                return node;

            // Only conversions and TypeAs take the mapped target type. Other unary nodes keep
            // their operator and only get the new operand.
            if (node.NodeType == ExpressionType.Convert || node.NodeType == ExpressionType.ConvertChecked
                || node.NodeType == ExpressionType.TypeAs)
            {
                return Expression.MakeUnary(node.NodeType, operand, type);
            }

            return node.Update(operand);
        }

        protected override Expression VisitBinary(BinaryExpression node)
        {
            var left = Visit(node.Left);
            var right = Visit(node.Right);
            if (left == node.Left && right == node.Right)
                return node;

            // Either side may now have a new type, so a new node is built. It keeps the original
            // operator method and lifting.
            return Expression.MakeBinary(node.NodeType, left, right, node.IsLiftedToNull, node.Method);
        }

        protected override Expression VisitTypeBinary(TypeBinaryExpression node)
        {
            var expression = Visit(node.Expression);
            var type = MapType(node.TypeOperand);
            // Both is-tests and exact type tests get the mapped type operand.
            return node.NodeType == ExpressionType.TypeEqual
                ? Expression.TypeEqual(expression, type)
                : Expression.TypeIs(expression, type);
        }

        protected override Expression VisitConstant(ConstantExpression node)
        {
            var type = MapType(node.Type);
            if (type == node.Type)
                return node;

            // The value is kept and only the declared type changes. For example, a null constant
            // typed Old becomes a null typed New.
            return Expression.Constant(node.Value, type);
        }

        private Type MapType(Type type)
        {
            // A direct entry wins. Otherwise a generic type is rebuilt from its mapped arguments,
            // recursively, so List<Old> becomes List<New>. List<int> comes back unchanged because
            // its arguments are equal.
            if (TypeTransformation.TryGetValue(type, out var target))
                return target;

            if (type.IsGenericType)
            {
                var arguments = type.GetGenericArguments();
                var mapped = arguments.Select(MapType).ToArray();
                if (!arguments.SequenceEqual(mapped))
                    return type.GetGenericTypeDefinition().MakeGenericType(mapped);
            }

            return type;
        }

        private static MemberInfo FindMember(Type type, string name)
        {
            return GetTypeAndInterfaces(type)
                .Select(t => (MemberInfo)t.GetProperty(name) ?? t.GetField(name))
                .FirstOrDefault(m => m != null);
        }

        private static IEnumerable<Type> GetTypeAndInterfaces(Type type)
        {
            // The type itself is searched before its interfaces. This matters for an interface
            // receiver, because GetProperty and GetMethod on an interface do not look into the
            // interfaces it inherits.
            yield return type;
            foreach (var face in type.GetInterfaces())
                yield return face;
        }
    }
}
