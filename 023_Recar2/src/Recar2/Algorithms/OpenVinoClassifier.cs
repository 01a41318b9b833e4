/*
 * Defines the shared base for classifiers that run a model looked up by id through an OpenVINO
 * model provider, along with the option and metadata types passed alongside them. The base class
 * fetches its model lazily from the provider and fetches it again whenever the cached one is null
 * or disposed. Callers holding an image matrix use the virtual Process overload, which locks the
 * pixel data, wraps it as a reference and hands it to the abstract overload that each subclass
 * implements.
 */
using System;
using Dalledor;
using Dalledor.Diagnostics.Logs;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Primitives;
using Dalledor.Verify;
using Recar2.Models;

namespace Recar2.Algorithms;

public class OpenVinoClassifierOptions
{
    public Rectangle RecognitionZone { get; set; } = new(0, 0, 1, 1);
    public RectangleF RecognitionZoneF { get; set; } = DefaultRecognitionZone;

    /// <summary>
    /// Starts at the origin with a 1 by 1 size; being static, it is set before any instance
    /// initializer reads it for RecognitionZoneF.
    /// </summary>
    public static readonly RectangleF DefaultRecognitionZone = new RectangleF(RectangleF.Empty.Location, new SizeF(1, 1));

    [CanBeNull]
    public Converter<ImageDataFormat, ImageDataFormat>? FormatConverter { get; set; }
}

public abstract class OpenVinoClassifier<TResult> : IDisposable
{
    protected readonly IOpenVinoModelsProvider ModelsProvider;
    public readonly string ModelId;
    private OpenVinoModel? _model;

    public abstract TResult Process(IReadOnlyReference<ImageData> image, OpenVinoProcessMetaData? metaData = null);

    [NotNull]
    protected static readonly ILog Log = LogManager.GetLog(typeof(OpenVinoClassifier<TResult>));

    [CanBeNull]
    protected OpenVinoModel? Model
    {
        get
        {
            // Fetching again here lets a disposed model be replaced on the next access.
            if (_model is null || _model.IsDisposed)
            {
                _model = ModelsProvider.GetModel(ModelId);
            }

            return _model;
        }
    }

    protected float Weight => ModelsProvider.GetWeight(ModelId);
    /// <summary>
    /// Reading Model may ask the provider for the model, so this check can trigger a fetch.
    /// </summary>
    public bool IsInitialized => Model?.ExecutableNetwork is not null;
    protected PixelMode PixelMode { get; }
    protected NormalizationMethod NormalizationMethod { get; }
    
    [CanBeNull]
    protected string? Requester { get; }

    protected OpenVinoClassifier(string modelId, IOpenVinoModelsProvider modelProvider, PixelMode pixelMode = PixelMode.Absolute, NormalizationMethod normalizationMethod = NormalizationMethod.None, string? requester = null)
    {
        Argument.IsNeitherNullNorWhitespace(modelId, nameof(modelId));
        Argument.IsNotNull(modelProvider, nameof(modelProvider));

        ModelId = modelId;
        ModelsProvider = modelProvider;
        PixelMode = pixelMode;
        NormalizationMethod = normalizationMethod;
        // A null or blank requester falls back to the runtime type name, so a subclass reports its
        // own class name.
        Requester = !string.IsNullOrWhiteSpace(requester) ? requester : GetType().Name;
    }

    public bool IsDisposed { get; private set; }

    protected virtual void Dispose(bool disposing)
    {
        if (!IsDisposed)
        {
            if (disposing)
            {
                // Goes through the Model getter, so a null or disposed cached model is fetched
                // from the provider before this disposal.
                Model?.Dispose();
                IsDisposed = true;
            }
        }
    }

    public void Dispose()
    {
        Dispose(true);
    }

    public virtual TResult Process(IImageMatrix imageMatrix,
        OpenVinoProcessMetaData? metaData = null)
    {
        Verify.Argument.IsNotNull(imageMatrix, nameof(imageMatrix));

        // Both the lock and the reference are released when this method returns, so the abstract
        // Process must finish with the image data inside the call.
        using var imageData = imageMatrix.LockData();
        using var reference = Reference.FromInstance(imageData);
        return Process(reference, metaData);
    }
}

public sealed class OpenVinoProcessMetaData
{
    public OpenVinoProcessMetaData(PlateStencilType plateStencilType, System.Collections.Generic.IEnumerable<BoundDetection>? detections = null)
    {
        PlateStencilType = plateStencilType;
        BoundDetections = detections;
    }

    public OpenVinoProcessMetaData()
    {
        PlateStencilType = PlateStencilType.Undefined;
        BoundDetections = null;
    }

    public System.Collections.Generic.IEnumerable<BoundDetection>? BoundDetections { get; }
    public PlateStencilType PlateStencilType { get; }
}


public struct BoundDetection
{
    public Rectangle Rectangle { get; }
    public float Confidence { get; }

    public BoundDetection(Rectangle rectangle, float confidence)
    {
        Rectangle = rectangle;
        Confidence = confidence;
    }
}
