/*
 * Controller for a camera with four toggle actions, zoom in and out and focus near and far, each
 * pairing a start method with a stop method. Every method builds one HTTP request from a query
 * template and the camera host and hands it to the base class's SendRequestAsync. The action list
 * is built once in the constructor and exposed read-only.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Dalledor.Verify;
using Dalledor.Video.Framework;
using Dalledor.Video.Interactive;

namespace Dalledor.Video.Samsung
{
    internal sealed class Snz5200 : IpCameraBase
    {
        #region Fields

        private const string UriFormat = "http://{0}//cgi-bin/";
        private const string FocusValueNear = "near";
        private const string FocusValueFar = "far";
        private const string ZoomValueIn = "in";
        private const string ZoomValueOut = "out";

        private const string ValueStop = "stop";

        /// <summary>
        /// {0} takes the host and {1} the value, so ZoomIn sends the zoom query with value in and
        /// ZoomStop the same query with stop; the double slash after the host is kept as written.
        /// </summary>
        private const string ZoomQuery = "http://{0}//cgi-bin/ptz.cgi?zoom={1}";
        private const string FocusQuery = "http://{0}//cgi-bin/ptz.cgi?focus={1}";

        private readonly CameraConnectionData _cameraConnectionData;

        #endregion

        /// <summary>
        /// The base constructor receives the data before this null check runs; the reference is
        /// kept for the host used in every request.
        /// </summary>
        public Snz5200(CameraConnectionData cameraConnectionData) : base(cameraConnectionData)
        {
            Argument.IsNotNull(cameraConnectionData, nameof(cameraConnectionData));

            _cameraConnectionData = cameraConnectionData;
            // Both zoom actions stop with ZoomStop, and both focus actions stop with FocusStop.
            Actions = Array.AsReadOnly(new IVideoSourceAction[]
            {
                new ToggleVideoSourceAsyncAction("ZoomOut", "Уменьшить", VideoSourceActionGroup.Zoom,
                    ActionType.ZoomOut, ZoomOut, ZoomStop),
                new ToggleVideoSourceAsyncAction("ZoomIn", "Увеличить", VideoSourceActionGroup.Zoom,
                    ActionType.ZoomIn, ZoomIn, ZoomStop),
                new ToggleVideoSourceAsyncAction("FocusNear", "Ближе", VideoSourceActionGroup.Focus,
                    ActionType.ZoomOut, FocusNear, FocusStop),
                new ToggleVideoSourceAsyncAction("FocusFar", "Дальше", VideoSourceActionGroup.Focus,
                    ActionType.ZoomIn, FocusFar, FocusStop)
            });
        }

        public override IReadOnlyList<IVideoSourceAction> Actions { get; }

        public Task ZoomStop()
        {
            // InvariantCulture makes the formatting independent of the current culture.
            string request = string.Format(
                CultureInfo.InvariantCulture,
                ZoomQuery,
                _cameraConnectionData.Host,
                ValueStop
            );
            // Returns the SendRequestAsync task to the caller without awaiting it.
            return SendRequestAsync(request);
        }

        public Task FocusStop()
        {
            string request = string.Format(
                CultureInfo.InvariantCulture,
                FocusQuery,
                _cameraConnectionData.Host,
                ValueStop
            );
            return SendRequestAsync(request);
        }

        public Task ZoomIn()
        {
            string request = string.Format(
                CultureInfo.InvariantCulture,
                ZoomQuery,
                _cameraConnectionData.Host,
                ZoomValueIn
            );
            return SendRequestAsync(request);
        }

        public Task ZoomOut()
        {
            string request = string.Format(
                CultureInfo.InvariantCulture,
                ZoomQuery,
                _cameraConnectionData.Host,
                ZoomValueOut
            );
            return SendRequestAsync(request);
        }

        public Task FocusFar()
        {
            string request = string.Format(
                CultureInfo.InvariantCulture,
                FocusQuery,
                _cameraConnectionData.Host,
                FocusValueFar
            );
            return SendRequestAsync(request);
        }

        public Task FocusNear()
        {
            string request = string.Format(
                CultureInfo.InvariantCulture,
                FocusQuery,
                _cameraConnectionData.Host,
                FocusValueNear
            );
            return SendRequestAsync(request);
        }
    }
}
