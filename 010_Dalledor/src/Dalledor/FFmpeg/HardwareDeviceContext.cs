/*
 * Wraps a native buffer reference whose data is a hardware device context. The constructor reads
 * the context pointer, its class and device type once and records whether the context is
 * initialized. Options and children are exposed through wrappers that take this instance as their
 * pointer provider. When the wrapper does not own the buffer, finalization is suppressed.
 */
using System;
using System.Runtime.CompilerServices;
using FFmpeg;
using Dalledor.FFmpeg.Common;
using static FFmpeg.AVHWDeviceType;

namespace Dalledor.FFmpeg;

/// <summary>
/// Provides access to the underlying HWDeviceContext and
/// a reference-counted AVBufferRef containing it.
/// </summary>
public unsafe partial class HardwareDeviceContext : DisposableBase, IOptionsContainer, IPointerProvider
{
    private AVBufferRef* _bufferRef;
    private readonly bool _ownsPointer;

    internal HardwareDeviceContext(
        AVBufferRef* bufferRef,
        bool ownsPointer,
        bool isInitialized)
    {
        _bufferRef = bufferRef;
        _ownsPointer = ownsPointer;

        // bufferRef is dereferenced here with no check, so callers must pass a non-null buffer
        // whose data is a device context.
        Pointer = (AVHWDeviceContext*) bufferRef->data;
        Class = Library.ClassesLookup.GetRequiredWrapper(Pointer->av_class);
            
        Options = new ObjectOptions(this);
        Children = new ChildObjects(this, (InstanceLookupDelegate?)null);
        // The device type is read once, so later changes to the native field are not reflected.
        HardwareDeviceType = (HardwareDeviceType) Pointer->type;
        IsInitialized = isInitialized;

        // Without ownership this object must never release the native buffer, so its finalizer is
        // turned off.
        if (!_ownsPointer)
            GC.SuppressFinalize(this);
    }

    internal AVBufferRef* BufferReference => _bufferRef;

    internal AVHWDeviceContext* Pointer { get; }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private AVBufferRef* SafeGetPointer()
    {
        // Only this accessor checks for disposal; Pointer and BufferReference return their values
        // without it.
        Verify.State.IsNotDisposed(this, IsDisposed);
        return _bufferRef;
    }

    /// <inheritdoc/>
    public Class Class { get; }

    /// <inheritdoc/>
    public ObjectOptions Options { get; }
        
    /// <inheritdoc/>
    public ChildObjects Children { get; }

    /// <summary>
    /// Gets the device type.
    /// </summary>
    public HardwareDeviceType HardwareDeviceType { get; }

    /// <summary>
    /// Gets a value indicating whether this instance is initialized.
    /// </summary>
    public bool IsInitialized { get; private set; }

    unsafe void* IPointerProvider.Pointer => Pointer;
}
