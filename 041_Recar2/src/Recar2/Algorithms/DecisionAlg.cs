/*
 * Collects plate-recognition variants from video frames into a buffer and turns each buffered
 * group into at most one plate decision. ProcessFrame handles motion state, adds frame variants to
 * the buffer grouped by spatial zone and by stencil, and then calls GetDecisions. GetDecisions
 * closes buffered collections that have enough frames or have waited too long, and can fall back
 * to an empty decision built from motion alone. ProcessSingleFrame decides from one frame without
 * the buffer, and Flush drains the buffer. Every path ends in ProcessZone, which composes a number
 * per stencil, picks the best one, optionally improves it, checks it against known plates and
 * builds the Decision.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Dalledor;
using Dalledor.AppServices;
using Dalledor.Diagnostics.Logs;
using Dalledor.Framework;
using Dalledor.IPL.Primitives;
using Dalledor.Primitives;
using Dalledor.Verify;
using Dalledor.Diagnostics;
using Recar2.Algorithms.Preprocessing;

namespace Recar2.Algorithms
{
    public sealed class DecisionAlg : IDecisionPhase
    {
        /// <summary>
        /// Lower symbol-confidence bound passed to every NumbersByStencil that
        /// CreateNumberByStencil makes.
        /// </summary>
        const double SymbolConfidenceLowLimit = 0.1;
        static readonly ILog Log = LogManager.GetLog(typeof(DecisionAlg));

        /// <summary>
        /// Each node holds the variants of one zone, split by stencil, plus the time of its last
        /// frame. A node is removed and disposed when AnalyzeBuffer tries a decision on it, or when
        /// Reset clears the buffer.
        /// </summary>
        readonly LinkedList<NumberCollection> _buffer = new LinkedList<NumberCollection>();
        readonly string Requester;

        [CanBeNull]
        readonly KnownPlatesAlgorithm _knownPlatesAlgorithm;

        /// <summary>
        /// Counts motion frames in the current episode. It is zeroed only after GetDecisions has
        /// run on the first frame without motion, so a motion-based decision on that frame still
        /// sees the episode's count.
        /// </summary>
        int _motionFrameCount;
        /// <summary>
        /// Frame kept for an empty (no-plate) decision. It is created lazily and updated while the
        /// count is at most FrameNumberFromDetectMotion. With a limit of 5, motion frames 0 to 5
        /// update it. It is dropped and its user data unreferenced at the next motion start.
        /// </summary>
        FrameInfo _bestFrameForEmptyDecision;
        /// <summary>
        /// Start of the current motion-timeout window. It is set at motion start and moved to the
        /// current frame after a timeout decision.
        /// </summary>
        DateTime _motionDetectedTime;
        /// <summary>
        /// Set once the buffer has produced a decision or a motion-timeout decision has fired, and
        /// cleared at motion start. While set, AnalyzeBestFrameByMotion makes no further decision
        /// in the same episode.
        /// </summary>
        bool _wasDecision;

        [NotNull]
        public IParametersProvider<DecisionAlgParameters> ParametersProvider { get; }

        [NotNull]
        internal IModifierDecisionBuilder BuilderDecision { get; }

        internal DecisionAlg(IParametersProvider<DecisionAlgParameters> parametersProvider, string requester,
            KnownPlatesAlgorithm knownPlatesAlgorithm = null,
            IModifierDecisionBuilder decisionBuilder = null)
        {
            // Only the parameters provider is required. A null known-plates algorithm disables
            // lookup, and a null builder is replaced by a default DecisionBuilder.
            Argument.IsNotNull(parametersProvider, nameof(parametersProvider));

            ParametersProvider = parametersProvider;
            Requester = requester;
            _knownPlatesAlgorithm = knownPlatesAlgorithm;
            BuilderDecision = decisionBuilder ?? new DecisionBuilder(null);
        }

        /// <summary>
        /// Disposes every buffered collection before dropping it. Flush and MakeDecisionByMotion
        /// call this only after forcing their decisions into arrays, because those decisions are
        /// generated from these collections.
        /// </summary>
        public void Reset()
        {
            if (_buffer.Count != 0)
            {
                foreach (var numberCollection in _buffer)
                {
                    numberCollection.Dispose();
                }

                _buffer.Clear();
            }
        }

        public IDecisionsEnumerator ProcessFrame(FrameData frameData, IReadOnlyReference<object> userData = null)
        {
            Argument.IsNotNull(frameData, nameof(frameData));

            // Parameters are read once per frame, so a change made by the provider takes effect
            // from the next frame.
            var parameters = ParametersProvider.Parameters;
            
            // A new motion episode clears the previous episode's decision flag and its
            // empty-decision frame, and restarts the motion-timeout window.
            if (frameData.MotionDetection.IsStart)
            {
                _wasDecision = false;
                if (_bestFrameForEmptyDecision != null)
                {
                    _bestFrameForEmptyDecision.UserData?.UnreferenceValue();
                    _bestFrameForEmptyDecision = null;
                }

                _motionDetectedTime = frameData.Timestamp;

                Log.Debug($"{Requester}: motion detected: {_motionDetectedTime:HH:mm:ss.ffff}.");
            }

            if (frameData.MotionDetection.IsPresent)
            {
                // Frames without variants are still passed on when unrecognised decisions by
                // motion are enabled. An empty variant list produces no zones, so nothing is added
                // to the buffer.
                if (parameters.MakeUnrecogDecisionByMotion || frameData.Variants.Count != 0)
                {
                    AddFrameToBuffer(frameData, userData, _buffer, parameters);
                }

                if (_motionFrameCount <= parameters.FrameNumberFromDetectMotion)
                {
                    // The null is cast so that the FrameInfo constructor taking a Reference is
                    // chosen. Update then stores this frame and its user data.
                    _bestFrameForEmptyDecision = _bestFrameForEmptyDecision ?? new FrameInfo(frameData, (Reference<object>)null);
                    _bestFrameForEmptyDecision.Update(frameData, userData);
                }

                ++_motionFrameCount;
            }

            // Runs on every frame, including frames without motion, so buffered collections still
            // time out after motion stops.
            var decisions = GetDecisions(frameData, userData, parameters);

            // Zeroing the count on the first frame without motion, after GetDecisions, leaves the
            // count intact for that frame's motion-based decision.
            if (!frameData.MotionDetection.IsPresent && _motionFrameCount != 0)
            {
                Log.Debug($"{Requester}: motion lost: {frameData.Timestamp:HH:mm:ss.ffff}, frames: {_motionFrameCount}.");
                _motionFrameCount = 0;
            }

            return DecisionsEnumerator.FromDecisions(decisions);
        }

        public IDecisionsEnumerator ProcessSingleFrame(FrameData frameData, IReadOnlyReference<object> userData = null)
        {
            Argument.IsNotNull(frameData, nameof(frameData));

            var parameters = ParametersProvider.Parameters;

            // The wall-clock time, not the frame timestamp, is recorded on the variants, because
            // nothing here is compared against buffered collections.
            var timestamp = DateTime.Now;
            
            var zoneVariants = GroupByZones(frameData.Variants, timestamp);

            var decisions = new List<Decision>();
            foreach (var zoneVariant in zoneVariants)
            {
                Tracing.Tracer?.Write($"{Requester}: zone {zoneVariant.Key}.");
                var numbers = GroupByStencil(zoneVariant.Value, frameData, userData);

                try
                {
                    // An override of 0 accepts every stencil group whatever its frame count.
                    // Passing no vehicle detection means a zone whose numbers all miss the
                    // threshold yields no decision.
                    var decision = ProcessZone(numbers, parameters, string.Empty, false, 0);
                    if (decision != null)
                    {
                        decisions.Add(decision);
                    }
                }
                finally
                {
                    // The per-zone groups exist only for this call and are disposed even if
                    // ProcessZone throws.
                    foreach (var numberByStencil in numbers)
                    {
                        numberByStencil.Dispose();
                    }
                }
            }

            return DecisionsEnumerator.FromDecisions(decisions);
        }

        public IDecisionsEnumerator Flush()
        {
            if (_buffer.Count != 0)
            {
                var parameters = ParametersProvider.Parameters;
                // ToArray runs the lazy generation to completion before Reset disposes the
                // collections it reads. GenerateDecisions also drops decisions with fewer frames
                // than MinDecisionFrames.
                var decisions = GenerateDecisions(_buffer, parameters, "flush").ToArray();
                Reset();
                
                return DecisionsEnumerator.FromDecisions(decisions);
            }

            return DecisionsEnumerator.Empty;
        }

        static void AddFrameToBuffer(FrameData frameData, IReadOnlyReference<object> userData,
            LinkedList<NumberCollection> buffer, DecisionAlgParameters parameters)
        {
            // Variants are stamped with the frame time. ShouldMakeDecision later measures the
            // decision timeout against this time.
            var zoneVariants = GroupByZones(frameData.Variants, frameData.Timestamp);

            if (parameters.SelectBestPlateForStencilStep)
            {
                // Optionally keeps only the best-estimated variant of each stencil in each zone,
                // so each stencil contributes at most one variant per frame.
                zoneVariants = SelectOptimalVariantForZones(zoneVariants);
            }

            // NeedAddNewInBuffer appends zones that match existing collections in place and
            // returns only the zones that matched none. Each returned zone starts a new buffered
            // collection.
            foreach (var timeStampVariants in NeedAddNewInBuffer(frameData, userData, buffer, zoneVariants.Values))
            {
                //разбиваем варианты на трафарты
                var variantsByStencil = GroupByStencil(timeStampVariants, frameData, userData);
                buffer.AddLast(new NumberCollection(variantsByStencil, frameData.Timestamp));
            }
        }

        Decision[] GetDecisions(FrameData frameData, IReadOnlyReference<object> userData, DecisionAlgParameters parameters)
        {
            // ToArray is required because AnalyzeBuffer is lazy and removes nodes from _buffer as
            // it runs.
            var decisions = AnalyzeBuffer(frameData.Timestamp, frameData.VehicleDetection.IsPresent, parameters).ToArray();
            if (decisions.Length != 0)
            {
                _wasDecision = true;
                return decisions;
            }

            // The motion fallback is consulted only when the buffer produced nothing on this
            // frame.
            if (parameters.MakeUnrecogDecisionByMotion)
            {
                return AnalyzeBestFrameByMotion(frameData, userData, parameters);
            }

            return Preallocated<Decision>.EmptyArray;
        }

        /// <summary>
        /// Returns true when any stencil group has reached MaxDecisionFrames variants, or when the
        /// gap since the collection's last frame strictly exceeds DecisionTimeout. For example,
        /// with a 500 ms timeout, a last frame at 10.000 s and a current frame at 10.600 s give 600
        /// ms, so a decision is made.
        /// </summary>
        static bool ShouldMakeDecision(NumberCollection numbers, DateTime timestamp,
            DecisionAlgParameters parameters, out string reason)
        {
            if (numbers.Numbers.Max(numbersInfo => numbersInfo.Variants.Count) >= parameters.MaxDecisionFrames)
            {
                reason = $"accumulated max frame count: {parameters.MaxDecisionFrames}";
                return true;
            }

            if (timestamp - numbers.LastFrameTimeStamp > parameters.DecisionTimeout)
            {
                reason = $"variant wait timeout ({(timestamp - numbers.LastFrameTimeStamp).TotalMilliseconds:0.} ms > {parameters.DecisionTimeout.TotalMilliseconds:0.} ms)";
                return true;
            }

            reason = null;
            return false;
        }

        IEnumerable<Decision> AnalyzeBuffer(DateTime timestamp, bool isVehicleDetection,
            DecisionAlgParameters parameters)
        {
            // The next node is read before the current one can be removed, because a removed node
            // no longer links to the rest of the list.
            var numberNode = _buffer.First;

            while (numberNode != null)
            {
                var nextNode = numberNode.Next;

                var numbers = numberNode.Value;

                if (ShouldMakeDecision(numbers, timestamp, parameters, out var reason))
                {
                    // The finally block removes and disposes the collection whether ProcessZone
                    // returns a decision, returns null or throws. A collection that was tried is
                    // never retried.
                    try
                    {
                        Log.Debug($"{Requester}: trying to make decision: {reason} count: {numbers.Numbers.Count}, timestamp: {numbers.LastFrameTimeStamp:HH:mm:ss.ff}.");
                        
                        var decision = ProcessZone(numbers.Numbers, parameters, reason, isVehicleDetection);
                        if (decision != null)
                        {
                            yield return decision;
                        }
                    }
                    finally
                    {
                        _buffer.Remove(numberNode);
                        numbers.Dispose();
                    }
                }

                numberNode = nextNode;
            }
        }

        Decision[] AnalyzeBestFrameByMotion(FrameData frameData, IReadOnlyReference<object> userData, DecisionAlgParameters parameters)
        {
            // End of motion with no decision yet in this episode. The kept best frame is
            // preferred, and its user data is unreferenced once the decision has been built.
            if (frameData.MotionDetection.IsEnd && !_wasDecision)
            {
                var reasonEndMovement = $"left movement [{_motionFrameCount} frames with movement]";

                if (_bestFrameForEmptyDecision != null)
                {
                    try
                    {
                        return MakeDecisionByMotion(_bestFrameForEmptyDecision.Data,
                            _bestFrameForEmptyDecision.UserData, parameters, reasonEndMovement);
                    }
                    finally
                    {
                        _bestFrameForEmptyDecision.UserData?.UnreferenceValue();
                    }
                }

                // если bestFrameForEmptyDecision отсутствует тогда используем текущий кадр
                return MakeDecisionByMotion(frameData, userData,
                    parameters, reasonEndMovement);
            }

            // While motion continues, a timeout decision fires when the window since motion start
            // exceeds MotionTimeout. For example, with a 10 s limit, a start at 12:00:00 and a
            // frame at 12:00:10.5, the window is 10.5 s, so a decision is made.
            if (frameData.MotionDetection.IsPresent)
            {
                var motionTimeout = frameData.Timestamp - _motionDetectedTime;
                if (motionTimeout > parameters.MotionTimeout && !_wasDecision)
                {
                    var reasonMotionTimeout = $"movement timeout: {motionTimeout.TotalMilliseconds:0.} ms > {parameters.MotionTimeout.TotalMilliseconds:0.} ms";
                    // Moving the window start and setting the flag prevents both further timeout
                    // decisions and the end-of-motion decision until the next motion start.
                    _motionDetectedTime = frameData.Timestamp;
                    _wasDecision = true;
                    if (_bestFrameForEmptyDecision != null)
                    {
                        try
                        {
                            return MakeDecisionByMotion(_bestFrameForEmptyDecision.Data,
                                _bestFrameForEmptyDecision.UserData, parameters, reasonMotionTimeout);
                        }
                        finally
                        {
                            _bestFrameForEmptyDecision.UserData?.UnreferenceValue();
                        }
                    }

                    // если bestFrameForEmptyDecision отсутствует тогда используем текущий кадр
                    return MakeDecisionByMotion(frameData, userData,
                        parameters, reasonMotionTimeout);
                }
            }

            return Preallocated<Decision>.EmptyArray;
        }

        /// <summary>
        /// Variants are clustered by the overlap of their localization rectangles. Each variant
        /// joins the zone it overlaps most, and a variant overlapping none starts a new zone. Zone
        /// ids run from 0 within each call, and each variant is tagged with its zone id.
        /// </summary>
        static IReadOnlyDictionary<DecisionZone, List<TimeStampVariant>> GroupByZones(
            IReadOnlyList<PlateVariant> variants, DateTime timestamp)
        {
            Argument.IsNotNull(variants, nameof(variants));

            //разбиваем кадр на зоны
            var zoneVariants = new Dictionary<DecisionZone, List<TimeStampVariant>>(variants.Count);
            var zoneCounter = 0;
            foreach (var variant in variants)
            {
                // Matching uses the variant's LocalizationZone. FindNearestZone also widens the
                // matched zone to the union of both rectangles, so a zone grows as variants join
                // it.
                var nearestZone = FindNearestZone(zoneVariants.Keys, variant.Variant.LocalizationZone);
                if (null == nearestZone)
                {
                    // The starting rectangle of a new zone depends on the recognizer. The stencil
                    // algorithm uses the symbols rectangle, and LPRNet uses the localization zone.
                    switch (variant.Variant.RecognitionSource)
                    {
                        case RecognitionSource.RecogStencilAlg:
                            nearestZone = new DecisionZone(zoneCounter, variant.Variant.SymbolsRect);
                            break;

                        case RecognitionSource.LPRNet:
                            nearestZone = new DecisionZone(zoneCounter, variant.Variant.LocalizationZone);
                            break;
                    }

                    zoneVariants[nearestZone] = new List<TimeStampVariant>();
                    ++zoneCounter;
                }

                // назначаем идентификатор зоны к варианту
                variant.ZoneId = nearestZone.Id;

                // добавляем вариант в список и регистрируем время добавления
                zoneVariants[nearestZone].Add(new TimeStampVariant(variant, timestamp));
            }

            return zoneVariants;
        }

        /// <summary>
        /// Splits one zone's variants by stencil. The dictionary gives lookup, and the list keeps
        /// the order in which each stencil first appeared, which decides which group ProcessZone
        /// treats as first.
        /// </summary>
        static IReadOnlyList<NumbersByStencil> GroupByStencil(IReadOnlyList<TimeStampVariant> zoneVariants,
            FrameData frameData, IReadOnlyReference<object> userData)
        {
            var stencils = new Dictionary<PlateStencil, NumbersByStencil>();
            var grouped = new List<NumbersByStencil>();

            foreach (var variant in zoneVariants)
            {
                var stencil = variant.Stencil;

                if (!stencils.TryGetValue(stencil, out var numbersByStencil))
                {
                    numbersByStencil = CreateNumberByStencil(stencil);
                    stencils.Add(stencil, numbersByStencil);
                    grouped.Add(numbersByStencil);
                }

                numbersByStencil.Append(variant, frameData, userData);
            }

            return grouped;
        }

        /// <summary>
        /// Builds a new map with the same zones, each holding one best variant per stencil as
        /// chosen by GetBestVariant.
        /// </summary>
        static IReadOnlyDictionary<DecisionZone, List<TimeStampVariant>> SelectOptimalVariantForZones(
            IReadOnlyDictionary<DecisionZone, List<TimeStampVariant>> zoneVariants)
        {
            var optimalZoneVariants = new Dictionary<DecisionZone, List<TimeStampVariant>>();

            foreach (var zoneVariant in zoneVariants)
            {
                var listVariantation = new List<TimeStampVariant>();

                var grouped = zoneVariant.Value.GroupBy(z => z.Variant.Variant.Stencil);

                foreach (var group in grouped)
                {
                    var bestVariant = GetBestVariant(group);

                    listVariantation.Add(bestVariant);
                }

                optimalZoneVariants.Add(zoneVariant.Key, listVariantation);
            }

            return optimalZoneVariants;
        }

        static NumbersByStencil CreateNumberByStencil(PlateStencil stencil)
        {
            return new NumbersByStencil(stencil, SymbolConfidenceLowLimit);
        }

        /// <summary>
        /// For each zone, scans every buffered collection. A collection is skipped when its average
        /// distance to the zone's variants is too large. Otherwise, the first zone variant whose
        /// stencil already exists in the collection is compared with that group's best variant. A
        /// mismatch count of 0 to 2, or no best variant at all, appends every variant of the zone
        /// to that collection. The scan then moves on to the next collection, so one zone can be
        /// appended to several collections.
        /// </summary>
        static IEnumerable<IReadOnlyList<TimeStampVariant>> NeedAddNewInBuffer(
            FrameData frameData, IReadOnlyReference<object> userData,
            LinkedList<NumberCollection> buffer, IEnumerable<List<TimeStampVariant>> variantsByZones)
        {
            foreach (var timeStampVariants in variantsByZones)
            {
                // A copy is iterated while matching, so the caller's list is left as it was.
                var timeStampCopy = new List<TimeStampVariant>(timeStampVariants);
                var wasIntersect = false;
                foreach (var oldNumber in buffer)
                {
                    if (!TooMuchDiffDistance(oldNumber, timeStampCopy))
                    {
                        var intersected = false;
                        foreach (var timeStampVariant in timeStampCopy)
                        {
                            if (intersected)
                            {
                                break;
                            }
                            var bufferedCollection = oldNumber.FindForStencil(timeStampVariant.Variant.Variant.Stencil);
                            
                            if (bufferedCollection != null)
                            {
                                var bufferedVariant = bufferedCollection.BestVariant;
                                // A stencil group without a best variant counts as zero
                                // mismatches, so it always accepts the zone.
                                var mismatchCount = bufferedVariant == null
                                    ? 0
                                    : Extensions.MismatchCount(bufferedVariant.Variant.ToNumber(), timeStampVariant.Variant.Variant.ToNumber());

                                if (mismatchCount <= 2)
                                {
                                    foreach (var variant in timeStampCopy)
                                    {
                                        var numbersByStencil =
                                            oldNumber.FindForStencil(variant.Variant.Variant.Stencil);
                                        
                                        if (numbersByStencil == null)
                                        {
                                            // A stencil that is new to the matched collection gets
                                            // a fresh group registered under the variant's
                                            // timestamp.
                                            numbersByStencil = CreateNumberByStencil(variant
                                                .Variant.Variant.Stencil);
                                            oldNumber.Add(numbersByStencil, variant.Timestamp);
                                        }

                                        numbersByStencil.Append(variant, frameData, userData);
                                    }

                                    intersected = true;
                                    wasIntersect = true;
                                    break;
                                }
                            }
                        }
                    }
                }

                if (wasIntersect)
                {
                    continue;
                }

                // Zones are returned lazily, and AddFrameToBuffer appends a collection before the
                // next zone is scanned. A later zone of the same frame can therefore merge into a
                // collection created from an earlier zone of that frame.
                yield return timeStampVariants;
            }
        }

        /// <summary>
        /// Each score is the number's confidence times its stencil weight. In plain mode, the
        /// highest score at or above MinDecisionThreshold wins, and a tie goes to the later number.
        /// For example, with a threshold of 0.5, scores of 0.6×1.0 = 0.6 and 0.8×0.9 = 0.72 select
        /// the second number. Returns null when no score reaches the threshold.
        /// </summary>
        [CanBeNull]
        ComposedNumber SelectBestResult(IReadOnlyCollection<ComposedNumber> numbers, DecisionAlgParameters parameters)
        {
            var maxConfidence = parameters.MinDecisionThreshold;
            var maxCoeffConfidence = 0d;
            ComposedNumber bestNumber = null;

            foreach (var number in numbers)
            {
                var stencilConfidence = number.Stencil.Weight;
                var confidence = number.Confidence * stencilConfidence;
                var coeffConfidence = number.СoeffConfidence * stencilConfidence;

                Log.DebugFormat(CultureInfo.InvariantCulture, "{0}: set stencil: {1}, {2}, {3:0.0000} * {4:0.0} = {5:0.0000}, coeff = {6:0.0000} * {7:0.0} = {8:0.0} ",
                    Requester, number.Stencil, number.Plate, number.Confidence, stencilConfidence, confidence, number.СoeffConfidence, stencilConfidence, coeffConfidence);

                // In coefficient mode, the threshold only filters candidates, and among those that
                // pass, the highest weighted coefficient wins. The running maximum starts at 0, so
                // the first passing number is always taken.
                if (parameters.IsCoeffConfidenceEnabled)
                {
                    if (confidence >= parameters.MinDecisionThreshold && coeffConfidence >= maxCoeffConfidence)
                    {
                        maxConfidence = confidence;
                        maxCoeffConfidence = coeffConfidence;
                        bestNumber = number;
                    }
                }
                else
                {
                    if (confidence >= maxConfidence)
                    {
                        maxConfidence = confidence;
                        maxCoeffConfidence = coeffConfidence;
                        bestNumber = number;
                    }
                }
            }

            if (bestNumber != null)
            {
                bestNumber = ReplaceOnSameGroup(numbers, bestNumber, maxConfidence, maxCoeffConfidence, parameters);
            }
            else
            {
                Log.DebugFormat(CultureInfo.InvariantCulture, "{0}: plate rejected: confidence less than threshold ({1:0.00}).", Requester, parameters.MinDecisionThreshold);
            }

            return bestNumber;
        }

        /// <summary>
        /// Swaps the winner for a same-group stencil that has more symbols and no more unrecognised
        /// symbols, if its score is close enough. Comparisons continue against the current winner,
        /// so several swaps can happen in one pass. Candidates here are not checked against
        /// MinDecisionThreshold.
        /// </summary>
        ComposedNumber ReplaceOnSameGroup(IReadOnlyCollection<ComposedNumber> numbers, ComposedNumber bestNumber,
            double maxConfidence, double maxCoeffConfidence, DecisionAlgParameters parameters)
        {
            foreach (var number in numbers)
            {
                if (number.NumbersByStencil.Stencil.IsSameGroup(bestNumber.NumbersByStencil.Stencil)
                    && number.NumbersByStencil.Stencil.SymbolCount > bestNumber.NumbersByStencil.Stencil.SymbolCount
                    && number.UnrecognizedSymbolsCount <= bestNumber.UnrecognizedSymbolsCount)
                {
                    var confidence = number.Confidence * number.NumbersByStencil.Stencil.Weight;

                    // The mode is read from the provider's current parameters, not from the
                    // parameters argument.
                    if (!ParametersProvider.Parameters.IsCoeffConfidenceEnabled)
                    {
                        // Plain mode uses an absolute tolerance. For example, a winner at 0.72, a
                        // candidate at 0.68 and a MaxProbDifference of 0.05 give 0.04, so the
                        // candidate replaces the winner.
                        if (Math.Abs(maxConfidence - confidence) <= parameters.MaxProbDifference)
                        {
                            Log.DebugFormat(CultureInfo.InvariantCulture,
                                "{0}: the variant '{1}' has been replaced with '{2}' because |{3:0.00} - {4:0.0000}| < {5:0.0000}.",
                                Requester, bestNumber.Plate, number.Plate, maxConfidence, confidence, parameters.MaxProbDifference);

                            bestNumber = number;
                            maxConfidence = confidence;
                        }
                        else
                        {
                            Tracing.Tracer?.Write(
                                $"{Requester}: in this group is present '{number.Plate}', but |{ maxConfidence:0.0000} - { confidence:0.0000}| > { parameters.MaxProbDifference:0.00}.");
                        }
                    }
                    else
                    {
                        var coeffConfidence = number.СoeffConfidence * number.NumbersByStencil.Stencil.Weight;
                        // Coefficient mode uses a tolerance relative to the winner. For example, a
                        // winning coefficient of 8 and a MaxProbDifference of 0.1 allow a
                        // difference of up to 0.8.
                        var confidenceProbDiff = maxCoeffConfidence * parameters.MaxProbDifference;

                        if (Math.Abs(maxCoeffConfidence - coeffConfidence) <= confidenceProbDiff)
                        {
                            Log.DebugFormat(CultureInfo.InvariantCulture,
                                "{0}: the variant '{1}' has been replaced with '{2}' because |{3:0.00} - {4:0.0000}| < {5:0.0000}.",
                                Requester, bestNumber.Plate, number.Plate,
                                maxCoeffConfidence, coeffConfidence, confidenceProbDiff);

                            bestNumber = number;
                            maxConfidence = confidence;
                            maxCoeffConfidence = coeffConfidence;
                        }
                        else
                        {
                            Tracing.Tracer?.Write(
                                $"{Requester}: in this group is present '{number.Plate}', but |{maxCoeffConfidence:0.0000} - {coeffConfidence:0.0000}| > {confidenceProbDiff:0.00}.");
                        }
                    }
                }
            }

            return bestNumber;
        }

        /// <summary>
        /// Lazy. Every group is composed first so that rejected plates can be logged, then groups
        /// with fewer variants than the minimum are dropped.
        /// </summary>
        IEnumerable<ComposedNumber> ProcessNumbersResults(IEnumerable<NumbersByStencil> numbers, int minDecisionFrameCount)
        {
            foreach (var number in numbers)
            {
                var composedNumber = number.ComposeNumber(ParametersProvider.Parameters.ReductionConfidenceCoefficient);

                if (number.Variants.Count < minDecisionFrameCount)
                {
                    Log.Debug($"{Requester}: stencil rejected: {number.Stencil} ({composedNumber.Plate}) because {number.Variants.Count} frames < {minDecisionFrameCount}.");
                    continue;
                }

                Log.Debug($"{Requester}: stencil accepted: {number.Stencil} ({composedNumber.Plate}) because {number.Variants.Count} frames >= {minDecisionFrameCount}.");
                yield return composedNumber;
            }
        }

        /// <summary>
        /// First tries to turn the whole buffer into decisions, then clears it. If that yields
        /// nothing, an empty decision is made only when the episode had at least
        /// MinUnrecogDecisionFrames motion frames. For example, a minimum of 3 and a count of 2
        /// give no decision.
        /// </summary>
        Decision[] MakeDecisionByMotion(FrameData frameData, IReadOnlyReference<object> userData,
            DecisionAlgParameters parameters, string reason)
        {
            var decisions = Preallocated<Decision>.EmptyArray;

            if (_buffer.Count != 0)
            {
                decisions = GenerateDecisions(_buffer, parameters, reason).ToArray();
                Reset();
            }

            if (decisions.Length == 0)
            {
                if (_motionFrameCount >= parameters.MinUnrecogDecisionFrames)
                {
                    reason = $"Empty decision by {reason} and frames with movement {_motionFrameCount} >= {parameters.MinUnrecogDecisionFrames}.";

                    // The decision gets its own Reference, filled through CopyTo. The callers
                    // unreference the best frame's user data right after this returns.
                    var newUserData = new Reference<object>();
                    userData?.CopyTo(newUserData);
                    var frameInfo = new FrameInfo(frameData, newUserData);
                    decisions = new[] {Decision.CreateWithoutNumber(frameInfo, reason)};
                }
                else
                {
                    Log.Debug($"{Requester}: not enough frames ({_motionFrameCount} < {parameters.MinUnrecogDecisionFrames}) for empty decision.");
                }
            }

            return decisions;
        }

        /// <summary>
        /// Uses MinDecisionFrames as the minimum and no vehicle detection. The decision is also
        /// dropped when its frame list is shorter than that minimum. This method does not remove
        /// anything from the collection, so callers clear it afterwards.
        /// </summary>
        IEnumerable<Decision> GenerateDecisions(IEnumerable<NumberCollection> numbers,
            DecisionAlgParameters parameters,
            string reason)
        {
            foreach (var number in numbers)
            {
                var decision = ProcessZone(number.Numbers, parameters, reason, false, -1);
                if (decision == null || decision.Frames.Length < parameters.MinDecisionFrames)
                {
                    continue;
                }

                yield return decision;
            }
        }

        /// <summary>
        /// Поиск ближайшей зоны локализации.
        /// </summary>
        /// <param name="zones">Перечень зон.</param>
        /// <param name="zoneRect">Расположение зоны локализации.</param>
        /// <returns>Зона локализации, ближайшая к переданной.</returns>
        [CanBeNull]
        static DecisionZone FindNearestZone(IEnumerable<DecisionZone> zones, Rectangle zoneRect)
        {
            // Picks the zone with the largest strictly positive overlap area, and the earlier zone
            // wins a tie. Each zone that becomes the running best is widened to the union, even if
            // a later zone then wins. For example, overlaps of 100 with zone A and 300 with zone B
            // widen both zones and return B. Returns null when no zone overlaps with a positive
            // area, which includes rectangles that only touch at an edge.
            DecisionZone nearestZone = null;
            var maxIntersectionArea = 0;
            foreach (var zone in zones)
            {
                var intersectedRect = Rectangle.Intersect(zoneRect, zone.Rect);
                var area = intersectedRect.IsEmpty ? 0 : intersectedRect.Width * intersectedRect.Height;
                if (area <= maxIntersectionArea)
                {
                    continue;
                }

                maxIntersectionArea = area;
                zone.Rect = Rectangle.Union(zoneRect, zone.Rect);
                nearestZone = zone;
            }

            return nearestZone;
        }

        static TimeStampVariant GetBestVariant(IEnumerable<TimeStampVariant> variants)
        {
            // The search starts at VariantEstimate.Min and only a strictly better estimate
            // replaces the current one, so the first of equal estimates is kept. The result is
            // null if no variant beats Min.
            var estimate = VariantEstimate.Min;
            TimeStampVariant bestVariant = null;
            foreach (var timeStampVariant in variants)
            {
                if (!timeStampVariant.Variant.Variant.Estimate.IsBetterThan(estimate))
                {
                    continue;
                }

                estimate = timeStampVariant.Variant.Variant.Estimate;
                bestVariant = timeStampVariant;
            }

            return bestVariant;
        }

        /// <summary>
        /// Averages CalcDiffDistance over every pair formed by a new variant and a buffered group
        /// with the same stencil, after easing the total for close matches. Returns true when the
        /// average is at least 3. With no pairs, 0/0 is NaN and NaN &gt;= 3 is false, so such a
        /// collection is not rejected here.
        /// </summary>
        static bool TooMuchDiffDistance(NumberCollection item, IEnumerable<TimeStampVariant> variants)
        {
            var diffDistance = 0d;
            var countItems = 0;
            var intersected = false;
            var minDiffDistance = double.MaxValue;
            foreach (var variant in variants)
            {
                foreach (var oldVariant in item.Numbers.Where(n => n.Stencil.Equals(variant.Stencil)))
                {
                    var res = CalcDiffDistance(oldVariant.BestVariant, variant.Variant);
                    if (!intersected && res <= 0)
                    {
                        intersected = true;
                    }

                    diffDistance += res;
                    ++countItems;
                    if (res < minDiffDistance)
                    {
                        minDiffDistance = res;
                    }
                }
            }

            // An exact match (a distance of 0 or less) or a minimum below 2 halves the total, and
            // a minimum below 3 divides it by 1.5. For example, distances of 2 and 5 give a total
            // of 7 and a minimum of 2, so 7/1.5 ≈ 4.67, and the average over 2 pairs is 2.33,
            // which is not too far.
            if (intersected)
            {
                diffDistance /= 2;
            }
            else if (minDiffDistance < 2)
            {
                diffDistance /= 2;
            }
            else if (minDiffDistance < 3)
            {
                diffDistance /= 1.5;
            }

            return diffDistance / countItems >= 3;
        }

        /// <summary>
        /// Weights the mismatch count, computed with the unrecognised-symbol marker passed in, by
        /// the ratio of total symbols to recognised symbols. For example, 16 symbols with 12
        /// recognised give a ratio of 1.33, which becomes 2.0 after the 1.5 boost, so 2 mismatches
        /// give 4.0.
        /// </summary>
        static double CalcDiffDistance(PlateVariant variant1, PlateVariant variant2)
        {
            var symbolSum = variant1.Variant.Symbols.Length + variant2.Variant.Symbols.Length;
            var recognized = variant1.Variant.Symbols.RecognizedSymbolCount() + variant2.Variant.Symbols.RecognizedSymbolCount();
            // If no symbols are recognised, the division gives positive infinity, which the cap
            // below reduces to 3.
            var diffCoef = symbolSum / (double)recognized;
            if (diffCoef > 3)
            {
                diffCoef = 3;
            }

            // The boost applies only to ratios above 1 and up to 2. A fully recognised pair keeps
            // a ratio of 1, so its distance equals the plain mismatch count.
            if (diffCoef > 1 && diffCoef <= 2)
            {
                diffCoef *= 1.5;
            }

            return diffCoef * Extensions.MismatchCount(variant1.Variant.Symbols, variant2.Variant.Symbols, CommonConstants.UnrecognizedSymbol);
        }

        [CanBeNull]
        Decision ProcessZone(IReadOnlyList<NumbersByStencil> numbers, DecisionAlgParameters parameters,
            string reason, bool isVehicleDetection, int minDecisionFramesOverride = -1)
        {
            if (numbers.Count == 0)
            {
                Log.Debug($"{Requester}: decision rejected: no variants.");
                return null;
            }

            // The value -1 selects MinDecisionFrames from the parameters. ProcessSingleFrame
            // passes 0, which accepts any frame count.
            var minDecisionFrames = minDecisionFramesOverride == -1 ? parameters.MinDecisionFrames : minDecisionFramesOverride;
            var result = ProcessNumbersResults(numbers, minDecisionFrames).ToArray();

            //выбираем лучший вариант
            var bestNumber = SelectBestResult(result, parameters);

            if (bestNumber == null)
            {
                // Without vehicle detection, a zone whose numbers all miss the threshold yields no
                // decision. With vehicle detection, a placeholder number with zero confidence and
                // an undefined plate is built from the first stencil group.
                if (!isVehicleDetection)
                {
                    Log.Debug($"{Requester}: plate rejected: vehicle not detected.");
                    return null;
                }

                var firstNumber = numbers[0].ComposeNumber(parameters.ReductionConfidenceCoefficient);
                bestNumber = new ComposedNumber(firstNumber.Direction, 0, 0, Plate.Undefined.Number, 0, firstNumber.NumbersByStencil,
                    firstNumber.Stencil, firstNumber.Frame, firstNumber.Frames, firstNumber.ZoneNum);
                Log.Debug($"{Requester}: vehicle detected.");
            }

            var isImproveBestResult = parameters.IsImproveBestResult;

            if (isImproveBestResult)
            {
                Log.DebugFormat(CultureInfo.InvariantCulture, "{0}: trying to improve best result: {1}, {2}, {3:0.0000}.",
                    Requester, bestNumber.NumbersByStencil.Stencil, bestNumber.Plate, bestNumber.Confidence);
                // Improvement runs on the winner, or on the placeholder, together with every
                // stencil group of the zone, including groups that failed the frame-count check.
                bestNumber = PlateImprover.Improve(bestNumber, numbers,
                                parameters.IntersectionThreshold,
                                parameters.ValueSymbolCoef,
                                parameters.IsImproveUnrecogSymbols);
            }

            var knownPlate = _knownPlatesAlgorithm?.Lookup(bestNumber.Plate);
            if (knownPlate != null)
            {
                // A known plate replaces both the plate and the stencil. The number is rebuilt
                // with the fixed arguments 1 and 10 and keeps the frames and zone of the matched
                // number.
                bestNumber = new ComposedNumber(bestNumber.Direction, 1,
                                                10,
                                                knownPlate.Plate,
                                                0, bestNumber.NumbersByStencil,
                                                knownPlate.Stencil,
                                                bestNumber.Frame, bestNumber.Frames, bestNumber.ZoneNum);
            }

            // This limit is checked after improvement and the known-plate lookup, so their result
            // is what gets tested.
            if (bestNumber.UnrecognizedSymbolsCount > parameters.MaxAllowedUnrecognizedChars)
            {
                Log.Debug($"{Requester}: plate rejected: unrecognized symbol count {bestNumber.UnrecognizedSymbolsCount} > {parameters.MaxAllowedUnrecognizedChars}.");
                return null;
            }

            // The builder receives the final number and produces the decision, tagged with the
            // reason that triggered it.
            BuilderDecision.Update(new InterimDecision(bestNumber));

            var decision = BuilderDecision.Build(reason);

            Log.DebugFormat(CultureInfo.InvariantCulture, "{0}: selected stencil: {1}, {2}, {3:0.0000}, {4}.",
                Requester, bestNumber.NumbersByStencil.Stencil, bestNumber.Plate, bestNumber.Confidence,
                decision.Plate.Bounds.ToBoundedRectangle());

            var frameInfo = bestNumber.Frame;
            if (frameInfo == null)
            {
                Log.Debug($"{Requester}: best frame not found.");
            }
            else
            {
                Log.Debug($"{Requester}: best frame {frameInfo}.");
            }

            return decision;
        }
    }
}
