using System.Runtime.InteropServices;

namespace Recar2.Com;

/// <summary>
/// Представляет метод обратного вызова для оповещения клиента о наличии видеоинформации
/// </summary>
/// <param name="solution">Данные видеоинформации</param>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
[ComVisible(false)]
public delegate void NumberRecognizedHandler([In, MarshalAs(UnmanagedType.IDispatch)] IRecarSolution solution);
