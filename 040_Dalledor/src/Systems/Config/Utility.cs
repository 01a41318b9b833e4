/*
 * Static helpers for stepping through multi-dimensional array indices and for choosing a runtime
 * type, with a fallback when the value is null.
 */
using System;

namespace Dalledor.Systems.Config
{
    internal static class Utility
    {
        /// <summary>
        /// Advances the indices like an odometer, last dimension fastest. It returns false after
        /// wrapping every dimension back to its lower bound: on a 2x3 zero-based array, {0,2}
        /// becomes {1,0} and {1,2} becomes {0,0}.
        /// </summary>
        public static bool IncrementIndex( Array array, long[] indices )
        {
            for( int i = indices.Length - 1; i != -1; i-- )
            {
                ++indices[i];
                if( indices[i] <= array.GetUpperBound( i ) )
                    return true;
                indices[i] = array.GetLowerBound( i );
            }
            return false;
        }

        public static Type GetType<T>( object value )
        {
            if( value == null )
                return typeof( T );
            return value.GetType();
        }

        public static Type GetType<T>( T value )
        {
            if( value == null )
                return typeof( T );
            return value.GetType();
        }

        public static Type GetType( Type type, object value )
        {
            if( value == null )
                return type;
            return value.GetType();
        }

        public static long[] GetDimensions( Array arr )
        {
            int rank = arr.Rank;
            long[] dimensions = new long[rank];
            for( int i = 0; i < rank; ++i )
                dimensions[i] = arr.GetLongLength( i );
            return dimensions;
        }

        /// <summary>
        /// Strips every array layer, so int[][] gives int.
        /// </summary>
        public static Type GetBaseArrayElementType( Type type )
        {
            if( type.IsArray )
                return GetBaseArrayElementType( type.GetElementType() );
            return type;
        }
    }
}
