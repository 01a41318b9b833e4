namespace CarControl.DataStorage
{
	/// <summary>
	/// Schedule as nullable date bounds, nullable time-of-day bounds and per-weekday flags. A null
	/// bound leaves that side of the range open. WorkDay and DayOff are kept as separate flags
	/// beside the seven weekday flags, so neither one is computed from them.
	/// </summary>
	public interface ISchedule : IIdentifiable<long>
{
/// <summary>
/// Начало времени расписания
/// </summary>
System.DateTime? BeginTime{ get; }

/// <summary>
/// Окончание времени расписания
/// </summary>
System.DateTime? EndTime{ get; }

/// <summary>
/// Время суток начала расписания
/// </summary>
System.Int32? BeginTimeOfDay{ get; }

/// <summary>
/// Время суток окончания расписания
/// </summary>
System.Int32? EndTimeOfDay{ get; }

/// <summary>
/// Понедельник
/// </summary>
System.Boolean Mon{ get; }

/// <summary>
/// Вторник
/// </summary>
System.Boolean Tue{ get; }

/// <summary>
/// Среда
/// </summary>
System.Boolean Wed{ get; }

/// <summary>
/// Четверг
/// </summary>
System.Boolean Thu{ get; }

/// <summary>
/// Пятница
/// </summary>
System.Boolean Fri{ get; }

/// <summary>
/// Суббота
/// </summary>
System.Boolean Sat{ get; }

/// <summary>
/// Воскресенье
/// </summary>
System.Boolean Sun{ get; }

/// <summary>
/// Рабочие дни
/// </summary>
System.Boolean WorkDay{ get; }

/// <summary>
/// Выходные дни
/// </summary>
System.Boolean DayOff{ get; }

}
}
