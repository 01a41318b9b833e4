/*
 * Binds the OpenVINO inference engine C API when the type is first used. A static constructor
 * rejects 32-bit processes and picks the first location provider that can see the main library. It
 * loads every dependency that provider resolves, then the main library, and stores each export in
 * a static unmanaged function pointer. Two providers are tried in order: one looks in a folder
 * beside the application assembly, the other in a fixed installation tree split into four
 * subfolders. GetFullLibName turns a bare name and folder into a platform file name, and
 * LibraryLocator uses it to build the ordered path list, failing on required entries and skipping
 * absent optional ones. If any load or lookup fails, everything loaded so far is disposed newest
 * first and the exception propagates.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Native;

namespace Dalledor.OpenVINO.Native
{
	/// <summary>
	/// Each public field is read-only and holds no address until the static constructor assigns it,
	/// so reading any field first runs that constructor. Most entries return an IEStatusCode and
	/// hand results back through pointers to caller storage. ie_c_api_version is the exception: it
	/// returns an ie_version by value. Every free or deallocate entry returns nothing.
	/// </summary>
	internal static class inference_engine_c_api
	{
		// IE
		// ReSharper disable twice RedundantNameQualifier
		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_version
		>
		ie_c_api_version;

		/// <summary>
		/// Takes the address of an ie_version struct, the type ie_c_api_version returns by value,
		/// so the caller keeps that struct in its own storage and passes a pointer to it.
		/// </summary>
		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_version*,
			void
		>
		ie_version_free;

		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_param*,
			void
		>
		ie_param_free;

		// IE Core
		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			sbyte*,
			ie_core**,
			IEStatusCode
		>
		ie_core_create;

		/// <summary>
		/// Unlike the struct free entries, this takes the address of the caller's handle variable
		/// (ie_core**). The handle free entries for networks, executables, infer requests and blobs
		/// follow the same shape.
		/// </summary>
		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_core**,
			void
		>
		ie_core_free;

		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_core*,
			sbyte*,
			ie_core_versions*,
			IEStatusCode
		>
		ie_core_get_versions;

		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_core_versions*,
			void
		>
		ie_core_versions_free;

		/// <summary>
		/// Takes the core handle and two sbyte* strings, and writes the new network handle through
		/// the ie_network** out parameter.
		/// </summary>
		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_core*,
			sbyte*,
			sbyte*,
			ie_network**,
			IEStatusCode
		>
		ie_core_read_network;

		// ReSharper disable twice IdentifierTypo
		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_core*,
			byte*,
			nuint,
			ie_blob*,
			ie_network**,
			IEStatusCode
		>
		ie_core_read_network_from_memory;

		/// <summary>
		/// Combines a core and a network with a device string and an optional ie_config pointer,
		/// and writes the executable handle through ie_executable**. That executable is what
		/// ie_exec_network_create_infer_request takes.
		/// </summary>
		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_core*,
			ie_network*,
			sbyte*,
			ie_config*,
			ie_executable**,
			IEStatusCode
		>
		ie_core_load_network;

		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_core*,
			ie_config*,
			sbyte*,
			IEStatusCode
		>
		ie_core_set_config;

		// ReSharper disable twice StringLiteralTypo
		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_core*,
			sbyte*,
			sbyte*,
			IEStatusCode
		>
		ie_core_register_plugin;

		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_core*,
			sbyte*,
			IEStatusCode
		>
		ie_core_register_plugins;

		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_core*,
			sbyte*,
			IEStatusCode
		>
		ie_core_unregister_plugin;

		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_core*,
			sbyte*,
			sbyte*,
			IEStatusCode
		>
		ie_core_add_extension;

		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_core*,
			sbyte*,
			sbyte*,
			ie_param*,
			IEStatusCode
		>
		ie_core_get_metric;

		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_core*,
			sbyte*,
			sbyte*,
			ie_param*,
			IEStatusCode
		>
		ie_core_get_config;

		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_core*,
			ie_available_devices*,
			IEStatusCode
		>
		ie_core_get_available_devices;

		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_available_devices*,
			void
		>
		ie_core_available_devices_free;

		// IE Executable network

		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_executable**,
			void
		>
		ie_exec_network_free;

		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_executable*,
			ie_infer_request**,
			IEStatusCode
		>
		ie_exec_network_create_infer_request;

		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_executable*,
			sbyte*,
			ie_param*,
			IEStatusCode
		>
		ie_exec_network_get_metric;

		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_executable*,
			ie_config*,
			IEStatusCode
		>
		ie_exec_network_set_config;

		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_executable*,
			sbyte*,
			ie_param*,
			IEStatusCode
		>
		ie_exec_network_get_config;

		// IE InferRequest

		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_infer_request**,
			void
		>
		ie_infer_request_free;

		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_infer_request*,
			sbyte*,
			ie_blob**,
			IEStatusCode
		>
		ie_infer_request_get_blob;

		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_infer_request*,
			sbyte*,
			ie_blob*,
			IEStatusCode
		>
		ie_infer_request_set_blob;

		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_infer_request*,
			IEStatusCode
		>
		ie_infer_request_infer;

		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_infer_request*,
			IEStatusCode
		>
		ie_infer_request_infer_async;

		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_infer_request*,
			ie_complete_call_back*,
			IEStatusCode
		>
		ie_infer_set_completion_callback;

		/// <summary>
		/// The long argument is passed by value alongside the request handle; the result is only
		/// the status code.
		/// </summary>
		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_infer_request*,
			long,
			IEStatusCode
		>
		ie_infer_request_wait;

		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_infer_request*,
			nuint,
			IEStatusCode
		>
		ie_infer_request_set_batch;

		// IE Network

		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_network**,
			void
		>
		ie_network_free;

		/// <summary>
		/// Writes an sbyte* into caller storage. This matches the sbyte** parameter of
		/// ie_network_name_free, which takes the address of that same kind of variable.
		/// </summary>
		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_network*,
			sbyte**,
			IEStatusCode
		>
		ie_network_get_name;

		/// <summary>
		/// Writes the input count as a nuint through a pointer. ie_network_get_input_name takes a
		/// nuint index by value, and the output pair below uses the same shapes.
		/// </summary>
		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_network*,
			nuint*,
			IEStatusCode
		>
		ie_network_get_inputs_number;

		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_network*,
			nuint,
			sbyte**,
			IEStatusCode
		>
		ie_network_get_input_name;

		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_network*,
			sbyte*,
			precision_e*,
			IEStatusCode
		>
		ie_network_get_input_precision;

		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_network*,
			sbyte*,
			precision_e,
			IEStatusCode
		>
		ie_network_set_input_precision;

		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_network*,
			sbyte*,
			layout_e*,
			IEStatusCode
		>
		ie_network_get_input_layout;

		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_network*,
			sbyte*,
			layout_e,
			IEStatusCode
		>
		ie_network_set_input_layout;

		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_network*,
			sbyte*,
			dimensions*,
			IEStatusCode
		>
		ie_network_get_input_dims;

		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_network*,
			sbyte*,
			resize_alg_e*,
			IEStatusCode
		>
		ie_network_get_input_resize_algorithm;

		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_network*,
			sbyte*,
			resize_alg_e,
			IEStatusCode
		>
		ie_network_set_input_resize_algorithm;

		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_network*,
			sbyte*,
			colorformat_e*,
			IEStatusCode
		>
		ie_network_get_color_format;

		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_network*,
			sbyte*,
			colorformat_e,
			IEStatusCode
		>
		ie_network_set_color_format;

		/// <summary>
		/// The getter writes input_shapes through a pointer, while ie_network_reshape takes the
		/// struct by value, so the call receives a copy of the caller's struct.
		/// ie_network_input_shapes_free again takes a pointer.
		/// </summary>
		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_network*,
			input_shapes*,
			IEStatusCode
		>
		ie_network_get_input_shapes;

		// ReSharper disable once StringLiteralTypo
		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_network*,
			input_shapes,
			IEStatusCode
		>
		ie_network_reshape;

		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_network*,
			nuint*,
			IEStatusCode
		>
		ie_network_get_outputs_number;

		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_network*,
			nuint,
			sbyte**,
			IEStatusCode
		>
		ie_network_get_output_name;

		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_network*,
			sbyte*,
			precision_e*,
			IEStatusCode
		>
		ie_network_get_output_precision;

		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_network*,
			sbyte*,
			precision_e,
			IEStatusCode
		>
		ie_network_set_output_precision;

		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_network*,
			sbyte*,
			layout_e*,
			IEStatusCode
		>
		ie_network_get_output_layout;

		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_network*,
			sbyte*,
			layout_e,
			IEStatusCode
		>
		ie_network_set_output_layout;

		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_network*,
			sbyte*,
			dimensions*,
			IEStatusCode
		>
		ie_network_get_output_dims;

		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			input_shapes*,
			void
		>
		ie_network_input_shapes_free;

		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			sbyte**,
			void
		>
		ie_network_name_free;

		// IE Blob memory management

		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			tensor_desc*,
			ie_blob**,
			IEStatusCode
		>
		ie_blob_make_memory;

		/// <summary>
		/// Takes a tensor description, a caller buffer as void* and its size as nuint, and writes
		/// the new blob handle through ie_blob**.
		/// </summary>
		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			tensor_desc*,
			void*,
			nuint,
			ie_blob**,
			IEStatusCode
		>
		ie_blob_make_memory_from_preallocated;

		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_blob*,
			roi*,
			ie_blob**,
			IEStatusCode
		>
		ie_blob_make_memory_with_roi;

		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_blob*,
			ie_blob*,
			ie_blob**,
			IEStatusCode
		>
		ie_blob_make_memory_nv12;

		// ReSharper disable once InconsistentNaming
		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_blob*,
			ie_blob*,
			ie_blob*,
			ie_blob**,
			IEStatusCode
		>
		ie_blob_make_memory_i420;

		// IE Blob

		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_blob*,
			int*,
			IEStatusCode
		>
		ie_blob_size;

		/// <summary>
		/// Both ie_blob_size and ie_blob_byte_size write an int, not a nuint, into caller storage.
		/// </summary>
		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_blob*,
			int*,
			IEStatusCode
		>
		ie_blob_byte_size;

		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_blob**,
			void
		>
		ie_blob_deallocate;

		/// <summary>
		/// ie_blob_get_buffer and ie_blob_get_cbuffer have the same signature: each writes a void*
		/// into caller storage.
		/// </summary>
		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_blob*,
			void**,
			IEStatusCode
		>
		ie_blob_get_buffer;

		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_blob*,
			void**,
			IEStatusCode
		>
		ie_blob_get_cbuffer;

		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_blob*,
			dimensions*,
			IEStatusCode
		>
		ie_blob_get_dims;

		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_blob*,
			layout_e*,
			IEStatusCode
		>
		ie_blob_get_layout;

		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_blob*,
			precision_e*,
			IEStatusCode
		>
		ie_blob_get_precision;

		/// <summary>
		/// ie_blob_free and ie_blob_deallocate both take the address of the caller's blob handle
		/// variable.
		/// </summary>
		public static readonly unsafe delegate* unmanaged[Cdecl]
		<
			ie_blob**,
			void
		>
		ie_blob_free;

		/// <summary>
		/// Resolves the main library and its dependencies to full paths, all inside the
		/// constructor, through one provider. A locator that was built has therefore already
		/// checked that every required file exists. Dependencies keeps insertion order, which is
		/// the order the static constructor loads them in.
		/// </summary>
		private sealed class LibraryLocator : ILibraryLocator
		{
			/// <summary>
			/// The provider that GetLibraryLocator chose; every name is resolved through it alone,
			/// never through the other provider.
			/// </summary>
			private readonly ILocationProvider _locationProvider;
			/// <summary>
			/// Full paths in load order. Required names are appended whenever they resolve, and
			/// optional ones only when found.
			/// </summary>
			private readonly List<string> _dependencies = new List<string>();

			public LibraryLocator(ILocationProvider locationProvider)
			{
				// Must be set before the calls below, because each of them resolves through
				// GetFullPath, which reads this field.
				_locationProvider = locationProvider;

				const string inference_engine_c_api = nameof(inference_engine_c_api);
				// Resolved first, so a missing main library throws before any dependency is looked
				// up. The local constant makes the name exactly the class name.
				FileName = RequiredFile(inference_engine_c_api);

				// ReSharper disable StringLiteralTypo
				RequiredDependency("tbb");
				// Required entries are added in this fixed sequence after tbb. If any one is
				// missing, RequiredFile throws and the constructor fails, and GetLibraryLocator
				// then does not fall back to another provider.
				RequiredDependency("ngraph");
				RequiredDependency("inference_engine_transformations");
				RequiredDependency("inference_engine");
				RequiredDependency("inference_engine_legacy");
				RequiredDependency("inference_engine_lp_transformations");
				RequiredDependency("inference_engine_preproc");
				RequiredDependency("onnx_importer");
				RequiredDependency("inference_engine_onnx_reader");
				RequiredDependency("inference_engine_ir_reader");

				RequiredDependency("MKLDNNPlugin");

				// A one-argument call binds to the single-name overload rather than the params
				// one. Its boolean result is ignored, so an absent plugin is simply left out.
				OptionalDependencies("clDNNPlugin");
				if (Environment.OSVersion.Platform == PlatformID.Win32NT)
				{
					// On Windows these five names form one group: the params overload adds them
					// only when every one of them is present.
					OptionalDependencies("json-c", "bsl", "mvnc-hddl", "hddlapi", "HDDLPlugin");
				}
				OptionalDependencies("HeteroPlugin");
				OptionalDependencies("MultiDevicePlugin");
				OptionalDependencies("myriadPlugin");
				// ReSharper restore StringLiteralTypo
			}

			/// <summary>
			/// Returns null in two cases. One is when the provider has no folder for the name:
			/// GetFullLibName yields null, and File.Exists of null is false. The other is when the
			/// built file is absent. Example on Unix with provider folder /x: "ngraph" becomes
			/// /x/libngraph.so and is returned only if that file exists.
			/// </summary>
			private string? GetFullPath(string name)
			{
				name = GetFullLibName(_locationProvider.GetLocation(name), name);
				return File.Exists(name) ? name : null;
			}

			/// <summary>
			/// Adds one path when the name resolves and reports whether it did; nothing is added on
			/// false.
			/// </summary>
			private bool OptionalDependencies(string name)
			{
				var path = GetFullPath(name);
				if (path is null)
				{
					return false;
				}

				_dependencies.Add(path);

				return true;
			}

			/// <summary>
			/// All-or-nothing: paths are collected into a scratch array and copied into
			/// _dependencies only after every name resolved. Example: with json-c and bsl present
			/// but mvnc-hddl missing, the loop returns false at index 2, and neither of the first
			/// two paths is added.
			/// </summary>
			private bool OptionalDependencies(params string[] names)
			{
				var dependencies = new string[names.Length];
				for (var i = 0; i < names.Length; i++)
				{
					var path = GetFullPath(names[i]);
					if (path is null)
					{
						return false;
					}
					dependencies[i] = path;
				}

				foreach (var dependency in dependencies)
				{
					_dependencies.Add(dependency);
				}

				return true;
			}

			/// <summary>
			/// Appends only a resolved path, because RequiredFile throws before the Add when the
			/// name is missing.
			/// </summary>
			private void RequiredDependency(string name) => _dependencies.Add(RequiredFile(name));

			/// <summary>
			/// The null-coalescing throw turns a null from GetFullPath into a DllNotFoundException
			/// that names the missing library.
			/// </summary>
			private string RequiredFile(string name) => GetFullPath(name) ??
				throw new DllNotFoundException("Unable to find " + name + ".dll");

			/// <summary>
			/// Exposes the list itself; nothing is appended after the constructor finishes.
			/// </summary>
			public IEnumerable<string> Dependencies => _dependencies;

			public string FileName { get; }
		}

		/// <summary>
		/// Builds a platform file name and prepends the folder. Windows appends .dll, so "tbb"
		/// becomes tbb.dll. Unix adds a lib prefix and picks a suffix by name: "tbb" gives
		/// libtbb.so.2, "bsl" gives libbsl.so.0 and "ngraph" gives libngraph.so. An empty folder
		/// yields the bare file name, which File.Exists then checks relative to the current
		/// directory.
		/// </summary>
		private static string? GetFullLibName(string? location, string name)
		{
			// Checked before the platform switch, so a provider with no folder for the name
			// returns null without any platform check.
			if (location is null)
			{
				return null;
			}

			// ReSharper disable StringLiteralTypo
			switch (Environment.OSVersion.Platform)
			{
				case PlatformID.Win32NT:
					name += ".dll";
					break;

				case PlatformID.Unix:
					var libname = name switch
					{
						"tbb" => ".so.2",
						"bsl" or "mvnc-hddl" or "ion" => ".so.0",
						_ => ".so"
					};

					// Example: "mvnc-hddl" becomes libmvnc-hddl.so.0, and any name not listed in
					// the switch gets plain .so.
					name = "lib" + name + libname;
					break;

				default:
					// Any platform other than Windows and Unix stops here, so lookups never reach
					// File.Exists on such a platform.
					throw new PlatformNotSupportedException(
						$"Platform {Environment.OSVersion.Platform} is not supported.");
			}
			// ReSharper restore StringLiteralTypo

			return location.Length == 0 ? name : Path.Combine(location, name);
		}

		/// <summary>
		/// Yields providers lazily in priority order: the folder beside the application first, the
		/// installation tree second. The second provider is only constructed if the first did not
		/// match.
		/// </summary>
		private static IEnumerable<ILocationProvider> LocationProviders
		{
			get
			{
				yield return new NuGetPackageLocationProvider();
				yield return new ActiveInstallationLocationProvider();
			}
		}

		/// <summary>
		/// Picks the first provider whose folder holds the main library and commits to it for every
		/// dependency. Only the main library decides: a provider that has it but lacks a required
		/// dependency makes LibraryLocator throw instead of moving on. When no provider has it, the
		/// fallback throw reports that nothing was located.
		/// </summary>
		private static unsafe ILibraryLocator GetLibraryLocator()
		{
			foreach (var lp in LocationProviders)
			{
				var location = GetFullLibName(lp.GetLocation("inference_engine_c_api"), "inference_engine_c_api");
				if (location != null && File.Exists(location))
				{
					return new LibraryLocator(lp);
				}
			}

			throw new DllNotFoundException("Unable to locate required libraries.");
		}

		/// <summary>
		/// Runs once, on the first access to any member of the class. The bitness check comes
		/// before any file lookup. An exception thrown here reaches callers wrapped in
		/// TypeInitializationException, and later accesses fail the same way.
		/// </summary>
		static unsafe inference_engine_c_api()
		{
			if (!Environment.Is64BitProcess)
			{
				throw new NotSupportedException("OpenVINO requires x64 process to run.");
			}

			// Because the OpenVINO package hard-codes library name and the installation provides a specific version
			// name, we have to use the LibraryLocator trick here. Also, in this case, the dependencies must be
			// loaded first.
			var locator = GetLibraryLocator();
			// The list order matters: tbb is loaded first, then the required engine libraries and
			// MKLDNNPlugin, then whichever optional plugins were found.
			var dependencies = locator.Dependencies;
			// Records each loaded library so that a failure can unload them newest first. On
			// success the stack is simply left behind, and nothing is disposed here.
			var stack = new Stack<IDisposable>();

			try
			{
				foreach (var dependency in dependencies)
				{
					stack.Push(Library.Load(dependency));
				}

				// Pushed right after loading, so a missing export further down also unloads the
				// main library along with its dependencies.
				var ieApi = Library.Load(locator.FileName);
				stack.Push(ieApi);

				// Fills the static function-pointer fields of this class from the loaded main
				// library. They are assigned in code: mono reflects these fields as another type than
				// IntPtr and can't set them by reflection, so Binder would leave them null there.
				ie_c_api_version = (delegate* unmanaged[Cdecl]<ie_version>)LoadRequired(ieApi, "ie_c_api_version");
				// Each cast reinterprets the address returned by LoadRequired as a function
				// pointer with the field's signature. Nothing checks it against the native
				// function, so the type written in each cast must match both the field declaration
				// and the exported function.
				ie_version_free = (delegate* unmanaged[Cdecl]<ie_version*, void>)LoadRequired(ieApi, "ie_version_free");
				ie_param_free = (delegate* unmanaged[Cdecl]<ie_param*, void>)LoadRequired(ieApi, "ie_param_free");
				ie_core_create = (delegate* unmanaged[Cdecl]<sbyte*, ie_core**, IEStatusCode>)LoadRequired(ieApi, "ie_core_create");
				ie_core_free = (delegate* unmanaged[Cdecl]<ie_core**, void>)LoadRequired(ieApi, "ie_core_free");
				ie_core_get_versions = (delegate* unmanaged[Cdecl]<ie_core*, sbyte*, ie_core_versions*, IEStatusCode>)LoadRequired(ieApi, "ie_core_get_versions");
				ie_core_versions_free = (delegate* unmanaged[Cdecl]<ie_core_versions*, void>)LoadRequired(ieApi, "ie_core_versions_free");
				ie_core_read_network = (delegate* unmanaged[Cdecl]<ie_core*, sbyte*, sbyte*, ie_network**, IEStatusCode>)LoadRequired(ieApi, "ie_core_read_network");
				ie_core_read_network_from_memory = (delegate* unmanaged[Cdecl]<ie_core*, byte*, nuint, ie_blob*, ie_network**, IEStatusCode>)LoadRequired(ieApi, "ie_core_read_network_from_memory");
				ie_core_load_network = (delegate* unmanaged[Cdecl]<ie_core*, ie_network*, sbyte*, ie_config*, ie_executable**, IEStatusCode>)LoadRequired(ieApi, "ie_core_load_network");
				ie_core_set_config = (delegate* unmanaged[Cdecl]<ie_core*, ie_config*, sbyte*, IEStatusCode>)LoadRequired(ieApi, "ie_core_set_config");
				ie_core_register_plugin = (delegate* unmanaged[Cdecl]<ie_core*, sbyte*, sbyte*, IEStatusCode>)LoadRequired(ieApi, "ie_core_register_plugin");
				ie_core_register_plugins = (delegate* unmanaged[Cdecl]<ie_core*, sbyte*, IEStatusCode>)LoadRequired(ieApi, "ie_core_register_plugins");
				ie_core_unregister_plugin = (delegate* unmanaged[Cdecl]<ie_core*, sbyte*, IEStatusCode>)LoadRequired(ieApi, "ie_core_unregister_plugin");
				ie_core_add_extension = (delegate* unmanaged[Cdecl]<ie_core*, sbyte*, sbyte*, IEStatusCode>)LoadRequired(ieApi, "ie_core_add_extension");
				ie_core_get_metric = (delegate* unmanaged[Cdecl]<ie_core*, sbyte*, sbyte*, ie_param*, IEStatusCode>)LoadRequired(ieApi, "ie_core_get_metric");
				ie_core_get_config = (delegate* unmanaged[Cdecl]<ie_core*, sbyte*, sbyte*, ie_param*, IEStatusCode>)LoadRequired(ieApi, "ie_core_get_config");
				ie_core_get_available_devices = (delegate* unmanaged[Cdecl]<ie_core*, ie_available_devices*, IEStatusCode>)LoadRequired(ieApi, "ie_core_get_available_devices");
				ie_core_available_devices_free = (delegate* unmanaged[Cdecl]<ie_available_devices*, void>)LoadRequired(ieApi, "ie_core_available_devices_free");
				ie_exec_network_free = (delegate* unmanaged[Cdecl]<ie_executable**, void>)LoadRequired(ieApi, "ie_exec_network_free");
				ie_exec_network_create_infer_request = (delegate* unmanaged[Cdecl]<ie_executable*, ie_infer_request**, IEStatusCode>)LoadRequired(ieApi, "ie_exec_network_create_infer_request");
				ie_exec_network_get_metric = (delegate* unmanaged[Cdecl]<ie_executable*, sbyte*, ie_param*, IEStatusCode>)LoadRequired(ieApi, "ie_exec_network_get_metric");
				ie_exec_network_set_config = (delegate* unmanaged[Cdecl]<ie_executable*, ie_config*, IEStatusCode>)LoadRequired(ieApi, "ie_exec_network_set_config");
				ie_exec_network_get_config = (delegate* unmanaged[Cdecl]<ie_executable*, sbyte*, ie_param*, IEStatusCode>)LoadRequired(ieApi, "ie_exec_network_get_config");
				ie_infer_request_free = (delegate* unmanaged[Cdecl]<ie_infer_request**, void>)LoadRequired(ieApi, "ie_infer_request_free");
				ie_infer_request_get_blob = (delegate* unmanaged[Cdecl]<ie_infer_request*, sbyte*, ie_blob**, IEStatusCode>)LoadRequired(ieApi, "ie_infer_request_get_blob");
				ie_infer_request_set_blob = (delegate* unmanaged[Cdecl]<ie_infer_request*, sbyte*, ie_blob*, IEStatusCode>)LoadRequired(ieApi, "ie_infer_request_set_blob");
				ie_infer_request_infer = (delegate* unmanaged[Cdecl]<ie_infer_request*, IEStatusCode>)LoadRequired(ieApi, "ie_infer_request_infer");
				ie_infer_request_infer_async = (delegate* unmanaged[Cdecl]<ie_infer_request*, IEStatusCode>)LoadRequired(ieApi, "ie_infer_request_infer_async");
				ie_infer_set_completion_callback = (delegate* unmanaged[Cdecl]<ie_infer_request*, ie_complete_call_back*, IEStatusCode>)LoadRequired(ieApi, "ie_infer_set_completion_callback");
				ie_infer_request_wait = (delegate* unmanaged[Cdecl]<ie_infer_request*, long, IEStatusCode>)LoadRequired(ieApi, "ie_infer_request_wait");
				ie_infer_request_set_batch = (delegate* unmanaged[Cdecl]<ie_infer_request*, nuint, IEStatusCode>)LoadRequired(ieApi, "ie_infer_request_set_batch");
				ie_network_free = (delegate* unmanaged[Cdecl]<ie_network**, void>)LoadRequired(ieApi, "ie_network_free");
				ie_network_get_name = (delegate* unmanaged[Cdecl]<ie_network*, sbyte**, IEStatusCode>)LoadRequired(ieApi, "ie_network_get_name");
				ie_network_get_inputs_number = (delegate* unmanaged[Cdecl]<ie_network*, nuint*, IEStatusCode>)LoadRequired(ieApi, "ie_network_get_inputs_number");
				ie_network_get_input_name = (delegate* unmanaged[Cdecl]<ie_network*, nuint, sbyte**, IEStatusCode>)LoadRequired(ieApi, "ie_network_get_input_name");
				ie_network_get_input_precision = (delegate* unmanaged[Cdecl]<ie_network*, sbyte*, precision_e*, IEStatusCode>)LoadRequired(ieApi, "ie_network_get_input_precision");
				ie_network_set_input_precision = (delegate* unmanaged[Cdecl]<ie_network*, sbyte*, precision_e, IEStatusCode>)LoadRequired(ieApi, "ie_network_set_input_precision");
				ie_network_get_input_layout = (delegate* unmanaged[Cdecl]<ie_network*, sbyte*, layout_e*, IEStatusCode>)LoadRequired(ieApi, "ie_network_get_input_layout");
				ie_network_set_input_layout = (delegate* unmanaged[Cdecl]<ie_network*, sbyte*, layout_e, IEStatusCode>)LoadRequired(ieApi, "ie_network_set_input_layout");
				ie_network_get_input_dims = (delegate* unmanaged[Cdecl]<ie_network*, sbyte*, dimensions*, IEStatusCode>)LoadRequired(ieApi, "ie_network_get_input_dims");
				ie_network_get_input_resize_algorithm = (delegate* unmanaged[Cdecl]<ie_network*, sbyte*, resize_alg_e*, IEStatusCode>)LoadRequired(ieApi, "ie_network_get_input_resize_algorithm");
				ie_network_set_input_resize_algorithm = (delegate* unmanaged[Cdecl]<ie_network*, sbyte*, resize_alg_e, IEStatusCode>)LoadRequired(ieApi, "ie_network_set_input_resize_algorithm");
				ie_network_get_color_format = (delegate* unmanaged[Cdecl]<ie_network*, sbyte*, colorformat_e*, IEStatusCode>)LoadRequired(ieApi, "ie_network_get_color_format");
				ie_network_set_color_format = (delegate* unmanaged[Cdecl]<ie_network*, sbyte*, colorformat_e, IEStatusCode>)LoadRequired(ieApi, "ie_network_set_color_format");
				ie_network_get_input_shapes = (delegate* unmanaged[Cdecl]<ie_network*, input_shapes*, IEStatusCode>)LoadRequired(ieApi, "ie_network_get_input_shapes");
				ie_network_reshape = (delegate* unmanaged[Cdecl]<ie_network*, input_shapes, IEStatusCode>)LoadRequired(ieApi, "ie_network_reshape");
				ie_network_get_outputs_number = (delegate* unmanaged[Cdecl]<ie_network*, nuint*, IEStatusCode>)LoadRequired(ieApi, "ie_network_get_outputs_number");
				ie_network_get_output_name = (delegate* unmanaged[Cdecl]<ie_network*, nuint, sbyte**, IEStatusCode>)LoadRequired(ieApi, "ie_network_get_output_name");
				ie_network_get_output_precision = (delegate* unmanaged[Cdecl]<ie_network*, sbyte*, precision_e*, IEStatusCode>)LoadRequired(ieApi, "ie_network_get_output_precision");
				ie_network_set_output_precision = (delegate* unmanaged[Cdecl]<ie_network*, sbyte*, precision_e, IEStatusCode>)LoadRequired(ieApi, "ie_network_set_output_precision");
				ie_network_get_output_layout = (delegate* unmanaged[Cdecl]<ie_network*, sbyte*, layout_e*, IEStatusCode>)LoadRequired(ieApi, "ie_network_get_output_layout");
				ie_network_set_output_layout = (delegate* unmanaged[Cdecl]<ie_network*, sbyte*, layout_e, IEStatusCode>)LoadRequired(ieApi, "ie_network_set_output_layout");
				ie_network_get_output_dims = (delegate* unmanaged[Cdecl]<ie_network*, sbyte*, dimensions*, IEStatusCode>)LoadRequired(ieApi, "ie_network_get_output_dims");
				ie_network_input_shapes_free = (delegate* unmanaged[Cdecl]<input_shapes*, void>)LoadRequired(ieApi, "ie_network_input_shapes_free");
				ie_network_name_free = (delegate* unmanaged[Cdecl]<sbyte**, void>)LoadRequired(ieApi, "ie_network_name_free");
				ie_blob_make_memory = (delegate* unmanaged[Cdecl]<tensor_desc*, ie_blob**, IEStatusCode>)LoadRequired(ieApi, "ie_blob_make_memory");
				ie_blob_make_memory_from_preallocated = (delegate* unmanaged[Cdecl]<tensor_desc*, void*, nuint, ie_blob**, IEStatusCode>)LoadRequired(ieApi, "ie_blob_make_memory_from_preallocated");
				ie_blob_make_memory_with_roi = (delegate* unmanaged[Cdecl]<ie_blob*, roi*, ie_blob**, IEStatusCode>)LoadRequired(ieApi, "ie_blob_make_memory_with_roi");
				ie_blob_make_memory_nv12 = (delegate* unmanaged[Cdecl]<ie_blob*, ie_blob*, ie_blob**, IEStatusCode>)LoadRequired(ieApi, "ie_blob_make_memory_nv12");
				ie_blob_make_memory_i420 = (delegate* unmanaged[Cdecl]<ie_blob*, ie_blob*, ie_blob*, ie_blob**, IEStatusCode>)LoadRequired(ieApi, "ie_blob_make_memory_i420");
				ie_blob_size = (delegate* unmanaged[Cdecl]<ie_blob*, int*, IEStatusCode>)LoadRequired(ieApi, "ie_blob_size");
				ie_blob_byte_size = (delegate* unmanaged[Cdecl]<ie_blob*, int*, IEStatusCode>)LoadRequired(ieApi, "ie_blob_byte_size");
				ie_blob_deallocate = (delegate* unmanaged[Cdecl]<ie_blob**, void>)LoadRequired(ieApi, "ie_blob_deallocate");
				ie_blob_get_buffer = (delegate* unmanaged[Cdecl]<ie_blob*, void**, IEStatusCode>)LoadRequired(ieApi, "ie_blob_get_buffer");
				ie_blob_get_cbuffer = (delegate* unmanaged[Cdecl]<ie_blob*, void**, IEStatusCode>)LoadRequired(ieApi, "ie_blob_get_cbuffer");
				ie_blob_get_dims = (delegate* unmanaged[Cdecl]<ie_blob*, dimensions*, IEStatusCode>)LoadRequired(ieApi, "ie_blob_get_dims");
				ie_blob_get_layout = (delegate* unmanaged[Cdecl]<ie_blob*, layout_e*, IEStatusCode>)LoadRequired(ieApi, "ie_blob_get_layout");
				ie_blob_get_precision = (delegate* unmanaged[Cdecl]<ie_blob*, precision_e*, IEStatusCode>)LoadRequired(ieApi, "ie_blob_get_precision");
				ie_blob_free = (delegate* unmanaged[Cdecl]<ie_blob**, void>)LoadRequired(ieApi, "ie_blob_free");
			}
			catch
			{
				// Pops in reverse load order, so the main library is disposed before the
				// dependencies that were loaded ahead of it.
				while (stack.Count > 0)
				{
					stack.Pop().Dispose();
				}

				// A bare throw keeps the original exception and its stack trace after the cleanup.
				throw;
			}
		}

		/// <summary>
		/// Returns the export's address; an absent export fails binding with MissingMethodException.
		/// </summary>
		private static IntPtr LoadRequired(Library library, string methodName)
		{
			// A zero address counts as a missing export. Throwing here, inside the constructor's
			// try block, lets the catch unload every library loaded so far.
			IntPtr ptr = library.GetFunctionPointer(methodName);
			if (ptr == IntPtr.Zero)
				throw new MissingMethodException(nameof(inference_engine_c_api) + ": " + methodName + " not found.");

			return ptr;
		}

		/// <summary>
		/// Maps each known library name to one of four subfolders under a fixed installation root.
		/// The root and subfolders are picked by platform in the constructor, and unknown names map
		/// to null.
		/// </summary>
		private sealed class ActiveInstallationLocationProvider : ILocationProvider
		{
			public ActiveInstallationLocationProvider()
			{
				// Windows roots under the 32-bit Program Files folder and Unix under a fixed /opt
				// path. Each of the five platform switches in this constructor throws for any
				// other platform.
				var basePath = Environment.OSVersion.Platform switch
				{
					PlatformID.Win32NT => Path.Combine(Environment.GetFolderPath(Environment.
							SpecialFolder.ProgramFilesX86),
						"Intel\\openvino_2021"),
					PlatformID.Unix => "/opt/intel/openvino_2021",
					_ => throw new PlatformNotSupportedException(
						$"Platform {Environment.OSVersion.Platform} is not supported.")
				};

				// Root0 serves the main library plus the inference_engine* and plugin names listed
				// in GetLocation; Root1 to Root3 follow below in the same way.
				Root0 = Path.Combine(basePath, Environment.OSVersion.Platform switch
				{
					PlatformID.Win32NT => "inference_engine\\bin\\intel64\\Release",
					PlatformID.Unix => "inference_engine/lib/intel64",
					_ => throw new PlatformNotSupportedException(
						$"Platform {Environment.OSVersion.Platform} is not supported.")
				});

				Root1 = Path.Combine(basePath, Environment.OSVersion.Platform switch
				{
					// ReSharper disable once StringLiteralTypo
					PlatformID.Win32NT => "deployment_tools\\ngraph\\lib",
					// ReSharper disable once StringLiteralTypo
					PlatformID.Unix => "deployment_tools/ngraph/lib",
					_ => throw new PlatformNotSupportedException(
						$"Platform {Environment.OSVersion.Platform} is not supported.")
				});

				Root2 = Path.Combine(basePath, Environment.OSVersion.Platform switch
				{
					// ReSharper disable StringLiteralTypo
					PlatformID.Win32NT => "inference_engine\\external\\tbb\\bin",
					PlatformID.Unix => "inference_engine/external/tbb/lib",
					// ReSharper restore StringLiteralTypo
					_ => throw new PlatformNotSupportedException(
						$"Platform {Environment.OSVersion.Platform} is not supported.")
				});

				Root3 = Path.Combine(basePath, Environment.OSVersion.Platform switch
				{
					PlatformID.Win32NT => "deployment_tools\\inference_engine\\external\\hddl\\bin",
					// ReSharper disable once StringLiteralTypo
					PlatformID.Unix => "deployment_tools/inference_engine/external/hddl/lib",
					_ => throw new PlatformNotSupportedException(
						$"Platform {Environment.OSVersion.Platform} is not supported.")
				});
			}

			private string Root0 { get; }

			private string Root1 { get; }

			private string Root2 { get; }

			private string Root3 { get; }

			/// <summary>
			/// Names matching no arm return null, which GetFullPath reports as not found. The main
			/// library's arm uses nameof, so it always matches the class name. Example: "tbb"
			/// resolves to Root2, "onnx_importer" to Root1 and "hddlapi" to Root3.
			/// </summary>
			public string? GetLocation(string name) => name switch
			{
				nameof(inference_engine_c_api) or
				// ReSharper disable StringLiteralTypo
				"inference_engine_transformations" or
				"inference_engine" or
				"inference_engine_legacy" or
				"inference_engine_lp_transformations" or
				"clDNNPlugin" or
				"gna" or
				"GNAPlugin" or
				"HDDLPlugin" or
				"HeteroPlugin" or
				"inference_engine_ir_reader" or
				"inference_engine_onnx_reader" or
				"inference_engine_preproc" or
				"MKLDNNPlugin" or
				"MultiDevicePlugin" or
				"myriadPlugin"
					// ReSharper restore StringLiteralTypo
					=> Root0,
				// ReSharper disable StringLiteralTypo
				"ngraph" or
				// ReSharper restore StringLiteralTypo
				"onnx_importer"
					=> Root1,
				// ReSharper disable once StringLiteralTypo
				"tbb" => Root2,
				// ReSharper disable once StringLiteralTypo
				"json-c" or "ion" or "bsl" or "mvnc-hddl" or "hddlapi" => Root3,
				_ => null
			};
		}

		/// <summary>
		/// Returns the folder expected to hold a library, given its bare name, or null when the
		/// provider has no folder for it.
		/// </summary>
		private interface ILocationProvider
		{
			string? GetLocation(string name);
		}

		/// <summary>
		/// Looks in a native folder under runtimes beside the application's assembly, choosing the
		/// runtime subfolder by process bitness.
		/// </summary>
		private sealed class NuGetPackageLocationProvider : ILocationProvider
		{
			private readonly string _root;

			/// <summary>
			/// Converts Assembly.Location through Uri.LocalPath into a local file-system path and
			/// returns the folder that contains it.
			/// </summary>
			private static string GetAppPath()
			{
				return Path.GetDirectoryName(
					new Uri(typeof(NuGetPackageLocationProvider).Assembly.Location).LocalPath);
			}

			public NuGetPackageLocationProvider()
			{
				_root = Path.Combine(GetAppPath(), "runtimes",
					Environment.Is64BitProcess ? "win-x64" : "win-x86",
					"native");
			}

			/// <summary>
			/// Ignores the name, so every library, required or optional, is looked for in the same
			/// folder.
			/// </summary>
			public string GetLocation(string name) => _root;
		}

		/// <summary>
		/// What a successful lookup yields: the ordered dependency paths and the main library's
		/// full path, which is loaded after them.
		/// </summary>
		private interface ILibraryLocator
		{
			IEnumerable<string> Dependencies { get; }

			string FileName { get; }
		}
	}

	/// <summary>
	/// Marker attribute with no members. It may only be placed on fields, at most once per field,
	/// and is not inherited.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, Inherited = false, AllowMultiple = false)]
	internal sealed class OptionalImportAttribute : Attribute
	{
		public OptionalImportAttribute()
		{
		}
	}
}
