using System;
using System.Collections.Generic;
using System.Drawing;
using Dalledor.Imaging;
using Dalledor.IPL;
using Dalledor.Modeling;
using Dalledor.Verify;
using Recar2.Algorithms;
using Recar2.Models;

namespace Recar2.IXRINO
{
	/// <summary>
	/// Control area processing context. Not thread safe.
	/// </summary>
	public sealed class RecogZoneContext : IDisposable
	{
		#region Context features

		private Byte _min;
		private Byte _max;

		public Symbol[] PreRecogSymbols;

		public Rectangle[] PreRecogSymbolCoords;

		public Byte[] PreRecogThresholds;

		public Model Model { get; }

		/// <summary>
		/// Zone area in original matrix.
		/// </summary>
		public Rectangle LocZone { get; private set; }

		/// <summary>
		/// Extended zone area in original matrix. Can be null.
		/// </summary>
		public LocalizationZone LocZoneEx { get; private set; }

		/// <summary>
		/// Zone matrix minimal brightness.
		/// </summary>
		public Byte MinZoneBrightness
		{
			get { return _min; }
			private set { _min = value; }
		}

		/// <summary>
		/// Zone matrix maximal brightness.
		/// </summary>
		public Byte MaxZoneBrightness
		{
			get { return _max; }
			private set { _max = value; }
		}

		/// <summary>
		///  Original matrix.
		/// </summary>
		public Matrix Frame { get; private set; }

		/// <summary>
		/// Zone matrix.
		/// </summary>
		public Matrix ZoneMatrix { get; }

		/// <summary>
		/// Determines is context holds process alg data.
		/// </summary>
		public Boolean IsActive { get; private set; }

		/// <summary>
		/// Additional stencils for recognizer.
		/// </summary>
		private List<PlateStencil> BlackOnWhiteStencils { get; set; }

		/// <summary>
		/// Additional inverted stencils for recognizer.
		/// </summary>
		private List<PlateStencil> WhiteOnBlackStencils { get; set; }

		public Boolean HasStencils
		{
			get
			{
				return BlackOnWhiteStencils != null && BlackOnWhiteStencils.Count != 0
					|| WhiteOnBlackStencils != null && WhiteOnBlackStencils.Count != 0;
			}
		}

		internal NeuroNetRecognizersSet NeuroNetRecognizers { get; }

		internal MathModelProcessorsSet MathModelProcessors { get; }

		#endregion

		#region Context ctor
		
		/// <summary>
		/// zoneMatrixCache is the single matrix handed to every context from the same cache.
		/// Preparing any of them overwrites ZoneMatrix for all.
		/// </summary>
		internal RecogZoneContext(Model model, Matrix zoneMatrixCache)
		{
			Argument.IsNotNull(model, nameof(model));
			Argument.IsNotNull(zoneMatrixCache, nameof(zoneMatrixCache));
			Model = model;
			ZoneMatrix = zoneMatrixCache;
			MathModelProcessors = new MathModelProcessorsSet(model.MathModels);
			// Math models are prepared for work. As we don't hold locks
			// we need to make our local copy of abstract data (math model)
			// into concreate recognizer.
			var recognizers = model.NeuroNetRecognizers;
			// NeuroNetRecognizers stays null when the model has no recognizers.
			if (recognizers != null && recognizers.Count > 0)
			{
				NeuroNetRecognizers = new NeuroNetRecognizersSet(recognizers);
			}
		}

		#endregion

		#region Context public methods

		public void InvertZoneMatrix()
		{
			// Only valid after Prepare and before Clear.
			State.IsTrue(IsActive, "Context must be active.");
			MatrixUtility.InverMatrixInPlace(ZoneMatrix);
			var min = MinZoneBrightness;
			var max = MaxZoneBrightness;
			// Inversion reverses order, so the bounds swap. For example, 30..200 becomes 55..225.
			MinZoneBrightness = (Byte)(255 - max);
			MaxZoneBrightness = (Byte)(255 - min);
		}

		#endregion

		#region Context Prepare methods

