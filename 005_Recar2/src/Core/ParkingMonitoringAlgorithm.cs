/*
 * Matches each incoming recognition against a list of tracked plates by known-plate similarity.
 * ModifyDecision and ShouldBlock decide whether the current decision passes as an entry or is
 * suppressed, AddDecision then merges it into the matched plate, and GenerateAdditionalDecisions
 * advances every tracked plate by one frame, emitting synthesized entry and exit decisions. The
 * index of the last match is cached across these calls and cleared by AddDecision and Reset, so
 * one decision is searched for only once.
 */
using System;
using System.Collections.Generic;
using Dalledor;
using Dalledor.AppServices;
using Dalledor.Diagnostics.Logs;
using Dalledor.Framework;
using Dalledor.Video;
using Recar2.Algorithms;
using Recar2.Algorithms.Preprocessing;
using Recar2.ProcessUnit;

namespace Recar2.Core
{
    using MovementDirection = Recar2.Algorithms.MovementDirection;

    /// <summary>
    /// Алгоритм мониторинга парковок.
    /// </summary>
    /// Считает, что ТС въехало на парковку, если оно было распознано нужное количество раз (см. параметры FramesWithPlateForEntry, FramesForEntry).
    /// Просчитывая каждое распознавание, ищет в списке наиболее похожий номер.
    /// Если не находит - добавляет этот результат в список, иначе - обновляет существующий результат новым распознаванием.
    /// Считает, что ТС выехало с парковки, если оно не распознается определённое количество кадров (см. параметры FramesWithoutPlateForExit, FramesForExit).
    /// Выехавшие номера удаляются из списка.
    internal sealed class ParkingMonitoringAlgorithm : IDecisionAggregator, IDecisionBlocker, IDecisionModifier, IAdditionalDecisionsGenerator, IDisposable
    {
        private static readonly ILog Log = LogManager.GetLog(typeof(ParkingMonitoringAlgorithm));
        private readonly IParametersProvider<ParkingMonitoringAlgorithmParameters> _parametersProvider;
        private readonly KnownPlatesAlgorithm _knownPlatesAlgorithm;
        private readonly List<DecisionData> _decisions;
        /// <summary>
        /// Index into _decisions of the last match; -1 means none, so the next lookup scans the
        /// whole list.
        /// </summary>
        private int _lastSimilarDecisionIndex = -1;
        // Entry and exit are written as the directions that VehicleDirections maps to them by default.
        private const MovementDirection EntryDirection = MovementDirection.Down;
        private const MovementDirection ExitDirection = MovementDirection.Up;

        public ParkingMonitoringAlgorithm(KnownPlatesAlgorithm knownPlatesAlgorithm, IParametersProvider<ParkingMonitoringAlgorithmParameters> parametersProvider)
        {
            Verify.Argument.IsNotNull(knownPlatesAlgorithm, nameof(knownPlatesAlgorithm));
            Verify.Argument.IsNotNull(parametersProvider, nameof(parametersProvider));

            _parametersProvider = parametersProvider;
            _knownPlatesAlgorithm = knownPlatesAlgorithm;
            _decisions = new List<DecisionData>();
        }

        /// <summary>
        /// While the cached index is in range, returns that entry without comparing plates.
        /// Otherwise it keeps the entry with the highest similarity above 0 among those
        /// GetSimilarity reports as similar, records that value on the entry and caches its index.
        /// It returns null when none qualifies, leaving the cache unset.
        /// </summary>
        private DecisionData FindMostSimilarDecision(Decision decision)
        {
            if (_lastSimilarDecisionIndex > -1 && _lastSimilarDecisionIndex <= _decisions.Count - 1)
            {
                return _decisions[_lastSimilarDecisionIndex];
            }

            var mostSimilarValue = 0.0;
            DecisionData mostSimilarDecisionData = null;
            for (var i = 0; i < _decisions.Count; i++)
            {
                var decisionData = _decisions[i];
                var similarity = _knownPlatesAlgorithm.GetSimilarity(decision.Plate, decisionData.Plate);
                if (similarity.IsSimilarity && similarity.SimilarityValue > mostSimilarValue)
                {
                    mostSimilarValue = similarity.SimilarityValue;
                    mostSimilarDecisionData = decisionData;
                    mostSimilarDecisionData.Similarity = mostSimilarValue;
                    _lastSimilarDecisionIndex = i;
                }
            }
            return mostSimilarDecisionData;
        }

        private void ResetLastSimilar()
        {
            _lastSimilarDecisionIndex = -1;
        }

