using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Dalledor.NeuroNet
{
	/// <summary>
	/// Упрощенный аналог <see cref="T:Dalledor.NeuroNet.NeuroData"/> для случая
	/// сохранения в памяти.
	/// </summary>
	public sealed unsafe partial class NeuroDataStorageSlot : IDisposable, ICloneable
	{
		/// <summary>
		/// Both blocks are unmanaged memory that Clear releases with Marshal.FreeHGlobal. A null
		/// pointer means the slot holds nothing, and its length is then zero.
		/// </summary>
		private double* _weights;
		private double* _activities;
		private ulong _weights_len, _activities_len;

		public NeuroDataStorageSlot()
		{
			_weights				=	null;
			_activities				=	null;
			_weights_len			=	0;
			_activities_len			=	0;
		}

		#region IDisposable implementation

		/// <summary>
		/// Both Dispose paths call Clear, so the finalizer releases the memory the same way an
		/// explicit Dispose would.
		/// </summary>
		~NeuroDataStorageSlot() { this.Dispose(false); }

		private void Dispose_Cleanup()
		{
			Clear();
		}

		private void Panic_Dispose_Cleanup()
		{
			Clear();
		}

		[HandleProcessCorruptedStateExceptions]
		protected void Dispose( bool disposing )
		{
			if( disposing )
				Dispose_Cleanup();
			else
				Panic_Dispose_Cleanup();
		}

		public void Dispose()
		{
			Dispose( true );
			GC.SuppressFinalize( this );
			GC.KeepAlive( this );
		}

		/// <summary>
		/// Calling this again does nothing once both pointers are null. Each length is reset only
		/// together with its own pointer.
		/// </summary>
		public void Clear()
		{
			if( null != _weights )
			{
				Marshal.FreeHGlobal( (IntPtr)_weights );
				_weights			=	null;
				_weights_len		=	0;
			}
			if( null != _activities )
			{
				Marshal.FreeHGlobal( (IntPtr)_activities );
				_activities			=	null;
				_activities_len		=	0;
			}
		}
		#endregion

		#region ICloneable implementation

		/// <summary>
		/// Clones this instance
		/// </summary>
		/// <returns>cloned instance</returns>
		public object Clone()
		{
			NeuroDataStorageSlot clone=new NeuroDataStorageSlot();
			// An empty slot passes null pointers and zero lengths, so cloning it gives another
			// empty slot.
			clone.StoreData( _weights, _weights_len, _activities, _activities_len );

			GC.KeepAlive( this );
			return clone;
		}

		#endregion

		/// <summary>
		/// Указатель на массив весовых коэффициентов.
		/// </summary>
		internal double* Weights{ get{ return _weights; } }

		/// <summary>
		/// Указатель на массив выходных значений нейронов.
		/// </summary>
		internal double* Activities{ get{ return _activities; } }

		/// <summary>
		/// Проверяет, хранятся ли в слоте данные с такой же структурой сети.
		/// </summary>
		/// <param name="weightsLen">Количество весовых коэффициентов в склоне данных.</param>
		/// <param name="activitiesLen">Количество значений активности в склоне данных.</param>
		/// <returns>true - если данные массивов с такой же структурой.</returns>
		internal bool ValidateData( ulong weightsLen, ulong activitiesLen )
		{
			// Only the two counts are compared, not the contents. An empty slot matches only a
			// network whose counts are both zero.
			if( weightsLen==_weights_len && activitiesLen==_activities_len )
				return true;
			return false;
		}
	}
}
