/*
 * Controls the camera's motorized zoom and focus through its fwptzctr.cgi endpoint, using numeric
 * PtzCode values. Start requests use the QueryStart template, which adds PtzParm, and stop
 * requests use QueryStop, which has only the code. Each of the four directions has its own stop
 * code and stop method, and the constructor pairs them one to one in the Actions list. All
 * requests go out through the inherited SendRequestAsync, which supplies credentials when a login
 * is set. The host is read from the class's own copy of the connection data reference.
 */
namespace Dalledor.Video.MicroDigital
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Threading.Tasks;
    using Dalledor.Verify;
    using Dalledor.Video.Framework;
    using Dalledor.Video.Interactive;

    /// <summary>
    /// MicroDigital MDCi6290VTD.
    /// Камеры с варифокальным вариообъективом с моторизованными автофокусом и зумом.
    /// </summary>
    internal sealed class MDCi6290VTD : IpCameraBase
    {
        #region Поля и константы

        #region Public

        /// <summary>
        /// Формат строки подключения к камере.
        /// </summary>
        private const string UriFormat = @"http://{0}/cgi-bin/";

        #endregion
        #region Private

        /// <summary>
        /// Ближний фокус.
        /// </summary>
        private const string FocusValueNear = "0x0000010D";

        /// <summary>
        /// Дальний фокус.
        /// </summary>
        private const string FocusValueFar = "0x0000010E";

        /// <summary>
        /// Остановка ближнего фокуса.
        /// </summary>
        private const string FocusValueNearStop = "0x0000020D";

        /// <summary>
        /// Остановка дальнего фокуса.
        /// </summary>
        private const string FocusValueFarStop = "0x0000020E";

        /// <summary>
        /// Увеличение.
        /// </summary>
        private const string ZoomValueIn = "0x0000010B";

        /// <summary>
        /// Уменьшение.
        /// </summary>
        private const string ZoomValueOut = "0x0000010C";

        /// <summary>
        /// Остановка увеличения.
        /// </summary>
        private const string ZoomValueInStop = "0x0000020B";

        /// <summary>
        /// Остановка уменьшения.
        /// </summary>
        private const string ZoomValueOutStop = "0x0000020C";

        /// <summary>
        /// This value is sent as PtzParm with every start request, the same for zoom and focus.
        /// Stop requests do not include it.
        /// </summary>
        private const string PtzParam = "0x00000001";

        /// <summary>
        /// Запуск.
        /// </summary>
        private const string QueryStart = "http://{0}/cgi-bin/fwptzctr.cgi?FwModId=0&PortId=0&PtzCode={1}&PtzParm={2}&RcvData=NO&FwCgiVer=0x0001";

        /// <summary>
        /// Остановка.
        /// </summary>
        private const string QueryStop = "http://{0}/cgi-bin/fwptzctr.cgi?FwModId=0&PortId=0&PtzCode={1}&RcvData=NO&FwCgiVer=0x0001";

        /// <summary>
        /// This field refers to the same CameraConnectionData object that the base class holds.
        /// Because Host has a setter, a change made to it after construction is seen here and in
        /// the base class alike.
        /// </summary>
        private readonly CameraConnectionData _cameraConnectionData;

        #endregion

        #endregion

        #region Конструкторы

        /// <summary>
        /// <see cref="MDCi6290VTD"/>
        /// </summary>
        /// <param name="cameraConnectionData"><see cref="CameraConnectionData"/></param>
        public MDCi6290VTD(CameraConnectionData cameraConnectionData) : base(cameraConnectionData)
        {
            Argument.IsNotNull(cameraConnectionData, nameof(cameraConnectionData));

            // All eight request methods read Host through this field.
            _cameraConnectionData = cameraConnectionData;

            // Unlike the other camera classes, each action gets a stop method specific to its
            // direction. For example, ZoomOut is paired with ZoomOutStop, which sends
            // ZoomValueOutStop.
            Actions = Array.AsReadOnly(new IVideoSourceAction[]
            {
                new ToggleVideoSourceAsyncAction("ZoomOut", "Уменьшить", VideoSourceActionGroup.Zoom, ActionType.Decrease, ZoomOut, ZoomOutStop),
                new ToggleVideoSourceAsyncAction("ZoomIn", "Увеличить", VideoSourceActionGroup.Zoom, ActionType.Increase, ZoomIn, ZoomInStop),
                new ToggleVideoSourceAsyncAction("FocusNear", "Ближе", VideoSourceActionGroup.Focus, ActionType.Decrease, FocusNear, FocusNearStop),
                new ToggleVideoSourceAsyncAction("FocusFar", "Дальше", VideoSourceActionGroup.Focus, ActionType.Increase, FocusFar, FocusFarStop)
            });
        }

        #endregion

        #region Реализация свойств и методов

        /// <inheritdoc/>
        public override IReadOnlyList<IVideoSourceAction> Actions { get; }

        /// <summary>
        /// Начать приближение.
        /// </summary>
        /// <returns>Задача.</returns>
        public Task ZoomIn()
        {
            string uri = string.Format(CultureInfo.InvariantCulture, QueryStart, _cameraConnectionData.Host, ZoomValueIn, PtzParam);
            // The camera's reply body is read by the base class and then dropped, since only a
            // Task is returned.
            return SendRequestAsync(uri);
        }

        /// <summary>
        /// Начать удаление.
        /// </summary>
        /// <returns>Задача.</returns>
        public Task ZoomOut()
        {
            // This uses the same start template with ZoomValueOut as the code and PtzParam as the
            // parameter.
            string uri = string.Format(CultureInfo.InvariantCulture, QueryStart, _cameraConnectionData.Host, ZoomValueOut, PtzParam);
            return SendRequestAsync(uri);
        }

        /// <summary>
        /// Начать сдвиг фокуса ближе.
        /// </summary>
        /// <returns>Задача.</returns>
        public Task FocusNear()
        {
            // This starts the near focus move with FocusValueNear. It keeps running until
            // FocusNearStop sends its matching stop code.
            string uri = string.Format(CultureInfo.InvariantCulture, QueryStart, _cameraConnectionData.Host, FocusValueNear, PtzParam);
            return SendRequestAsync(uri);
        }

        /// <summary>
        /// Начать сдвиг фокуса дальше.
        /// </summary>
        /// <returns>Задача.</returns>
        public Task FocusFar()
        {
            // This starts the far focus move with FocusValueFar. Its paired stop is FocusFarStop.
            string uri = string.Format(CultureInfo.InvariantCulture, QueryStart, _cameraConnectionData.Host, FocusValueFar, PtzParam);
            return SendRequestAsync(uri);
        }

        /// <summary>
        /// Остановить приближение.
        /// </summary>
        /// <returns>Задача.</returns>
        public Task ZoomInStop()
        {
            string uri = string.Format(CultureInfo.InvariantCulture, QueryStop, _cameraConnectionData.Host, ZoomValueInStop);
            return SendRequestAsync(uri);
        }

        /// <summary>
        /// Остановить удаление.
        /// </summary>
        /// <returns>Задача.</returns>
        public Task ZoomOutStop()
        {
            // This sends ZoomValueOutStop, the code paired with ZoomOut in the Actions list.
            string uri = string.Format(CultureInfo.InvariantCulture, QueryStop, _cameraConnectionData.Host, ZoomValueOutStop);
            return SendRequestAsync(uri);
        }

        /// <summary>
        /// Остановить сдвиг фокуса ближе.
        /// </summary>
        /// <returns>Задача.</returns>
        public Task FocusNearStop()
        {
            // This sends FocusValueNearStop, the code paired with FocusNear.
            string uri = string.Format(CultureInfo.InvariantCulture, QueryStop, _cameraConnectionData.Host, FocusValueNearStop);
            return SendRequestAsync(uri);
        }

        /// <summary>
        /// Остановить сдвиг фокуса дальше.
        /// </summary>
        /// <returns>Задача.</returns>
        public Task FocusFarStop()
        {
            // This sends FocusValueFarStop, the code paired with FocusFar. A failed request faults
            // the returned task.
            string uri = string.Format(CultureInfo.InvariantCulture, QueryStop, _cameraConnectionData.Host, FocusValueFarStop);
            return SendRequestAsync(uri);
        }

        #endregion
    }
}
