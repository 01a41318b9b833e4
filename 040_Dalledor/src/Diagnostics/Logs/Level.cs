using System;

namespace Dalledor.Diagnostics.Logs
{
    /// <summary>
    /// Represents a Logging Level.
    /// </summary>
    [Serializable]
    public sealed class Level : IComparable, IComparable<Level>
    {
        /// <summary>
        /// The <b>Off</b> level is used when turning off loggin. It mean no logging.
        /// </summary>
        public static readonly Level Off = new Level(int.MaxValue, "OFF");

        /// <summary>
        /// The <b>Fatal</b> level designates very severe error events 
        /// that will presumably lead the application to abort.
        /// </summary>
        public static readonly Level Fatal = new Level(20480, "FTL");

        /// <summary>
        /// The <b>ERROR</b> level designates error events that might 
        /// still allow the application to continue running.
        /// </summary>
        public static readonly Level Error = new Level(16384, "ERR");

        /// <summary>
        /// The <b>WARN</b> level designates potentially harmful situations.
        /// </summary>
        public static readonly Level Warn = new Level(12288, "WRN");

        /// <summary>
        /// The <b>INFO</b> level designates informational messages 
        /// highlighting progress of the application at coarse-grained 
        /// level.
        /// </summary>
        public static readonly Level Info = new Level(8192, "INF");

        /// <summary>
        /// The <b>DEBUG</b> level designates fine-grained informational 
        /// events that are most useful to debug an application.
        /// </summary>
        public static readonly Level Debug = new Level(4096, "DBG");

        /// <summary>
        /// The <b>TRACE</b> level designates fine-grained informational 
        /// events that are most useful to debug an application.
        /// </summary>
        public static readonly Level Trace = new Level(1280, "TRC");

        /// <summary>
        /// The <b>All</b> level is used to tturn on all logging
        /// </summary>
        public static readonly Level All = new Level(int.MinValue, "ALL");

        /// <summary>
        /// Ordering, equality and hashing all depend on this value only; names take no part.
        /// </summary>
        private readonly int _levelValue;

        public Level(int level, string levelName, string displayName)
        {
            Verify.Argument.IsNotNull(levelName, nameof(levelName));
            Verify.Argument.IsNotNull(displayName, nameof(displayName));

            _levelValue = level;
            Name = levelName;
            DisplayName = displayName;
        }

        public Level(int level, string levelName)
            : this(level, levelName, levelName) { }

        /// <summary>
        /// Получить числовое значение уровня логгирования.
        /// </summary>
        public int ToInt()
        {
            return _levelValue;
        }

        /// <summary>
        /// Known values map back to the shared static instances. Any other value gets a new level
        /// with empty names.
        /// </summary>
        public static Level FromInt(int value)
        {
            if (value == Fatal._levelValue) return Fatal;
            if (value == Error._levelValue) return Error;
            if (value == Warn._levelValue) return Warn;
            if (value == Info._levelValue) return Info;
            if (value == Debug._levelValue) return Debug;
            if (value == Trace._levelValue) return Trace;
            if (value == Off._levelValue) return Off;
            if (value == All._levelValue) return All;
            return new Level(value, "", "");
        }

        /// <summary>
        /// Returns a string representation of the current Level.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        /// <value>
        /// The display name.
        /// </value>
        public string DisplayName { get; }

        public int CompareTo(Level other)
        {
            return Compare(this, other);
        }

        int IComparable.CompareTo(object obj)
        {
            return Compare(this, (Level)obj);
        }

        public static int Compare(Level obj1, Level obj2)
        {
            // Uses operator ==, which compares values, so two distinct instances with the same
            // value compare as 0.
            if (obj1 == obj2)
            {
                return 0;
            }
            else if (obj1 is null)
            {
                // A null level sorts below every non-null level.
                return -1;
            }
            else if (obj2 is null)
            {
                return 1;
            }
            else
            {
                return obj1._levelValue.CompareTo(obj2._levelValue);
            }
        }

        /// <summary>
        /// Value-based: levels with equal numbers but different names are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is Level level)
            {
                return _levelValue == level._levelValue;
            }
            return false;
        }

        public override int GetHashCode()
        {
            return _levelValue;
        }

        public static implicit operator int(Level level)
        {
            return level._levelValue;
        }

        /// <summary>
        /// The relational operators dereference both sides and throw on null, unlike Compare.
        /// </summary>
        public static bool operator >(Level obj1, Level obj2)
        {
            return obj1._levelValue > obj2._levelValue;
        }

        public static bool operator >=(Level obj1, Level obj2)
        {
            return obj1._levelValue >= obj2._levelValue;
        }

        public static bool operator <(Level obj1, Level obj2)
        {
            return obj1._levelValue < obj2._levelValue;
        }

        public static bool operator <=(Level obj1, Level obj2)
        {
            return obj1._levelValue <= obj2._levelValue;
        }

        public static bool operator ==(Level obj1, Level obj2)
        {
            // Two nulls are equal; a null and a non-null are not.
            if (obj1 is null || obj2 is null)
            {
                return ReferenceEquals(obj1, obj2);
            }
            return obj1._levelValue == obj2._levelValue;
        }

        public static bool operator !=(Level obj1, Level obj2)
        {
            return !(obj1 == obj2);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
