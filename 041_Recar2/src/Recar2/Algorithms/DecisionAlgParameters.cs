/*
 * Keeps an immutable set of tuning values for the plate decision step, with three preset instances
 * and a serializer that reads and writes each value under a fixed string key. GetDefaults maps a
 * VideoChannelMode to a preset, and GetSerializer pairs that preset with a SerializerImpl that
 * uses the preset's values as fallbacks when reading. The two other presets copy most values from
 * Defaults, so Defaults must be initialized before them. Static property initializers run in
 * textual order, which is why Defaults is declared first.
 */
using System;
using Dalledor.AppServices;
using Dalledor.Primitives;
using Dalledor.Storage;
using Dalledor.Verify;

namespace Recar2.Algorithms
{
    public class DecisionAlgParameters
    {
        #region Defaults

        /// <summary>
        /// Baseline preset: a 1.5 s decision timeout, at least 3 and at most 15 frames, one
        /// unrecognized character allowed and a 0.6 minimum decision threshold. DefaultsFast and
        /// DefaultsTablet read their other values from this instance, so changing a value here also
        /// changes it in those presets unless they set it themselves.
        /// </summary>
        public static DecisionAlgParameters Defaults { get; } = new DecisionAlgParameters(
            decisionTimeout: TimeSpan.FromMilliseconds(1500),
            maxProbDifference: 0.2,
            minDecisionThreshold: 0.6,
            minDecisionFrames: 3,
            minUnrecogDecisionFrames: 14,
            maxDecisionFrames: 15,
            maxAllowedUnrecognizedChars: 1,
            selectBestPlateForStencilStep: false,
            motionTimeout: TimeSpan.FromSeconds(10),
            makeUnrecogDecisionByMotion: false,
            frameNumberFromDetectMotion: 10,
            isImproveBestResult: true,
            isImproveUnrecogSymbols: true,
            intersectionThreshold: 0.7,
            valueSymbolCoef: 0.5);


        /// <summary>
        /// Differs from Defaults only in a 500 ms decision timeout and a minimum of 2 frames. Every
        /// other value is read from Defaults when this property is initialized.
        /// </summary>
        public static DecisionAlgParameters DefaultsFast { get; } = new DecisionAlgParameters(
            decisionTimeout: TimeSpan.FromMilliseconds(500),
            maxProbDifference: Defaults.MaxProbDifference,
            minDecisionThreshold: Defaults.MinDecisionThreshold,
            minDecisionFrames: 2, // !!!
            minUnrecogDecisionFrames: Defaults.MinUnrecogDecisionFrames,
            maxDecisionFrames: Defaults.MaxDecisionFrames,
            maxAllowedUnrecognizedChars: Defaults.MaxAllowedUnrecognizedChars,
            selectBestPlateForStencilStep: Defaults.SelectBestPlateForStencilStep,
            motionTimeout: Defaults.MotionTimeout,
            makeUnrecogDecisionByMotion: Defaults.MakeUnrecogDecisionByMotion,
            frameNumberFromDetectMotion: Defaults.FrameNumberFromDetectMotion,
            isImproveBestResult: Defaults.IsImproveBestResult,
            isImproveUnrecogSymbols: Defaults.IsImproveUnrecogSymbols,
            intersectionThreshold: Defaults.IntersectionThreshold,
            valueSymbolCoef: Defaults.ValueSymbolCoef);
            

