using System;
using System.Collections.Generic;
using System.Linq;
using Dalledor;
using Dalledor.AppServices;
using Dalledor.Diagnostics.Logs;
using Dalledor.IPL.Primitives;
using Dalledor.Primitives;
using Dalledor.Verify;
using Recar2.Algorithms;
using Recar2.Algorithms.Preprocessing;
using Recar2.ProcessUnit;

namespace Recar2.Core
{
	using IKnownPlatesListProvider = Recar2.Algorithms.IKnownPlatesListProvider;
	using KnownPlate = Recar2.Algorithms.KnownPlate;
	using MovementDirection = Recar2.Algorithms.MovementDirection;

	/// <summary>
	/// Блокировка повторных и замерзших детекций.
	/// </summary>
	/// <remarks>
	/// В очереди блокировок хранятся добавленные детекции (не более заданной длины истории). Для новой детекции
	/// среди детекций группы каналов ищутся детекции, которые:
	/// 1) Ещё не вышли за время блокировки.
	/// 2) Совпадают по направлению движения ТС (если направление не игнорируется) и схожи по знаку.
	/// Детекция удаляется из очереди по истечении времени блокировки, если её счётчик замерзания не положителен.
	/// </remarks>
	internal sealed class DecisionHelper : IDecisionAggregator
	{
		//---------------------------------------------------------------------
		/// <summary> Обёртка для провайдера известных регистрационных знаков, добавляющая свойство Enabled. </summary>
		private sealed class EnabledKnownPlatesListProvider : IKnownPlatesListProvider
		{
			//-----------------------------------------------------------------
			[CanBeNull]
			private readonly IKnownPlatesListProvider _provider;

			//-----------------------------------------------------------------
			public bool Enabled { get; set; }

			//-----------------------------------------------------------------
			[CanBeNull]
			public IReadOnlyList<KnownPlate> KnownPlates
			{
				// When disabled, callers see no list at all even if a provider exists, so
				// known-plate matching is switched off.
				get => Enabled ? _provider?.KnownPlates : null;
			}

			//-----------------------------------------------------------------
			public EnabledKnownPlatesListProvider([CanBeNull] IKnownPlatesListProvider provider)
			{
				_provider	= provider;
			}
		}

		//---------------------------------------------------------------------
		[CanBeNull]
		public KnownPlatesAlgorithm	KnownPlatesAlgorithm { get; }

		private readonly	List<DecisionData>	_decisions;
		private readonly	EnabledKnownPlatesListProvider	_knownPlatesListProvider;
		/// <summary>
		/// Starts at 1000 so a first call with a different configured length trims the queue once.
		/// </summary>
		private int	_lastDecisionHistoryLength	= 1000;

		//---------------------------------------------------------------------
		[NotNull]
		public IParametersProvider<DecisionHelperParameters> ParametersProvider { get; }

		//---------------------------------------------------------------------
		/// <summary> Детекция для очереди блокировок. </summary>
		public sealed class DecisionData
		{
			//-----------------------------------------------------------------
			public IVideoChannel	Channel	{ get; }

			//-----------------------------------------------------------------
			/// <summary> Направление найденного ТС. </summary>
			public MovementDirection	Direction	{ get; }

			//-----------------------------------------------------------------
			/// <summary> Найденный регзнак. </summary>
			public Plate	Plate	{ get; }

			//-----------------------------------------------------------------
			/// <summary> Время окончания действия блокировки для этой детекции. </summary>
			public DateTime	ForgetTime	{ get; }

			//-----------------------------------------------------------------
			/// <summary> Время добавления детекции в очередь. </summary>
			public DateTime	Timestamp	{ get; }

			//-----------------------------------------------------------------
			/// <summary> Точки границы региона знака. </summary>
			public Point[]	PlateBounds	{ get; }

			//-----------------------------------------------------------------
			/// <summary> Флаг заблокированной детекции. </summary>
			public bool IsBlocked { get; }

			//-----------------------------------------------------------------
			/// <summary> Счётчик замерзания детекции. </summary>
			/// <remarks>
			/// Уменьшается при каждой новой детекции канала и обнуляется при схожей детекции канала.
			/// Пока счётчик положителен, детекция не удаляется из очереди.
			/// </remarks>
			public int FrozenCounter { get; set; }

