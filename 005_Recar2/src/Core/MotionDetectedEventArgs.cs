using System;

using Dalledor.Imaging;

namespace Recar2.Core;

/// <summary>
/// Представляет класс, определяющий аргументы события <see cref="IVideoChannel.TransitionMotionDetected"/>.
/// </summary>
public sealed class MotionDetectedEventArgs : EventArgs {
	/// <summary>
	/// Инициализирует новый экземпляр класс <see cref="MotionDetectedEventArgs"/>.
	/// </summary>
	/// <param name="videoChannel">Видеоканал, в котором определен пиксель активности.</param>
	/// <param name="matrix">Матрица.</param>
	/// <param name="haveMotion">Признак наличия активности.</param>
	internal MotionDetectedEventArgs(IVideoChannel videoChannel, Matrix matrix, bool haveMotion) {
		// No null checks: any argument, including the channel, may be null.
		VideoChannel = videoChannel;
		Matrix = matrix;
		HaveMotion = haveMotion;
	}

	/// <summary>
	/// True when activity is present in the channel.
	/// </summary>
	public bool HaveMotion { get; }

	public Matrix Matrix { get; }

	/// <summary>
	/// Возвращает видеоканал, в котором определен пиксель активности.
	/// </summary>
	public IVideoChannel VideoChannel { get; }
}
