/*
 * Validates and draws a Belarus plate from data a subclass passes in: a sample plate that marks
 * each slot as digit, letter or '-', one rectangle per slot, and the brushes and pen. Draw paints
 * inside a scale transform and then restores the caller's transform.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2.Controls {

	public abstract class BaseByStencilImpl : BaseByStencil {

		/// <summary>
		/// The sample plate must be at least as long as mainPartPositions, since Validate reads it
		/// slot by slot.
		/// </summary>
		protected BaseByStencilImpl(
			string samplePlate,
			RectangleF[] mainPartPositions,
			Brush textBrush,
			Brush backgroundBrush,
			Pen textPen ) {
			_samplePlate = samplePlate;
			_mainPartPositions = mainPartPositions;
			_textBrush = textBrush;
			_backgroundBrush = backgroundBrush;
			_textPen = textPen;
			_plateLength = mainPartPositions.Length;
		}

		public override string SamplePlate => _samplePlate;
		private readonly string _samplePlate;

		#region Validation methods

		public override bool Validate( string plate ) {
			// A null plate also fails here, because null never equals the slot count.
			if( plate?.Length != _plateLength ) {
				return false;
			}

			for( var i = 0; i < _mainPartPositions.Length; i++ ) {
				// A slot holding '-' in the sample must be '-'. Without this branch the sample's '-' would
				// be checked as a letter and always fail.
				if( _samplePlate[ i ] == '-' ) {
					if( !ValidateSymbol( plate[ i ], '-' ) )
						return false;
					continue;
				}

				// With sample "1234ab-5", "1234АВ-5" passes because Cyrillic look-alikes map to
				// Latin letters. '#' is accepted in both digit and letter slots.
				if( Char.IsNumber( _samplePlate[ i ] ) ) {
					if( !ValidateNumber( plate[ i ] ) )
						return false;
				} else {
					if( !ValidateSymbol( plate[ i ] ) )
						return false;
				}
			}
			return true;
		}

		#endregion

		#region Drawing methods

		public override void Draw( Graphics gx, Rectangle targetRect, string plate ) {
			FixPaintRect( ref targetRect );
			var mx = gx.Transform;
			gx.Transform = SetScale( targetRect );
			RenderBorderWithFlag( gx, _textBrush, _backgroundBrush );
			RenderByGlyph( gx, _textPen );
			if( !String.IsNullOrEmpty( plate ) ) {
				RenderPlate( gx, _textBrush, _mainPartPositions, plate );
			}

			gx.Transform = mx;
		}

		#endregion

		#region Positioning fields

		private readonly Brush _textBrush;
		private readonly Brush _backgroundBrush;
		private readonly Pen _textPen;
		private readonly RectangleF[] _mainPartPositions;
		private readonly int _plateLength;

		#endregion
	}
}