		public void Prepare(Matrix matrix, Rectangle zone)
		{
			Argument.IsNotNull(matrix, nameof(matrix));
			State.IsNotDisposed(this, IsDisposed);
			LocZone = zone;
			Frame = matrix;
			matrix.CopyTo(ZoneMatrix, zone);
			// Backing fields are used because properties cannot be passed as out arguments.
			Analyzing.MinMax(ZoneMatrix, out _min, out _max);
			IsActive = true;
		}

		public void Prepare(Matrix matrix, LocalizationZone zone)
		{
			Argument.IsNotNull(matrix, nameof(matrix));
			Argument.IsNotNull(zone, nameof(zone));
			State.IsNotDisposed(this, IsDisposed);
			LocZoneEx = zone;
			LocZone = zone.Zone;
			Frame = matrix;
			matrix.CopyTo(ZoneMatrix, LocZone);
			Analyzing.MinMax(ZoneMatrix, out _min, out _max);
			IsActive = true;
		}

		#endregion

		#region Context Clear methods

		/// <summary>
		/// ZoneMatrix, LocZone, the brightness bounds and the stencils are kept. Only per-frame
		/// results and the active flag are reset.
		/// </summary>
		public void Clear()
		{
			// --- clear preproccessed info
			PreRecogSymbols = null;
			PreRecogSymbolCoords = null;
			PreRecogThresholds = null;
			// --- clear matrix
			Frame = null;
			// --- finish process
			IsActive = false;
			LocZoneEx = null;
		}

		#endregion

		#region Context Fetch methods

		public Boolean HasStencilsOfColor(StencilColor stencilColor)
		{
			var stencils = GetStencils(stencilColor);
			return stencils != null && stencils.Count != 0;
		}

		/// <summary>
		/// Returns null until FetchStencils has added a stencil of that color. Any other color
		/// throws.
		/// </summary>
		public IReadOnlyList<PlateStencil> GetStencils(StencilColor stencilColor)
		{
			switch (stencilColor)
			{
				case StencilColor.BlackOnWhite:
					return BlackOnWhiteStencils;
				case StencilColor.WhiteOnBlack:
					return WhiteOnBlackStencils;
				default:
					throw new ArgumentException("Invalid stencil color.", nameof(stencilColor));
			}
		}

		/// <summary>
		/// Rebuilds both lists from Model.Stencils. The lists are reused, not replaced. A missing
		/// weight means 1.0, a weight of 0 or less drops the stencil, and a weight above 1 is
		/// clamped. For example, 1.7 becomes 1.0.
		/// </summary>
		public void FetchStencils(IReadOnlyDictionary<PlateStencilData, Double> stencilWeights)
		{
			BlackOnWhiteStencils?.Clear();
			WhiteOnBlackStencils?.Clear();
			foreach (var stencilRaw in Model.Stencils)
			{
				var stencilWeight = 1.0;
				if (stencilWeights == null || !stencilWeights.TryGetValue(stencilRaw, out stencilWeight))
				{
					// TryGetValue sets the out value to 0 on a miss, so the default must be
					// restored here.
					stencilWeight = 1.0;
				}
				// --- no need to add stencil with 0 weight
				if (stencilWeight <= 0.0)
				{
					continue;
				}
				// --- reset weight if invalid
				if (stencilWeight > 1.0)
				{
					stencilWeight = 1.0;
				}

				// Stencils of any other color are ignored.
				switch (stencilRaw.Color)
				{
					case StencilColor.BlackOnWhite:
						if (BlackOnWhiteStencils == null)
						{
							BlackOnWhiteStencils = new List<PlateStencil>();
						}
						BlackOnWhiteStencils.Add(new PlateStencil(stencilRaw, stencilWeight));
						break;
					case StencilColor.WhiteOnBlack:
						if (WhiteOnBlackStencils == null)
						{
							WhiteOnBlackStencils = new List<PlateStencil>();
						}
						WhiteOnBlackStencils.Add(new PlateStencil(stencilRaw, stencilWeight));
						break;
				}
			}
		}

		#endregion

		#region IDisposable

		public Boolean IsDisposed { get; private set; }

		public void Dispose()
		{
			if (!IsDisposed)
			{
				Clear();
				// ZoneMatrix is not disposed, since other contexts share it.
				NeuroNetRecognizers?.Dispose();
				IsDisposed = true;
			}
		}

		#endregion
	}
}
