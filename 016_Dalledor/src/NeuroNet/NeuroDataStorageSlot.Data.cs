using System;
using System.Runtime.InteropServices;

namespace Dalledor.NeuroNet
{
	public sealed unsafe partial class NeuroDataStorageSlot
	{
		/// <summary>
		/// Copies the weights and activities into blocks of its own, releasing what it held before.
		/// </summary>
		internal void StoreData( double* weights, ulong weightsLen, double* activities, ulong activitiesLen )
		{
			Clear();
			if( null != weights && weightsLen > 0 )
			{
				_weights = (double*)Marshal.AllocHGlobal( checked( (IntPtr)(long)( weightsLen * sizeof(double) ) ) );
				Buffer.MemoryCopy( weights, _weights, weightsLen * sizeof(double), weightsLen * sizeof(double) );
				_weights_len = weightsLen;
			}
			if( null != activities && activitiesLen > 0 )
			{
				_activities = (double*)Marshal.AllocHGlobal( checked( (IntPtr)(long)( activitiesLen * sizeof(double) ) ) );
				Buffer.MemoryCopy( activities, _activities, activitiesLen * sizeof(double), activitiesLen * sizeof(double) );
				_activities_len = activitiesLen;
			}
		}

		/// <summary>
		/// Copies the stored blocks back; the caller has checked the sizes with ValidateData.
		/// </summary>
		internal void RestoreData( double* weights, double* activities )
		{
			if( null != _weights )
				Buffer.MemoryCopy( _weights, weights, _weights_len * sizeof(double), _weights_len * sizeof(double) );
			if( null != _activities )
				Buffer.MemoryCopy( _activities, activities, _activities_len * sizeof(double), _activities_len * sizeof(double) );
		}
	}
}