        /// <summary>
        /// Holds the same values as DefaultsFast: a 500 ms timeout, a minimum of 2 frames, and a
        /// maximum of 15 frames written out explicitly, which matches the value in Defaults. It is
        /// still a separate instance, so GetSerializer gives it its own serializer rather than the
        /// shared one.
        /// </summary>
        public static DecisionAlgParameters DefaultsTablet { get; } = new DecisionAlgParameters(
            decisionTimeout: TimeSpan.FromMilliseconds(500),
            maxProbDifference: Defaults.MaxProbDifference,
            minDecisionThreshold: Defaults.MinDecisionThreshold,
            minDecisionFrames: 2, // !!!
            minUnrecogDecisionFrames: Defaults.MinUnrecogDecisionFrames,
            maxDecisionFrames: 15, // !!!
            maxAllowedUnrecognizedChars: Defaults.MaxAllowedUnrecognizedChars,
            selectBestPlateForStencilStep: Defaults.SelectBestPlateForStencilStep,
            motionTimeout: Defaults.MotionTimeout,
            makeUnrecogDecisionByMotion: Defaults.MakeUnrecogDecisionByMotion,
            frameNumberFromDetectMotion: Defaults.FrameNumberFromDetectMotion,
            isImproveBestResult: Defaults.IsImproveBestResult,
            isImproveUnrecogSymbols: Defaults.IsImproveUnrecogSymbols,
            intersectionThreshold: Defaults.IntersectionThreshold,
            valueSymbolCoef: Defaults.ValueSymbolCoef);
            

        #endregion


        #region Serialization

        /// <summary>
        /// Shared serializer for the Defaults preset. GetSerializer returns this instance instead
        /// of allocating a new one when it is given Defaults.
        /// </summary>
        public static IParametersSerializer<DecisionAlgParameters> Serializer { get; } = new SerializerImpl(Defaults);


        public static IParametersSerializer<DecisionAlgParameters> GetSerializer(DecisionAlgParameters defaults)
        {
            Argument.IsNotNull(defaults, "defaults");

            // Reuse is decided by reference identity, not by value. A separately constructed
            // object with the same values as Defaults gets its own SerializerImpl, and so do
            // DefaultsFast and DefaultsTablet.
            return ReferenceEquals(defaults, Defaults)
                ? Serializer
                : new SerializerImpl(defaults);
        }


        /// <summary>
        /// Resolves the preset through GetDefaults first, so an unknown mode fails there before any
        /// serializer is built.
        /// </summary>
        public static IParametersSerializer<DecisionAlgParameters> GetSerializer(VideoChannelMode defaultPreset)
        {
            return GetSerializer(GetDefaults(defaultPreset));
        }


        /// <summary>
        /// Returns the shared static preset for each known mode, so a caller gets the same object
        /// every time. This is what lets GetSerializer recognise Defaults by reference.
        /// </summary>
        public static DecisionAlgParameters GetDefaults(VideoChannelMode defaultPreset)
        {
            switch (defaultPreset)
            {
                case VideoChannelMode.Default: return Defaults;
                    
                case VideoChannelMode.FastMoving: return DefaultsFast;

                case VideoChannelMode.Tablet: return DefaultsTablet;

                // Any other enum value, including one cast from an out-of-range integer, raises
                // ArgumentException with the value in its message.
                default: throw new ArgumentException(string.Format("Unknown defaults preset: {0}.", defaultPreset), "defaultPreset");
            }
        }


        /// <summary>
        /// Serializer bound to one set of fallback values. Load and Save use the same fifteen
        /// string keys, so a key renamed in one method must be renamed in the other, or the saved
        /// value will not be read back under its new name.
        /// </summary>
        private sealed class SerializerImpl : IParametersSerializer<DecisionAlgParameters>
        {
            public SerializerImpl(DecisionAlgParameters defaults)
            {
                Argument.IsNotNull(defaults, "defaults");
                Defaults = defaults;
            }
            

            /// <summary>
            /// Inside this nested class this instance property hides the outer static Defaults, so
            /// Defaults here means the preset passed to the constructor, such as DefaultsFast.
            /// </summary>
            private DecisionAlgParameters Defaults { get; }