			//-----------------------------------------------------------------
			/// <summary> Коэффициент схожести знака. </summary>
			public double Similarity	{ get; set; }

			//-----------------------------------------------------------------
			public DecisionData(IVideoChannel channel, Decision decision, DateTime timestamp, DateTime forgetTime)
			{
				Argument.IsNotNull(decision, nameof(decision));

				IsBlocked		= decision.IsBlocked;
				Direction		= decision.MovementDirection;
				Plate			= decision.Plate;
				Timestamp		= timestamp;
				Channel			= channel;
				PlateBounds		= decision.Plate.Bounds;
				ForgetTime		= forgetTime;
			}

			//-----------------------------------------------------------------
			public override string ToString()
				=> $"{Channel}/{Plate}, {Timestamp:HH:mm:ss}-{ForgetTime:HH:mm:ss}, frozenCounter: {FrozenCounter}" + (IsBlocked ? ", blocked" : string.Empty);
		}

		//---------------------------------------------------------------------
		//---------------------------------------------------------------------
		internal DecisionHelper(DecisionHelperConfiguration configuration, [CanBeNull] IKnownPlatesListProvider knownPlatesProvider = null)
		{
			Argument.IsNotNull(configuration, nameof(configuration));

			ParametersProvider	= configuration;
			_knownPlatesListProvider	= new EnabledKnownPlatesListProvider(knownPlatesProvider);

			var knownPlatesAlgorithmFactory = new KnownPlatesAlgorithmFactory(configuration.KnownPlatesAlgorithmConfiguration, _knownPlatesListProvider);
			// Enabled is read here and refreshed on every public call, so configuration changes
			// apply without rebuilding the helper.
			_knownPlatesListProvider.Enabled	= ParametersProvider.Parameters.KnownPlateListEnabled;
			KnownPlatesAlgorithm	= knownPlatesAlgorithmFactory.CreateAlgorithm();

			_decisions       = new List<DecisionData>();
		}

		#region IDecisionAggregator members

		//---------------------------------------------------------------------
		public void Dispose() => Reset();

		//---------------------------------------------------------------------
		/// <summary> Добавить детекцию в очередь блокировок. <paramref name="keep"/> - Длина блокировки. </summary>
		public void AddDecision(IVideoChannel channel, Decision decision, TimeSpan keep, int frozenCounter)
		{
			Argument.IsNotNull(decision, nameof(decision));

			var parameters = ParametersProvider.Parameters;
			_knownPlatesListProvider.Enabled		= parameters.KnownPlateListEnabled;

			// When the configured history length changes, the queue is trimmed to it at once with
			// nothing expired, because MinValue makes no entry count as expired.
			if (parameters.DecisionHistoryLength != _lastDecisionHistoryLength)
			{
				ForgetDecisions(DateTime.MinValue, parameters.DecisionHistoryLength);
				_lastDecisionHistoryLength	= parameters.DecisionHistoryLength;
			}

			// Lock lasts from the decision time until decision time plus keep; e.g. 10:00:00 with
			// keep 30 s gives ForgetTime 10:00:30.
			var decisionItem = new DecisionData(channel, decision, decision.Timestamp, decision.Timestamp + keep) {FrozenCounter = frozenCounter};

			// Must run before the new item is added, otherwise the item would decrement and reset
			// its own counter.
			CorrectFrozen(decisionItem, parameters.IgnoreMovementDirection);
			// Expiry is measured against the decision's own timestamp, not the wall clock, so
			// replayed or delayed frames expire consistently.
			ForgetDecisions(decision.Timestamp, parameters.DecisionHistoryLength);
			lock (_decisions)
				_decisions.Add(decisionItem);

			Tracing.Tracer?.Write($"Blocking queue: added {decisionItem}.");
		}

		//---------------------------------------------------------------------
		/// <summary> Сбросить очередь блокировок. </summary>
		public void Reset()
		{
			lock (_decisions)
				_decisions.Clear();
		}

