/*
 * Checks whether an assembly carries a fixed embedded public key. It returns false for a null
 * assembly, a missing key or a key of a different length. Otherwise it compares the two keys byte
 * by byte and returns false at the first difference.
 */
using System;
using System.Reflection;
using System.Security.Cryptography;

using Dalledor;

namespace Recar2.Models
{
	internal static class AssemblyVerifier
	{
		private static readonly Byte[] RequiredPublicKey = Convert.FromBase64String(
			"ACQAAASAAACUAAAABgIAAAAkAABSU0ExAAQAAAEAAQBx2N3+fDPAXbFOm0Dq3OYi4tPagvIa0" +
			"61tWMeuICzE+XczicwnzB0CqejE265riCWelg9/baCtX3ZabKGw6kqa0f/ZUIpqAiKdT/z67FQGI8" +
			"Y49g0ZauU+dbXu6zky3xRmhniBjGNu/bYIqqgZ3OHYMrU0WdhtEiy0Aia835jguA==");

		public static Boolean HasRequiredPublicKey(Assembly assembly)
		{
			if (assembly == null)
				return false;

			var assemblyPublicKey = assembly.GetName().GetPublicKey();
			if ((assemblyPublicKey == null) || (assemblyPublicKey.Length != RequiredPublicKey.Length))
				return false;

			for (var i = 0; i < assemblyPublicKey.Length; i++)
			{
				if (assemblyPublicKey[i] != RequiredPublicKey[i])
					return false;
			}

			return true;
		}

	}
}
