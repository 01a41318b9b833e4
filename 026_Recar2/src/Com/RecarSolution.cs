/*
 * Presents one recognition event to COM clients. The event id and image file name are fixed at
 * construction. Camera, plate text, type, timestamp and direction are read live from the shared
 * decision-context reference on each access. SaveImageToFile writes the context's image through
 * the singleton ImageSaveService.
 */
using System;
using System.Runtime.InteropServices;
using Dalledor;
using Dalledor.Framework;
using Recar2.Imaging;

namespace Recar2.Com
{
  [ComVisible(true)]
  public sealed class RecarSolution : IRecarSolution
  {
    public long EventId { get; }
    public int CameraId => _decisionContext.Value.VideoChannel.Id;
    public string Number => _decisionContext.Value.PlateNumberData.Text;
    public string NumberType => _decisionContext.Value.PlateNumberData.NumberType;
    public DateTime TimeStamp => _decisionContext.Value.PlateNumberData.BestFrameTimeStamp;
    public string ImageFileName { get; }
    /// <summary>
    /// The enum is cast to int so COM clients receive a plain integer.
    /// </summary>
    public int MovementDirection => (int) _decisionContext.Value.MovementDirection;

    internal RecarSolution(NumberRecognizedEventArgs eargs, string imageFilename)
    {
      Verify.Argument.IsNotNull(eargs, nameof(eargs));
      // The context value is checked here because every live property dereferences it.
      Verify.Argument.IsNotNull(eargs.DecisionContext.Value, nameof(eargs.DecisionContext.Value));

      EventId = eargs.EventId;
      _decisionContext = eargs.DecisionContext;
      _imageSaveService = ImageSaveService.Instance;
      ImageFileName = imageFilename;
    }

    public void SaveImageToFile(string filename)
    {
      // When the context has no image data the call does nothing and reports nothing.
      if(_decisionContext.Value.ImageData.HasValue)
        _imageSaveService.Save(_decisionContext.Value.ImageData.Value, filename);
    }

    private readonly ImageSaveService _imageSaveService;
		private readonly IReadOnlyReference<DecisionContext> _decisionContext;
  }
}
