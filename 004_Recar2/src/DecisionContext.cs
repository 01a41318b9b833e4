/*
 * Bundles one recognition decision with its frame, an optional plate image, optional linked video
 * frames, the movement direction and the video channel, and derives a PlateNumberData snapshot
 * from the decision once, in the internal constructor. The decision, frame and channel references
 * must be non-null; the plate image and linked frames may stay null, so readers of those two
 * properties must check.
 */
using System;
using System.Collections.Generic;
using Dalledor;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.IPL.Primitives;
using Recar2.Algorithms;
using Recar2.Core;

namespace Recar2
{
	/// <summary>
	/// Контекст решения.
	/// </summary>
	public class DecisionContext
	{
		/// <summary>
		/// Решение.
		/// </summary>
		[NotNull]
		protected IReadOnlyReference<Decision> Decision;

		/// <summary>
		/// Направление движения ТС.
		/// </summary>
		public MovementDirection MovementDirection { get; }

		/// <summary>
		/// Кадр-привязка.
		/// </summary>
		[NotNull]
		public IReadOnlyReference<ImageData> ImageData { get; }

		/// <summary>
		/// Изображение номера.
		/// </summary>
		[CanBeNull]
		public IReadOnlyReference<ImageData> PlateImageData { get; }

		/// <summary>
		/// Кадры видеоанализа.
		/// </summary>
		[CanBeNull]
		public IReadOnlyList<LinkedVideoFrame> LinkedVideoFrames { get; }

		/// <summary>
		/// Видеоканал.
		/// </summary>
		[NotNull]
		public IVideoChannel VideoChannel { get; }

		/// <summary>
		/// Данные номера.
		/// </summary>
		public PlateNumberData PlateNumberData { get; }


		internal DecisionContext(IReadOnlyReference<Decision> decision, MovementDirection movementDirection, IReadOnlyReference<ImageData> imageData,
		 IVideoChannel videoChannel, IReadOnlyReference<ImageData> plateImageData = null, IReadOnlyList<LinkedVideoFrame> linkedVideoFrames = null)
		{
			Verify.Argument.IsNotNull(decision, nameof(decision));
			Verify.Argument.IsNotNull(imageData, nameof(imageData));
			Verify.Argument.IsNotNull(videoChannel, nameof(videoChannel));

			Decision = decision;
			MovementDirection = movementDirection;
			ImageData = imageData;
			VideoChannel = videoChannel;
			PlateImageData = plateImageData;

			if (linkedVideoFrames != null)
				LinkedVideoFrames = linkedVideoFrames;

			// When the decision reference holds no value, number and stencil become empty strings
			// instead of reading through a missing value.
			var number = Decision.HasValue ? Decision.Value.Plate.Number : string.Empty;
			var stencil = Decision.HasValue ? Decision.Value.Plate.Stencil : string.Empty;
			// A missing decision value or missing plate bounds both yield null here, which the
			// next statement replaces with Rectangle.Empty.
			var bounds = Decision.Value?.Plate.Bounds?.ToBoundedRectangle();

			// Timestamp and confidence also fall back, to DateTime.MinValue and 0, when the
			// decision value is null, so a context built from an empty decision still carries a
			// PlateNumberData.
			PlateNumberData = new PlateNumberData(number, stencil, bounds ?? Dalledor.Primitives.Rectangle.Empty,
				Decision.Value != null ? Decision.Value.Timestamp : DateTime.MinValue, Decision.Value != null ? Decision.Value.Confidence : 0);
		}

		/// <summary>
		/// Возвращает строку, представляющую текущий объект.
		/// </summary>
		public override string ToString() => PlateNumberData.Text;
	}
}