        /// <summary>
        /// The +1 counts the current recognition before it is merged. With FramesWithPlateForEntry
        /// 3 and FramesForEntry 5, an entry still in ProcessingEntry with FramesCount 2 and
        /// FramesProcessedCount 4 qualifies. With both parameters at 1, even a plate with no
        /// tracked match enters at once.
        /// </summary>
        private bool ShouldEnter(DecisionData decisionData, ParkingMonitoringAlgorithmParameters parameters)
        {
            if (parameters.FramesWithPlateForEntry == 1 && parameters.FramesForEntry == 1 && decisionData == null)
            {
                return true;
            }

            return decisionData != null && decisionData.Status == DecisionDataStatus.ProcessingEntry &&
                   decisionData.FramesCount + 1 >= parameters.FramesWithPlateForEntry && !(decisionData.FramesProcessedCount + 1 < parameters.FramesForEntry);
        }

        /// <summary>
        /// When ShouldEnter holds, replaces the referenced decision with a copy marked
        /// EntryDirection and returns true. The copy keeps plate, zone, confidence, frames, reason
        /// and symbols, and takes the tracked entry's first timestamp when there is a match.
        /// </summary>
        public bool ModifyDecision(Reference<Decision> decision)
        {
            Verify.Argument.IsNotNull(decision, nameof(decision));
            Verify.Argument.IsTrue(decision.HasValue, nameof(decision.HasValue));

            var lastSimilarDecision = FindMostSimilarDecision(decision.Value);
            if (ShouldEnter(lastSimilarDecision, _parametersProvider.Parameters))
            {
                // Copy of the best frame's user data for the new decision, released here only if
                // building the decision throws; afterwards DecisionValueSource releases it through
                // the new best frame.
                var firstFrameUserData = new Reference<object>();
                try
                {
                    decision.Value.BestFrame?.UserData?.CopyTo(firstFrameUserData);
                    var frameInfo = new FrameInfo(new FrameData(
                        lastSimilarDecision?.FirstTimestamp ?? decision.Value.BestFrame.Data.Timestamp,
                        decision.Value.BestFrame.Data.Variants,
                        decision.Value.BestFrame.Data.MotionDetection,
                        decision.Value.BestFrame.Data.VehicleDetection), firstFrameUserData);

                    var newDecision = new Decision(decision.Value.Plate, frameInfo, decision.Value.PlateZoneId, EntryDirection,
                        decision.Value.Confidence, decision.Value.Frames, decision.Value.Reason, decision.Value.Symbols);
                    Tracing.Tracer?.Write($"Parking monitoring alg: decision '{newDecision.Plate.Number}' modified, new direction: {EntryDirection}.");

                    // The caller's reference now points to a source that yields the rebuilt
                    // decision.
                    decision.ReferenceValue(new DecisionValueSource(newDecision));
                }
                catch
                {
                    firstFrameUserData.Dispose();
                    throw;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Blocks every decision that would not be an entry right now, and any plate already
        /// Entered. When there is a match, the reason names the plate, its first time, the
        /// similarity and the status.
        /// </summary>
        public bool ShouldBlock(Decision decision, out string reason)
        {
            var lastSimilarDecision = FindMostSimilarDecision(decision);
            if (!ShouldEnter(lastSimilarDecision, _parametersProvider.Parameters) || lastSimilarDecision?.Status == DecisionDataStatus.Entered)
            {
                reason = lastSimilarDecision != null
                             ? $"processing parking: ['{decision.Plate.Number}', {lastSimilarDecision.FirstTimestamp:HH:mm:ss}, similarity: {lastSimilarDecision.Similarity:0.00}, status: {lastSimilarDecision.Status}]"
                             : $"processing parking";
                return true;
            }

            reason = null;
            return false;
        }

        /// <summary>
        /// Merges the decision into the matched entry or appends a new one, then clears the cached
        /// match so the next decision is searched afresh.
        /// </summary>
        public void AddDecision(IVideoChannel channel, Decision decision, TimeSpan keep, int frozenCounter)
        {
            var lastSimilarDecision = FindMostSimilarDecision(decision);
            string action;
            if (lastSimilarDecision != null)
            {
                lastSimilarDecision.Update(decision);
                action = "updated";
            }
            else
            {
                lastSimilarDecision = new DecisionData(decision);
                _decisions.Add(lastSimilarDecision);
                action = "added to processing list";
            }
            Tracing.Tracer?.Write($"Parking monitoring alg: {action} {lastSimilarDecision}.");

            ResetLastSimilar();
        }

        public void Reset()
        {
            ResetLastSimilar();
        }

        /// <summary>
        /// Advances each tracked plate once through Process. It builds a decision for every plate
        /// that has just exited, or that has just moved from ProcessingEntry to Entered while its
        /// last merged recognition had IsBlocked set.
        /// </summary>
        public IDecisionsEnumerator GenerateAdditionalDecisions(GenerateDecisionData data)
        {
            Verify.Argument.IsNotNull(data, nameof(data));

            var decisions = new List<Decision>();
            var removedIndexes = new List<int>();
            var userData = new Reference<object>[_decisions.Count];
            try
            {
                for (var i = 0; i < _decisions.Count; i++)
                {
                    var decisionData = _decisions[i];
                    var status = decisionData.Process(_parametersProvider.Parameters, out var previousStatus);
                    if (status == DecisionDataStatus.Exited || (status == DecisionDataStatus.Entered && previousStatus == DecisionDataStatus.ProcessingEntry && decisionData.IsBlocked))
                    {
                        var firstFrameUserData = new Reference<object>();
                        if (data.UserData?.HasValue == true)
                        {
                            data.UserData.CopyTo(firstFrameUserData);
                        }

                        // Exit decisions carry the current local time; entry decisions carry the
                        // time the plate was first seen.
                        var timestamp = status == DecisionDataStatus.Exited
                                           ? DateTime.Now
                                           : decisionData.FirstTimestamp;
                        // Generated decisions have plate zone 0, no frame list and no plate
                        // variants; the direction was set by Process to EntryDirection or
                        // ExitDirection.
                        decisions.Add(new Decision(decisionData.Plate,
                            new FrameInfo(new FrameData(timestamp, PlateVariant.NoVariants), firstFrameUserData), 0, decisionData.MovementDirection,
                            decisionData.Confidence, null, "Generated by parking algorithm", decisionData.Symbols));

                        if (decisionData.Status == DecisionDataStatus.Exited)
                        {
                            removedIndexes.Add(i);
                            Tracing.Tracer?.Write($"Parking monitoring alg: removed from processing list {decisionData}.");
                        }
                        userData[i] = firstFrameUserData;
                    }
                }
                // The list is rebuilt without the exited entries, so the indexes collected above
                // stay valid during removal.
                var oldDecisions = _decisions.ToArray();
                _decisions.Clear();
                for (var i = 0; i < oldDecisions.Length; i++)
                {
                    if (!removedIndexes.Contains(i))
                    {
                        _decisions.Add(oldDecisions[i]);
                    }
                }
            }
            catch
            {
                for (var i = 0; i < removedIndexes.Count; i++)
                {
                    userData[i].Dispose();
                }
                throw;
            }
            return DecisionsEnumerator.FromDecisions(decisions.ToArray());
        }

        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Empties the tracked list and clears the cached match.
        /// </summary>
        public void Dispose()
        {
            if (!IsDisposed)
            {
                _decisions.Clear();
                Reset();
                IsDisposed = true;
            }
        }

        /// <summary>
        /// ProcessingEntry lasts until the entry window decides, Entered while the plate keeps
        /// being seen, ProcessingExit while an absence is judged, and Exited once the plate counts
        /// as gone.
        /// </summary>
        private enum DecisionDataStatus
        {
            ProcessingEntry,
            Entered,
            ProcessingExit,
            Exited
        }

        /// <summary>
        /// FramesCount counts recognitions merged by Update, and FramesProcessedCount counts
        /// Process calls, both since the current window began.
        /// </summary>
        private sealed class DecisionData
        {
            public Plate Plate { get; private set; }

            public DateTime FirstTimestamp { get; }

            public DateTime LastTimestamp { get; private set; }

            public double Similarity { get; set; }

            public int FramesCount { get; private set; }

            public int FramesProcessedCount { get; private set; }

            public double Confidence { get; private set; }

            public Symbol[] Symbols { get; private set; }

            public DecisionDataStatus Status { get; private set; }

            public MovementDirection MovementDirection { get; private set; }

            public bool IsBlocked { get; private set; }

            /// <summary>
            /// Starts in ProcessingEntry, the enum default, with one recognition counted.
            /// </summary>
            public DecisionData(Decision decision)
            {
                Verify.Argument.IsNotNull(decision, nameof(decision));
                Plate = decision.Plate;
                FirstTimestamp = decision.Timestamp;
                LastTimestamp = decision.Timestamp;
                Confidence = decision.Confidence;
                Symbols = decision.Symbols;
                MovementDirection = decision.MovementDirection;
                IsBlocked = decision.IsBlocked;
                FramesCount = 1;
            }

            /// <summary>
            /// Keeps the first timestamp and takes everything else from the latest recognition.
            /// </summary>
            public void Update(Decision decision)
            {
                Verify.Argument.IsNotNull(decision, nameof(decision));

                Plate = decision.Plate;
                Confidence = decision.Confidence;
                Symbols = decision.Symbols;
                LastTimestamp = decision.Timestamp;
                MovementDirection = decision.MovementDirection;
                IsBlocked = decision.IsBlocked;
                FramesCount++;
            }

            /// <summary>
            /// Advances the plate by one processed frame and returns the new status; previousStatus
            /// is the status at the start of the call.
            /// </summary>
            public DecisionDataStatus Process(ParkingMonitoringAlgorithmParameters parameters, out DecisionDataStatus previousStatus)
            {
                Verify.Argument.IsNotNull(parameters, nameof(parameters));

                previousStatus = Status;
                FramesProcessedCount++;
                switch (Status)
                {
                    case DecisionDataStatus.ProcessingEntry:
                        // The window closes after FramesForEntry processed frames. The plate
                        // enters if it was seen at least FramesWithPlateForEntry times, otherwise
                        // a new window starts in ProcessingEntry. With 5 and 3, a plate seen on 3
                        // of 5 frames enters.
                        if (FramesProcessedCount >= parameters.FramesForEntry)
                        {
                            if (FramesCount >= parameters.FramesWithPlateForEntry)
                            {
                                previousStatus = Status;
                                Status = DecisionDataStatus.Entered;
                                MovementDirection = EntryDirection;
                                Log.Debug($"Parking monitoring alg: '{Plate.Number}' considered entry because {FramesCount} frames >= {parameters.FramesWithPlateForEntry} & {FramesProcessedCount} frames >= {parameters.FramesForEntry}");
                            }
                            FramesCount = 0;
                            FramesProcessedCount = 0;
                        }
                        break;
                    case DecisionDataStatus.Entered:
                        // While the plate is seen every frame, both counters rise together. Once
                        // processed frames outnumber sightings, an exit window opens with this
                        // frame counted as its first, and falls straight into the ProcessingExit
                        // test.
                        if (FramesProcessedCount > FramesCount)
                        {
                            previousStatus = Status;
                            Status = DecisionDataStatus.ProcessingExit;
                            FramesCount = 0;
                            FramesProcessedCount = 1;
                        }
                        else
                        {
                            break;
                        }
                        goto case DecisionDataStatus.ProcessingExit;
                    case DecisionDataStatus.ProcessingExit:
                        // After FramesForExit processed frames the plate exits if it was missed on
                        // at least FramesWithoutPlateForExit of them, otherwise it returns to
                        // Entered. With 10 and 8, a plate seen on 1 of 10 frames was missed 9
                        // times and exits; one seen on 3 was missed 7 times and stays.
                        if (FramesProcessedCount >= parameters.FramesForExit)
                        {
                            if (FramesProcessedCount - FramesCount >= parameters.FramesWithoutPlateForExit)
                            {
                                previousStatus = Status;
                                Status = DecisionDataStatus.Exited;
                                MovementDirection = ExitDirection;
                                // The exited plate keeps its number and stencil but loses its
                                // bounds.
                                Plate = new Plate(Plate.Number, Plate.Stencil, null);
                                Log.Debug($"Parking monitoring alg: '{Plate.Number}' considered exit because {FramesProcessedCount - FramesCount} frames >= {parameters.FramesWithoutPlateForExit} & {FramesProcessedCount} frames >= {parameters.FramesForExit}");
                            }
                            else
                            {
                                previousStatus = Status;
                                Status = DecisionDataStatus.Entered;
                            }
                            FramesCount = 0;
                            FramesProcessedCount = 0;
                        }
                        break;
                }
                return Status;
            }
            public override string ToString()
            {
                return $"{Plate}, first: {FirstTimestamp:HH:mm:ss}, last: {LastTimestamp:HH:mm:ss}, status: {Status}, present on {FramesCount} / {FramesProcessedCount} frames";
            }
        }

        /// <summary>
        /// Yields a prepared decision; releasing the source releases the user data of the
        /// decision's best frame.
        /// </summary>
        private sealed class DecisionValueSource : ThreadSafeValueSource<Decision>
        {
            private readonly Decision _decision;

            public DecisionValueSource(Decision decision)
            {
                Verify.Argument.IsNotNull(decision, nameof(decision));
                _decision = decision;
            }

            protected override Decision Allocate() => _decision;

            protected override void Free(Decision value)
            {
                value.BestFrame?.UserData?.UnreferenceValue();
            }
        }
    }
}