		//---------------------------------------------------------------------
		/// <summary> Проверить детекцию <paramref name="decision"/> (если прошло меньше времени блокировки чем в конфигурации) на схожесть с группой детекций в очереди. </summary>
		/// <param name="channel">	Идентификатор текущего выбранного видеоканала. </param>
		/// <param name="decision">	Детекция. </param>
		/// <param name="considerBlocked">	Учитывать ли заблокированные детекции. </param>
		/// <returns>	Наиболее схожая с текущей детекция или null. </returns>
		[CanBeNull]
		public DecisionData GetDecisionBlockedIsDuplicated(IVideoChannel channel, Decision decision, bool considerBlocked)
		{
			Argument.IsNotNull(decision, nameof(decision));

			var parameters = ParametersProvider.Parameters;
			_knownPlatesListProvider.Enabled		= parameters.KnownPlateListEnabled;
			var time                       = decision.Timestamp;
			// A throwaway item used only for comparison; it is never added to the queue.
			var decisionItem               = new DecisionData(channel, decision, time, time);

			var resultSimilarity = 0.0;
			var resultDecision = default(DecisionData);

			// Only entries of the same channel group whose lock is still active at this decision's
			// time are candidates; blocked entries are skipped unless requested.
			foreach (var d in GetGroupDecisions(decisionItem).Where(d => (considerBlocked || !d.IsBlocked) && d.ForgetTime > time))
			{
				var sr = AreDecisionsIdentical(d, decisionItem, parameters.IgnoreMovementDirection);
				// Keeps the strictly best match; ties keep the earlier entry, and a zero
				// similarity never wins.
				if (sr.IsSimilarity && sr.SimilarityValue > resultSimilarity)
				{
					resultSimilarity	= sr.SimilarityValue;
					resultDecision		= d;
					// Writes the score onto the stored queue entry itself, so it stays visible to
					// later readers.
					resultDecision.Similarity	= resultSimilarity;
				}
			}

			return resultDecision;
		}

		//---------------------------------------------------------------------
		/// <summary> Проверяет вхождение региона детекции в замерзающие регионы и совпадение знака в детекции и замерзающей детекции. </summary>
		/// <param name="channel">	Идентификатор текущего выбранного видеоканала. </param>
		/// <param name="decision">	Детекция. </param>
		/// <param name="minPlateZoneIntersection">	Коэффициент попадания в замерзающую зону. </param>
		public bool IsDecisionFrozen(IVideoChannel channel, Decision decision, double minPlateZoneIntersection)
		{
			Argument.IsNotNull(decision, nameof(decision));

			// A decision with no plate region cannot overlap any frozen region, so it is never
			// frozen and the queue is left untouched.
			if (decision.Plate.Bounds == null || decision.Plate.Bounds.Length == 0)
				return false;

			var parameters = ParametersProvider.Parameters;
			var decisionItem = new DecisionData(channel, decision, decision.Timestamp, decision.Timestamp);
			_knownPlatesListProvider.Enabled =	parameters.KnownPlateListEnabled;

			if (parameters.DecisionHistoryLength != _lastDecisionHistoryLength)
			{
				ForgetDecisions(DateTime.MinValue, parameters.DecisionHistoryLength);
				_lastDecisionHistoryLength	= parameters.DecisionHistoryLength;
			}

			// Same order as AddDecision: counters are adjusted and expired entries removed before
			// matching, but this decision is not queued.
			CorrectFrozen(decisionItem, parameters.IgnoreMovementDirection);
			ForgetDecisions(decision.Timestamp, parameters.DecisionHistoryLength);

			// Frozen needs both a similar plate and a region overlap strictly above the threshold;
			// expiry time is not checked here.
			foreach (var d in GetGroupDecisions(decisionItem))
				if (AreDecisionsIdentical(d, decisionItem, parameters.IgnoreMovementDirection).IsSimilarity
					&& IntersectFactor(decisionItem.PlateBounds, d.PlateBounds) > minPlateZoneIntersection)
					return true;

			return false;
		}

		#endregion

		#region Private members

		//---------------------------------------------------------------------
		/// <summary> Уменьшение счётчиков замерзания детекций канала и их сброс для детекций, схожих с заданной. </summary>
		private void CorrectFrozen(DecisionData decision, bool ignoreMovementDirection)
		{
			foreach (var d in GetChannelDecisions(decision))
			{
				// Every new detection of the channel ages all of the channel's entries, so an
				// entry with counter 3 survives at most three more detections past its lock unless
				// reset.
				d.FrozenCounter--;
				Tracing.Tracer?.Write($"Blocking queue: frozen {d}.");
			}

			// Materialized with ToArray so counters are changed after selection; a similar
			// detection resets to 0, making the entry removable once its lock ends.
			foreach (var d in GetChannelDecisions(decision).Where(data => AreDecisionsIdentical(decision, data, ignoreMovementDirection).IsSimilarity).ToArray())
			{
				d.FrozenCounter = 0;
				Tracing.Tracer?.Write($"Blocking queue: frozen reset {d}.");
			}
		}

