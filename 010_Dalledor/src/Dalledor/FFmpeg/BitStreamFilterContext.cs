/*
 * Wraps a native AVBSFContext, a bitstream filter instance that consumes and produces packets. The
 * constructor resolves the filter and class wrappers and builds CodecParameters views over the
 * input and output parameter structs without taking ownership of them. The output view is marked
 * read-only. The time base accessors go through SafeGetPointer, which throws once the object is
 * disposed.
 */
using System;
using System.Runtime.CompilerServices;
using FFmpeg;
using Dalledor.FFmpeg.Common;

namespace Dalledor.FFmpeg;

public unsafe partial class BitStreamFilterContext : DisposableBase, IOptionsContainer, IPointerProvider, IPacketConsumer, IPacketProducer {
	private AVBSFContext* _context;
	private readonly bool _ownsPointer;

	internal BitStreamFilterContext(AVBSFContext* context, bool ownsPointer) {
		_context = context;
		_ownsPointer = ownsPointer;

		// A borrowed context is not this object's to release, so finalization is switched off;
		// only an owned pointer is left for the finalizer.
		if (!ownsPointer)
			GC.SuppressFinalize(this);

		Filter = Library.BitStreamFilters.GetBitStreamFilter(context->filter);
		Class = Library.ClassesLookup.GetRequiredWrapper(context->av_class);

		Options = new ObjectOptions(this);
		Children = new ChildObjects(this);

		InputCodecParameters = CodecParameters.Create(context->par_in, false);
		OutputCodecParameters = CodecParameters.Create(context->par_out, false);
		// Callers may change the input parameters, but the output parameters are made read-only
		// here.
		OutputCodecParameters.IsReadOnly = true;
	}

	internal AVBSFContext* Pointer
		=> _context;

	public BitStreamFilter Filter { get; }
	public Class Class { get; }
	public ObjectOptions Options { get; }
	public ChildObjects Children { get; }

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private AVBSFContext* SafeGetPointer() {
		Verify.State.IsNotDisposed(this, IsDisposed);
		return _context;
	}

	public Rational InputTimeBase {
		get => new(SafeGetPointer()->time_base_in);
		set => SafeGetPointer()->time_base_in = value.ToNative();
	}
	public Rational OutputTimeBase
		=> new(SafeGetPointer()->time_base_out);

	public CodecParameters InputCodecParameters { get; private set; }
	public CodecParameters OutputCodecParameters { get; private set; }

	void* IPointerProvider.Pointer => _context;
}
