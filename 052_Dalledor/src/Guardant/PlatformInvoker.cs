/*
 * Builds a callable delegate for a native DLL export at run time. The signature of the delegate
 * type's Invoke is copied onto a static method in a new in-memory assembly, and that method gets a
 * DllImport attribute carrying the requested marshaling options. The finished method is then
 * wrapped in a delegate of type T. The shorter overloads pass fixed method flags and marshaling
 * defaults.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;

namespace Guardant
{
	internal static class PlatformInvoker
	{
		public static void Bind<T>(
			[Out] out T method,
			string functionName,
			string dllName,
			MethodAttributes attrs,
			CallingConventions conventions,
			CallingConvention nativeCallConv,
			CharSet chars,
			bool bestFitMapping,
			bool exactSpelling,
			bool preserveSig,
			bool setLastError,
			bool throwOnUnmappableChar) where T: class
		{
			Type delegateType = typeof(T);
			// T is constrained only to class, so the delegate check happens at run time, and a
			// non-delegate type throws before anything is built.
			if(!delegateType.IsSubclassOf(typeof(Delegate))) {
				throw new InvalidOperationException("Generic argument must be a delegate type.");
			}
			MethodInfo invoke = delegateType.GetMethod("Invoke");
			Type returnType = invoke.ReturnType;
			ParameterInfo[] parameters = invoke.GetParameters();
			Type[] parameterTypes = new Type[parameters.Length];
			for(int i = 0; i<parameterTypes.Length; i++)
			{
				parameterTypes[i] = parameters[i].ParameterType;
			}

			// Compose the dynamic DllImport method invoker
			Type dllImportAttrType = typeof(DllImportAttribute);
			// Each call defines its own run-only dynamic assembly, so every binding gets a
			// separate type that is never saved.
			AssemblyBuilder asmb = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("DynamicAssembly"), AssemblyBuilderAccess.Run);
			ModuleBuilder modb = asmb.DefineDynamicModule("DynamicModule");
			TypeBuilder typeb = modb.DefineType("DynamicType", TypeAttributes.Class | TypeAttributes.Abstract | TypeAttributes.Sealed | TypeAttributes.AutoClass | TypeAttributes.AnsiClass | TypeAttributes.BeforeFieldInit);
			MethodBuilder methodb = typeb.DefineMethod(functionName, attrs, returnType, parameterTypes);
			ConstructorInfo constrInfo = dllImportAttrType.GetConstructor(new Type[]{typeof(string)});
			FieldInfo[] namedFields = new FieldInfo[]{
				dllImportAttrType.GetField("CallingConvention"),
				dllImportAttrType.GetField("BestFitMapping"),
				dllImportAttrType.GetField("CharSet"),
				dllImportAttrType.GetField("ExactSpelling"),
				dllImportAttrType.GetField("PreserveSig"),
				dllImportAttrType.GetField("SetLastError"),
				dllImportAttrType.GetField("ThrowOnUnmappableChar")
			};
			// These values pair by position with namedFields, so reordering either array alone
			// writes values into the wrong DllImport fields.
			object[] fieldValues = new object[]{
				nativeCallConv,
				bestFitMapping,
				chars,
				exactSpelling,
				preserveSig,
				setLastError,
				throwOnUnmappableChar
			};
			CustomAttributeBuilder attribBuilder = new CustomAttributeBuilder(constrInfo, new object[]{dllName}, namedFields, fieldValues);
			methodb.SetCustomAttribute(attribBuilder);
			Type newType = typeb.CreateType();
			modb.CreateGlobalFunctions();
			// The method is found by functionName, and its signature fits T because it was defined
			// from Invoke's return and parameter types. The cast goes through object because T is
			// only known to be a class.
			method = (T)(object)Delegate.CreateDelegate(delegateType, newType.GetMethod(functionName));
		}

		public static void Bind<T>([Out] out T method, string functionName, string dllName, CallingConvention nativeCallConv, CharSet chars) where T:class
		{
			Bind(out method, functionName, dllName, MethodAttributes.FamANDAssem|MethodAttributes.Family|MethodAttributes.Static|MethodAttributes.PinvokeImpl, CallingConventions.Standard, nativeCallConv, chars, false, false, true, true, false);
		}

		public static void Bind<T>([Out] out T method, string functionName, string dllName) where T:class
		{
			Bind(out method, functionName, dllName, MethodAttributes.FamANDAssem|MethodAttributes.Family|MethodAttributes.Static|MethodAttributes.PinvokeImpl, CallingConventions.Standard, CallingConvention.Winapi, CharSet.Ansi, false, false, true, true, false);
		}
	}
}
