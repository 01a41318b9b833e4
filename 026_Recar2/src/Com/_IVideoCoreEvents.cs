using System.Runtime.InteropServices;

namespace Recar2.Com;

/// <summary>
/// Интерфейс получения событий видеоинформации
/// </summary>
[ComVisible(true)]
[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
[Guid("F7F9C112-69C4-4C40-8CE7-8EBA9DAE4077")]
public interface _IVideoCoreEvents
{
    /// <summary>
    /// Возникает при наличии видеоинформации
    /// </summary>
    /// <param name="solution">Данные видеоинформации</param>
    [DispId(0x60020000)]
    void NumberRecognized([In, MarshalAs(UnmanagedType.IDispatch)] IRecarSolution? solution);
}
