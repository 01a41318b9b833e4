using System;
using System.Runtime.Serialization;

namespace Dalledor.AppUtility {
    /// <summary>
    /// ErrorCode is serialized under "GuardantErrorCode". GetObjectData and the serialization
    /// constructor must use the same name.
    /// </summary>
    [Serializable]
    public class GuardantException : Exception {
        /// <remarks>
        ///     Ошибка библиотеки Guardant SDK.
        /// </remarks>
        /// <value>
        ///     Код ошибки, см. документацию библиотеки Guardant SDK.
        /// </value>
        public uint ErrorCode { get; }

        /// <summary>
        ///     Возвращает текстовое описание исключения с указанием кода ошибки.
        /// </summary>
        /// <value>
        ///     Текст ист описания исключения.
        /// </value>
        public override string Message => $"{base.Message} Error code: {ErrorCode}.";

        /// <summary>
        /// This constructor and the inner-exception one leave ErrorCode at 0, which Message still
        /// appends.
        /// </summary>
        public GuardantException() { }

        public GuardantException(uint errorCode) => ErrorCode = errorCode;

        public GuardantException(uint errorCode, string message) : base(message) => ErrorCode = errorCode;

        public GuardantException(string message, Exception inner) : base(message, inner) { }

        protected GuardantException(SerializationInfo info, StreamingContext context) : base(info, context) =>
            ErrorCode = info.GetUInt32("GuardantErrorCode");

        public override void GetObjectData(SerializationInfo info, StreamingContext context) {
            base.GetObjectData(info, context);
            info.AddValue("GuardantErrorCode", ErrorCode);
        }
    }
}
