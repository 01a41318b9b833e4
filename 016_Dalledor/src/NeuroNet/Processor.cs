namespace Dalledor.NeuroNet
{
	/// <summary>
	/// Предоставляет информацию о текущем процессоре.
	/// </summary>
	public static partial class Processor
	{
		/// <summary>
		/// Every getter calls CheckFeaturesSupport while this is false. The flags below keep their
		/// initial false value until that check changes them.
		/// </summary>
		private static bool				tested=false;
		/// <summary>
		/// Each flag starts false, so a feature reads as unsupported unless the check sets it.
		/// </summary>
		private static bool				MMX=false,	//MMX support
										SSE=false,	//SSE?
										SSE2=false,	//SSE2?
										_3DNOW=false,	//3DNow!
										_3DNOWExt=false;//Extended 3Dnow!
		
		private static object			lockobj=new object();
		
		/// <summary>
		/// Определяет, обнаружен ли процессор, поддерживающий инструкции SSE2.
		/// </summary>
		public static bool SupportsSSE2{ get { if( false==tested ) CheckFeaturesSupport(); return SSE2; } }

		/// <summary>
		/// Определяет, обнаружен ли процессор, поддерживающий инструкции SSE.
		/// </summary>
		public static bool SupportsSSE{ get { if( false==tested ) CheckFeaturesSupport(); return SSE; } }

		/// <summary>
		/// Определяет, обнаружен ли процессор, поддерживающий инструкции MMX.
		/// </summary>
		public static bool SupportsMMX{ get { if( false==tested ) CheckFeaturesSupport(); return MMX; } }

		/// <summary>
		/// Определяет, обнаружен ли процессор, поддерживающий инструкции 3DNow!.
		/// </summary>
		public static bool Supports3DNow{ get { if( false==tested ) CheckFeaturesSupport(); return _3DNOW; } }

		/// <summary>
		/// Определяет, обнаружен ли процессор, поддерживающий расширенные инструкции 3DNow!.
		/// </summary>
		public static bool Supports3DNowExt{ get { if( false==tested ) CheckFeaturesSupport(); return _3DNOWExt; } }
	}
}