		//---------------------------------------------------------------------
		/// <summary> Удалить детекции с истёкшим временем блокировки и ограничить очередь длиной истории. </summary>
		private void ForgetDecisions(DateTime time, int decisionHistoryLength)
		{
			lock (_decisions)
			{
				_decisions.RemoveAll(d =>
				{
					if (IsForgot(d, time))
					{
						Tracing.Tracer?.Write($"Blocking queue: forgotten {d}. Now: {time:HH:mm:ss.ff}.");
						return true;
					}
					return false;
				});
				// After expiry, the oldest entries are dropped to fit the history length; e.g.
				// 1005 entries with a limit of 1000 removes the first 5.
				if (_decisions.Count > decisionHistoryLength)
					_decisions.RemoveRange(0, _decisions.Count - decisionHistoryLength);
				foreach (var d in _decisions)
					Tracing.Tracer?.Write($"Blocking queue: left {d}.");
			}
		}

		//---------------------------------------------------------------------
		private static bool IsForgot(DecisionData decision, DateTime now) =>
			decision.ForgetTime < now && !(decision.FrozenCounter > 0);

		//---------------------------------------------------------------------
		/// <summary> Выбрать детекции группы каналов, к которой относится канал заданной детекции; если группы нет - детекции этого канала. </summary>
		private DecisionData[] GetGroupDecisions(DecisionData decisionData)
		{
			var channel = decisionData.Channel;
			lock (_decisions)
				return channel.Group == null
					? _decisions.Where(d => ReferenceEquals(d.Channel, channel)).ToArray()
					: _decisions.Where(d => ReferenceEquals(d.Channel.Group, channel.Group)).ToArray();
		}

		//---------------------------------------------------------------------
		/// <summary> Выбрать детекции канала заданной детекции. </summary>
		private DecisionData[] GetChannelDecisions(DecisionData decisionData)
		{
			var channel = decisionData.Channel;
			lock (_decisions)
				return _decisions.Where(d => ReferenceEquals(d.Channel, channel)).ToArray();
		}

		//---------------------------------------------------------------------
		private static bool DirectionsAreNotEqual(MovementDirection direction1, MovementDirection direction2)
		{
			// An unknown (default) direction on either side never counts as a mismatch.
			return direction1 != default(MovementDirection) && direction2 != default(MovementDirection) && direction1 != direction2;
		}

		//---------------------------------------------------------------------
		/// <summary> Проверка двух детекций на схожесть. </summary>
		private SimilarityResult AreDecisionsIdentical(DecisionData decision1, DecisionData decision2, bool ignoreMovementDirection)
		{
			// && binds tighter than ||, so a missing algorithm always yields non-similar
			// regardless of direction.
			if (!ignoreMovementDirection && DirectionsAreNotEqual(decision1.Direction, decision2.Direction) || KnownPlatesAlgorithm == null)
				return new SimilarityResult(false, double.NaN);

			var result = KnownPlatesAlgorithm.GetSimilarity(decision1.Plate, decision2.Plate);

			return result;
		}

		//---------------------------------------------------------------------
		/// <summary> Получить коэффициент пересечения двух областей. </summary>
		private static double IntersectFactor(Point[] region1, Point[] region2)
		{
			if (region1 == null || region2 == null || region1.Length == 0 || region2.Length == 0)
				return 0;

			var rect1 = region1.ToBoundedRectangle();
			var rect2 = region2.ToBoundedRectangle();
			var rectInt = Rectangle.Intersect(rect1, rect2);
			// Bounding boxes are used rather than the polygons; the overlap is related to each
			// box's area.
			double squareInt = rectInt.Width * rectInt.Height;
			var squareR1 = squareInt / (rect1.Width * rect1.Height);
			var squareR2 = squareInt / (rect2.Width * rect2.Height);
			// Taking the smaller ratio means a small box inside a large one scores low; e.g. 50
			// overlap with areas 50 and 200 gives 0.25.
			return Math.Min(squareR1, squareR2);
		}

		#endregion
	}
}
