/*
 * Controls continuous zoom and focus on the camera through the ptz.cgi endpoint under
 * /cgi-bin/com/. The constructor pairs each start method with the stop method of its group in a
 * fixed Actions list. Each method fills the host and a signed step or "0" into a query template
 * and sends it with the inherited SendRequestAsync. Authentication comes only from the
 * NetworkCredential that the base class attaches when Login is not blank.
 */
namespace Dalledor.Video.Beward
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Threading.Tasks;
    using Dalledor.Verify;
    using Dalledor.Video.Framework;
    using Dalledor.Video.Interactive;

    /// <summary>
    /// Beward BD4680DRZ.
    /// </summary>
    internal sealed class BD4680DRZ : IpCameraBase
    {
        #region Поля и константы

        #region Public

        /// <summary>
        /// Формат строки подключения к камере.
        /// </summary>
        private const string UriFormat = @"http://{0}//cgi-bin/com/";
        #endregion

        #region Private

        /// <summary>
        /// Ближний фокус.
        /// </summary>
        private const string FocusValueNear = "10";

        /// <summary>
        /// Дальний фокус.
        /// </summary>
        private const string FocusValueFar = "-10";

        /// <summary>
        /// Увеличение.
        /// </summary>
        private const string ZoomValueIn = "10";

        /// <summary>
        /// Уменьшение.
        /// </summary>
        private const string ZoomValueOut = "-10";

        /// <summary>
        /// Остановка.
        /// </summary>
        private const string ValueStop = "0";

        /// <summary>
        /// Запрос зума для вэб камеры.
        /// </summary>
        private const string ZoomQuery = "http://{0}//cgi-bin/com/ptz.cgi?continuouszoommove={1}";

        /// <summary>
        /// Запрос фокусировки для вэб камеры.
        /// </summary>
        private const string FocusQuery = "http://{0}//cgi-bin/com/ptz.cgi?continuousfocusmove={1}";
        
        #endregion

        #endregion

        #region Конструкторы

        /// <summary>
        /// <see cref="BD4680DRZ"/>
        /// </summary>
        /// <param name="cameraConnectionData"><see cref="CameraConnectionData"/></param>
        public BD4680DRZ(CameraConnectionData cameraConnectionData) : base(cameraConnectionData)
        {
            // Both directions in a group share one stop method, since the stop request differs
            // from a start request only in its value, "0" instead of a signed step.
            Actions = Array.AsReadOnly(new IVideoSourceAction[]
            {
                new ToggleVideoSourceAsyncAction("ZoomOut", "Уменьшить", VideoSourceActionGroup.Zoom, ActionType.Decrease, ZoomOut, ZoomStop),
                new ToggleVideoSourceAsyncAction("ZoomIn", "Увеличить", VideoSourceActionGroup.Zoom, ActionType.Increase, ZoomIn, ZoomStop),
                new ToggleVideoSourceAsyncAction("FocusNear", "Ближе", VideoSourceActionGroup.Focus, ActionType.Decrease, FocusNear, FocusStop),
                new ToggleVideoSourceAsyncAction("FocusFar", "Дальше", VideoSourceActionGroup.Focus, ActionType.Increase, FocusFar, FocusStop)
            });
        }

        #endregion

        #region Реализация свойств и методов

        /// <inheritdoc/>
        public override IReadOnlyList<IVideoSourceAction> Actions { get; }

        /// <summary>
        /// Остановить зум.
        /// </summary>
        /// <returns>Задача.</returns>
        public Task ZoomStop()
        {
            string uri = string.Format(CultureInfo.InvariantCulture, ZoomQuery, CameraConnectionData.Host, ValueStop);
            // The reply body is read by the base class but not passed to the caller. Network or
            // HTTP errors fault the returned task.
            return SendRequestAsync(uri);
        }

        /// <summary>
        /// Остановить фокусировку.
        /// </summary>
        /// <returns>Задача.</returns>
        public Task FocusStop()
        {
            // This is the same as ZoomStop, but it targets continuousfocusmove with the value "0".
            string uri = string.Format(CultureInfo.InvariantCulture, FocusQuery, CameraConnectionData.Host, ValueStop);
            return SendRequestAsync(uri);
        }

        /// <summary>
        /// Зум увеличить.
        /// </summary>
        /// <returns>Задача.</returns>
        public Task ZoomIn()
        {
            // This sends continuouszoommove=10, and the move keeps running until ZoomStop is sent.
            string uri = string.Format(CultureInfo.InvariantCulture, ZoomQuery, CameraConnectionData.Host, ZoomValueIn);
            return SendRequestAsync(uri);
        }

        /// <summary>
        /// Зум уменьшить.
        /// </summary>
        /// <returns>Задача.</returns>
        public Task ZoomOut()
        {
            // The value "-10" selects the opposite zoom direction through the same parameter.
            string uri = string.Format(CultureInfo.InvariantCulture, ZoomQuery, CameraConnectionData.Host, ZoomValueOut);
            return SendRequestAsync(uri);
        }

        /// <summary>
        /// Далеко.
        /// </summary>
        /// <returns>Задача.</returns>
        public Task FocusFar()
        {
            // FocusValueFar is "-10", so far focus uses the negative step.
            string uri = string.Format(CultureInfo.InvariantCulture, FocusQuery, CameraConnectionData.Host, FocusValueFar);
            return SendRequestAsync(uri);
        }

        /// <summary>
        /// Близко.
        /// </summary>
        /// <returns>Задача.</returns>
        public Task FocusNear()
        {
            // This sends continuousfocusmove=10, and it stays in effect until FocusStop is called.
            string uri = string.Format(CultureInfo.InvariantCulture, FocusQuery, CameraConnectionData.Host, FocusValueNear);
            return SendRequestAsync(uri);
        }

        #endregion
    }
}