            public DecisionAlgParameters Load(IObjectStorageReader reader)
            {
                Argument.IsNotNull(reader, "reader");

                // Makes one TryReadParameter call per property and passes the preset's value as
                // the fallback. For example, with the FastMoving preset and no stored
                // DecisionTimeout, the fallback passed is 500 ms.
                return new DecisionAlgParameters(
                    decisionTimeout: reader.TryReadParameter("DecisionTimeout", Defaults.DecisionTimeout),
                    maxProbDifference: reader.TryReadParameter("MaxProbDifference", Defaults.MaxProbDifference),
                    minDecisionThreshold: reader.TryReadParameter("MinDecisionThreshold", Defaults.MinDecisionThreshold),
                    minDecisionFrames: reader.TryReadParameter("MinDecisionFrames", Defaults.MinDecisionFrames),
                    minUnrecogDecisionFrames: reader.TryReadParameter("MinUnrecogDecisionFrames", Defaults.MinUnrecogDecisionFrames),
                    maxDecisionFrames: reader.TryReadParameter("MaxDecisionFrames", Defaults.MaxDecisionFrames),
                    maxAllowedUnrecognizedChars: reader.TryReadParameter("MaxAllowedUnrecognizedChars", Defaults.MaxAllowedUnrecognizedChars),
                    selectBestPlateForStencilStep: reader.TryReadParameter("SelectBestPlateForStencilStep", Defaults.SelectBestPlateForStencilStep),
                    motionTimeout: reader.TryReadParameter("MotionTimeout", Defaults.MotionTimeout),
                    makeUnrecogDecisionByMotion: reader.TryReadParameter("MakeUnrecogDecisionByMotion", Defaults.MakeUnrecogDecisionByMotion),
                    frameNumberFromDetectMotion: reader.TryReadParameter("FrameNumberFromDetectMotion", Defaults.FrameNumberFromDetectMotion),
                    isImproveBestResult: reader.TryReadParameter("IsImproveBestResult", Defaults.IsImproveBestResult),
                    isImproveUnrecogSymbols : reader.TryReadParameter("IsImproveUnrecogSymbols", Defaults.IsImproveUnrecogSymbols),
                    intersectionThreshold: reader.TryReadParameter("IntersectionThreshold", Defaults.IntersectionThreshold),
                    valueSymbolCoef: reader.TryReadParameter("ValueSymbolCoef", Defaults.ValueSymbolCoef));
            }


            /// <summary>
            /// Writes every property under exactly the key that Load reads it from, in the same
            /// order.
            /// </summary>
            public void Save(DecisionAlgParameters parameters, IObjectStorageWriter writer)
            {
                Argument.IsNotNull(parameters, "parameters");
                Argument.IsNotNull(writer, "writer");

                writer.WriteParameter("DecisionTimeout", parameters.DecisionTimeout);
                writer.WriteParameter("MaxProbDifference", parameters.MaxProbDifference);
                writer.WriteParameter("MinDecisionThreshold", parameters.MinDecisionThreshold);
                writer.WriteParameter("MinDecisionFrames", parameters.MinDecisionFrames);
                writer.WriteParameter("MinUnrecogDecisionFrames", parameters.MinUnrecogDecisionFrames);
                writer.WriteParameter("MaxDecisionFrames", parameters.MaxDecisionFrames);
                writer.WriteParameter("MaxAllowedUnrecognizedChars", parameters.MaxAllowedUnrecognizedChars);
                writer.WriteParameter("SelectBestPlateForStencilStep", parameters.SelectBestPlateForStencilStep);
                writer.WriteParameter("MotionTimeout", parameters.MotionTimeout);
                writer.WriteParameter("MakeUnrecogDecisionByMotion", parameters.MakeUnrecogDecisionByMotion);
                writer.WriteParameter("FrameNumberFromDetectMotion", parameters.FrameNumberFromDetectMotion);
                writer.WriteParameter("IsImproveBestResult", parameters.IsImproveBestResult);
                writer.WriteParameter("IsImproveUnrecogSymbols", parameters.IsImproveUnrecogSymbols);
                writer.WriteParameter("IntersectionThreshold", parameters.IntersectionThreshold);
                writer.WriteParameter("ValueSymbolCoef", parameters.ValueSymbolCoef);
            }
        }

        #endregion


        #region Initialization

