/*
 * Exception for transform settings that can't be applied, thrown by
 * AffineSpatialImageTransform.Prepare when its matrix is near singular; the protected constructor
 * lets the runtime deserialize it.
 */
using System;
using System.Runtime.Serialization;

namespace Dalledor.IPL
{
  [Serializable]
  public class InvalidTransformConfigurationException : Exception
  {
    #region Construction

    public InvalidTransformConfigurationException()
    {
    }

    public InvalidTransformConfigurationException(string message) : base(message)
    {
    }

    public InvalidTransformConfigurationException(string message, Exception inner) : base(message, inner)
    {
    }

    protected InvalidTransformConfigurationException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }

    #endregion
  }
}
