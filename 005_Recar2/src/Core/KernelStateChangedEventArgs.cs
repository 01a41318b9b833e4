using System;

namespace Recar2.Core
{
    /// <summary>
    /// Параметры события изменения состояния ядра НСРАС (Recar2).
    /// </summary>
    public class KernelStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Возвращает исходное состояние ядра НСРАС.
        /// </summary>
        public KernelState OldState { get; }
        
        /// <summary>
        /// Возвращает конечное состояние ядра НСРАС.
        /// </summary>
        public KernelState NewState { get; }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="KernelStateChangedEventArgs"/>, используя заданные значения параметров.
        /// </summary>
        /// <param name="oldState">Исходное состояние ядра НСРАС.</param>
        /// <param name="newState">Конечное состояние ядра НСРАС.</param>
        public KernelStateChangedEventArgs(KernelState oldState, KernelState newState)
        {
            // Both states are captured once at construction and cannot change afterwards.
            OldState = oldState;
            NewState = newState;
        }
    }
}