        /// <summary>
        /// Stores every argument unchanged. Nothing is validated or clamped here, so values read
        /// from storage reach the properties exactly as loaded, even when, for example,
        /// MinDecisionFrames is larger than MaxDecisionFrames.
        /// </summary>
        public DecisionAlgParameters(
            TimeSpan decisionTimeout,
            double maxProbDifference,
            double minDecisionThreshold,
            int minDecisionFrames,
            int minUnrecogDecisionFrames,
            int maxDecisionFrames,
            int maxAllowedUnrecognizedChars,
            bool selectBestPlateForStencilStep,
            TimeSpan motionTimeout,
            bool makeUnrecogDecisionByMotion,
            int frameNumberFromDetectMotion,
            bool isImproveBestResult,
            bool isImproveUnrecogSymbols,
            double intersectionThreshold,
            double valueSymbolCoef)
        {
            DecisionTimeout = decisionTimeout;
            MaxProbDifference = maxProbDifference;
            MinDecisionThreshold = minDecisionThreshold;
            MinDecisionFrames = minDecisionFrames;
            MinUnrecogDecisionFrames = minUnrecogDecisionFrames;
            MaxDecisionFrames = maxDecisionFrames;
            MaxAllowedUnrecognizedChars = maxAllowedUnrecognizedChars;
            SelectBestPlateForStencilStep = selectBestPlateForStencilStep;
            MotionTimeout = motionTimeout;
            MakeUnrecogDecisionByMotion = makeUnrecogDecisionByMotion;
            FrameNumberFromDetectMotion = frameNumberFromDetectMotion;
            IsImproveBestResult = isImproveBestResult;
            IsImproveUnrecogSymbols = isImproveUnrecogSymbols;
            IntersectionThreshold = intersectionThreshold;
            ValueSymbolCoef = valueSymbolCoef;
        }


        /// <summary>
        /// Maximum time between first recognized plate symbol position 
        /// and last recognized plate symbol position to make a decision
        /// </summary>
        public TimeSpan DecisionTimeout { get; }


        /// <summary>
        /// Разница между наиболее вероятным вариантом и вариантом с максимальной вероятностью не должна превышать это значение
        /// </summary>
        public double MaxProbDifference { get; }


        /// <summary>
        /// Minimal probability to make a decision
        /// </summary>
        public double MinDecisionThreshold { get; }


        /// <summary>
        /// Minimal plate frames count to make a decision
        /// </summary>
        public int MinDecisionFrames { get; }


        /// <summary>
        /// Number of variants minus one to make unrecognized decision
        /// </summary>
        public int MinUnrecogDecisionFrames { get; }


        /// <summary>
        /// Max number of plate frames to make a decision
        /// </summary>
        public int MaxDecisionFrames { get; }


        /// <summary>
        /// Максимальное количество нераспознанных символов в номере.
        /// </summary>
        public int MaxAllowedUnrecognizedChars { get; }


        /// <summary>
        /// Позволяет брать номер с куда большей вероятностью нежели следующими
        /// номерами отобранными по шаблону.
        /// </summary>
        public bool SelectBestPlateForStencilStep { get; }


        /// <summary>
        /// Ten seconds in all three presets.
        /// </summary>
        public TimeSpan MotionTimeout { get; }


        /// <summary>
        /// False in all three presets.
        /// </summary>
        public bool MakeUnrecogDecisionByMotion { get; }


        /// <summary>
        /// Ten in all three presets.
        /// </summary>
        public int FrameNumberFromDetectMotion { get; }


        /// <summary> Улучшать ли результат, беря лучшие символы из разных прочтений номера. </summary>
        public bool IsImproveBestResult { get; }


        /// <summary> Улучшать ли нераспознанные символы, беря лучшие из истории. </summary>
        public bool IsImproveUnrecogSymbols { get; }


        /// <summary> Пороговое значение пересечения плашки номера и зоны контроля. </summary>
        public double IntersectionThreshold { get; }


        /// <summary>
        /// 0.5 in all three presets.
        /// </summary>
        public double ValueSymbolCoef { get; }

        #endregion
    }
}
