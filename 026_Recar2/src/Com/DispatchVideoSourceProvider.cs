/*
 * Registers the push-fed DispatchVideoSource type. Each CreateVideoSource call returns a new
 * instance, and no setup control is offered.
 */
using System;
using Dalledor.Setup;
using Dalledor.Video;


namespace Recar2.Com
{
  internal sealed class DispatchVideoSourceProvider : IVideoSourceProvider
  {
    /// <summary>
    /// Any call throws NotSupportedException.
    /// </summary>
    public ISetupControl CreateSetupControl(IVideoSource source) => throw new NotSupportedException();

    public IVideoSource CreateVideoSource()
    {
      return new DispatchVideoSource();
    }

		public string Description => "Видеоисточник импорта из COM";

		public string Name => "COM-объект";

		public Type SourceType => typeof(DispatchVideoSource);
	}
}
