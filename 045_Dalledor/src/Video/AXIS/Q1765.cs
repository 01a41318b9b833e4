/*
 * Drives a pan-tilt-zoom camera over HTTP by formatting query URLs against the connection's host
 * and passing them to SendRequestAsync. The constructor builds eight toggle actions, each pairing
 * a start method with the stop method for its axis. Pan, tilt and zoom start and stop by sending
 * continuous-move values. Focus instead runs a background loop in ChangeFocus: it reads the
 * current position once, then steps an absolute focus value until it reaches a limit or FocusStop
 * cancels it. The _currentSetFocusOperation field is the shared state between those two, holding
 * the token source of the running focus loop.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Dalledor.Video.Framework;
using Dalledor.Video.Interactive;

namespace Dalledor.Video.AXIS
{
    internal sealed class Q1765
        : IpCameraBase
    {
        #region constants

        const string UriFormat = "http://{0}/axis-cgi/com/";

        const string FocusValueNear = "1";
        const string FocusValueFar = "-1";
        const string ZoomValueIn = "10";
        const string ZoomValueOut = "-10";
        const string ValueStop = "0";

        /// <summary>
        /// Each value is a pan,tilt pair for continuouspantiltmove, so the pan constants set only
        /// the first number and the tilt constants only the second.
        /// </summary>
        const string PanLeft = "-10,0";
        const string PanRight = "10,0";
        const string TiltUp = "0,10";
        const string TiltDown = "0,-10";
        /// <summary>
        /// Zeroes both axes at once, so any pan or tilt stop also halts motion on the other axis.
        /// </summary>
        const string PanTiltValueStop = "0,0";
        /// <summary>
        /// Fraction of the camera's reported focus range that ChangeFocus moves per step.
        /// </summary>
        const double FocusStep = 0.1;

        //[URI]/axis-cgi/com/ptz.cgi?query=position,limits
        const string CurrentPositionQuery = "http://{0}/axis-cgi/com/ptz.cgi?query=position,limits";
        //[URI]/axis-cgi/com/ptz.cgi?camera=1&continuouszoommove={1}
        const string ZoomContinueQuery = "http://{0}/axis-cgi/com/ptz.cgi?camera=1&continuouszoommove={1}";
        //[URI]/axis-cgi/com/ptz.cgi?camera=1&continuousfocusmove={1}
        const string FocusContinueQuery = "http://{0}/axis-cgi/com/ptz.cgi?camera=1&continuousfocusmove={1}";
        //[URI]/axis-cgi/com/ptz.cgi?camera=1&zoom={1}
        const string SetZoomQuery = "http://{0}/axis-cgi/com/ptz.cgi?camera=1&zoom={1}";
        //[URI]/axis-cgi/com/ptz.cgi?camera=1&focus={1}
        const string SetFocusQuery = "http://{0}/axis-cgi/com/ptz.cgi?camera=1&focus={1}";
        //[URI]/axis-cgi/com/ptz.cgi?camera=1&continuouspantiltmove={1}
        const string PanTiltQuery = "http://{0}/axis-cgi/com/ptz.cgi?camera=1&continuouspantiltmove={1}";

        #endregion

        /// <summary>
        /// Assigned TimeSpan.Zero in the constructor and nowhere else, and being readonly,
        /// LastLoadPosition always returns zero.
        /// </summary>
        readonly TimeSpan p;
        /// <summary>
        /// Token source of the focus loop now running, or null when none is running; it is only
        /// swapped with Interlocked calls so that concurrent start and stop calls see a consistent
        /// value.
        /// </summary>
        CancellationTokenSource _currentSetFocusOperation;
        readonly Video.Framework.CameraConnectionData _cameraConnectionData;

        public TimeSpan LastLoadPosition => p;

        public object SyncRoot = new object();

        /// <summary>
        /// Shared already-finished task returned by methods that do no awaited work of their own,
        /// such as FocusStop, FocusFar and FocusNear.
        /// </summary>
        static readonly Task CompletedTask = Task.FromResult<object>(null);

        public Q1765(Video.Framework.CameraConnectionData cameraConnectionData)
            : base(cameraConnectionData)
        {
            Verify.Argument.IsNotNull(cameraConnectionData, "cameraConnectionData");

            p = TimeSpan.Zero;
            _cameraConnectionData = cameraConnectionData;

            // Built once and exposed through the get-only Actions property.
            Actions = Array.AsReadOnly(new IVideoSourceAction[]
            {
                new ToggleVideoSourceAsyncAction("ZoomOut", "Уменьшить",
                    Video.Interactive.VideoSourceActionGroup.Zoom, ActionType.Decrease,
                                                ZoomOut, ZoomStop),
                new ToggleVideoSourceAsyncAction("ZoomIn", "Увеличить",
                    Video.Interactive.VideoSourceActionGroup.Zoom, ActionType.Increase,
                                                ZoomIn, ZoomStop),
                new ToggleVideoSourceAsyncAction("FocusNear", "Ближе",
                    Video.Interactive.VideoSourceActionGroup.Focus, ActionType.Decrease,
                                                FocusNear, FocusStop),
                new ToggleVideoSourceAsyncAction("FocusFar", "Дальше",
                    Video.Interactive.VideoSourceActionGroup.Focus, ActionType.Increase,
                                                FocusFar, FocusStop),
                new ToggleVideoSourceAsyncAction("PanLeft", "Влево",
                    Video.Interactive.VideoSourceActionGroup.Pan, ActionType.Decrease,
                                                PanLeftStart, PanTiltStop),
                new ToggleVideoSourceAsyncAction("PanRight", "Вправо",
                    Video.Interactive.VideoSourceActionGroup.Pan, ActionType.Increase,
                                                PanRightStart, PanTiltStop),
              new ToggleVideoSourceAsyncAction("TiltDown", "Вниз",
                    Video.Interactive.VideoSourceActionGroup.Tilt, ActionType.Decrease,
                                                TiltDownStart, PanTiltStop),
                new ToggleVideoSourceAsyncAction("TiltUp", "Вверх",
                    Video.Interactive.VideoSourceActionGroup.Tilt, ActionType.Increase,
                                                TiltUpStart, PanTiltStop)
            });
        }

        /// <summary>
        /// Queries position and limits, parses the reply as CRLF-separated key=value lines, and
        /// maps the named keys onto a PositionData.
        /// </summary>
        public async Task<PositionData> GetCurrentPosition()
        {
            var requestUri = string.Format(CultureInfo.InvariantCulture, CurrentPositionQuery, _cameraConnectionData.Host);
            var response = await SendRequestAsync(requestUri);
            var dict = new Dictionary<string, string>();
            var pairs = response.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var pair in pairs)
            {
                // A line with no '=' or with more than one '=' gives a length other than 2 and is
                // skipped.
                var data = pair.Split('=');
                if (data.Length == 2)
                {
                    var key = data[0];
                    var value = data[1];
                    if (!string.IsNullOrWhiteSpace(key) && !string.IsNullOrWhiteSpace(value))
                    {
                        // Add throws on a repeated key, so a reply listing the same key twice
                        // makes the whole call fail.
                        dict.Add(key, value);
                    }
                }
            }

            // A required key missing from the reply throws KeyNotFoundException, and a non-integer
            // value makes Convert.ToInt32 throw FormatException. Autofocus counts as on only for
            // the exact text "on".
            var autofocus = dict["autofocus"] == "on";
            var zoom = Convert.ToInt32(dict["zoom"]);
            var focus = Convert.ToInt32(dict["focus"]);

            var minPan = Convert.ToInt32(dict["MinPan"]);
            var maxPan = Convert.ToInt32(dict["MaxPan"]);
            var minTilt = Convert.ToInt32(dict["MinTilt"]);
            var maxTilt = Convert.ToInt32(dict["MaxTilt"]);

            var minZoom = Convert.ToInt32(dict["MinZoom"]);
            var maxZoom = Convert.ToInt32(dict["MaxZoom"]);
            var minIris = Convert.ToInt32(dict["MinIris"]);
            var maxIris = Convert.ToInt32(dict["MaxIris"]);
            var minFocus = Convert.ToInt32(dict["MinFocus"]);
            var maxFocus = Convert.ToInt32(dict["MaxFocus"]);
            var minFieldAngle = Convert.ToInt32(dict["MinFieldAngle"]);
            var maxFieldAngle = Convert.ToInt32(dict["MaxFieldAngle"]);
            var minBrightness = Convert.ToInt32(dict["MinBrightness"]);
            var maxBrightness = Convert.ToInt32(dict["MaxBrightness"]);

            return new PositionData(autofocus, zoom, focus, minPan, maxPan, minTilt, maxTilt, minZoom, maxZoom, minIris, maxIris, minFocus, maxFocus, minFieldAngle, maxFieldAngle, minBrightness, maxBrightness);
        }

        public Task PanLeftStart()
        {
            var uri = string.Format(CultureInfo.InvariantCulture, PanTiltQuery, _cameraConnectionData.Host, PanLeft);
            return SendRequestAsync(uri);
        }

        public Task PanRightStart()
        {
            var uri = string.Format(CultureInfo.InvariantCulture, PanTiltQuery, _cameraConnectionData.Host, PanRight);
            return SendRequestAsync(uri);
        }

        public Task PanTiltStop()
        {
            var uri = string.Format(CultureInfo.InvariantCulture, PanTiltQuery, _cameraConnectionData.Host, PanTiltValueStop);
            return SendRequestAsync(uri);
        }

        public Task TiltUpStart()
        {
            var uri = string.Format(CultureInfo.InvariantCulture, PanTiltQuery, _cameraConnectionData.Host, TiltUp);
            return SendRequestAsync(uri);
        }

        public Task TiltDownStart()
        {
            var uri = string.Format(CultureInfo.InvariantCulture, PanTiltQuery, _cameraConnectionData.Host, TiltDown);
            return SendRequestAsync(uri);
        }

        public Task ZoomStop()
        {
            var uri = string.Format(CultureInfo.InvariantCulture, ZoomContinueQuery, _cameraConnectionData.Host, ValueStop);
            return SendRequestAsync(uri);
        }

        public Task FocusStop()
        {
            // Detaches and cancels any running focus loop without sending a request; the loop ends
            // at its next token check or cancellable await.
            Interlocked.Exchange(ref _currentSetFocusOperation, null)?.Cancel();

            return CompletedTask;
        }

        public Task ZoomIn()
        {
            var uri = string.Format(CultureInfo.InvariantCulture, ZoomContinueQuery, _cameraConnectionData.Host, ZoomValueIn);
            return SendRequestAsync(uri);
        }

        public Task ZoomOut()
        {
            var uri = string.Format(CultureInfo.InvariantCulture, ZoomContinueQuery, _cameraConnectionData.Host, ZoomValueOut);
            return SendRequestAsync(uri);
        }

        /// <summary>
        /// Async void, so callers cannot await it and no exception reaches them; all failures end
        /// in the catch below.
        /// </summary>
        async void ChangeFocus(double delta)
        {
            if (delta == 0)
            {
                return;
            }
            // Cancels the previous focus loop so that only one loop steps the focus at a time.
            Interlocked.Exchange(ref _currentSetFocusOperation, null)?.Cancel();

            // If another call installs its own source between the exchange above and the
            // compare-exchange below, this call returns and leaves that loop running.
            var cts = new CancellationTokenSource();
            // in case of double call
            if (Interlocked.CompareExchange(ref _currentSetFocusOperation, cts, null) != null)
            {
                return;
            }

            try
            {
                var position = await GetCurrentPosition().ConfigureAwait(false);
                // An empty or inverted range leaves nothing to step through.
                if (position.MinFocus >= position.MaxFocus)
                {
                    return;
                }

                var focus = position.Focus;
                var range = position.MaxFocus - position.MinFocus;
                // Example: MinFocus 1, MaxFocus 1001 and delta 0.1 give range 1000 and step 100.
                // Starting at focus 950, the value 1050 clamps to 1001 and is sent. On the next
                // pass the value clamps to 1001 again, equals focus, and the loop breaks.
                var newDelta = (int)(range * delta);

                while (!cts.Token.IsCancellationRequested)
                {
                    cts.Token.ThrowIfCancellationRequested();

                    var newValue = focus + newDelta;

                    // Ограничиваем диапазон
                    if (newValue > position.MaxFocus)
                    {
                        newValue = position.MaxFocus;
                    }
                    if (newValue < position.MinFocus)
                    {
                        newValue = position.MinFocus;
                    }

                    // Проверяем, дошли ли до предела
                    if (newValue == focus)
                    {
                        // Also reached on the first pass when the step truncates to 0, as with a
                        // range below 10 at step 0.1, so no request is sent.
                        break;
                    }

                    var uri = string.Format(CultureInfo.InvariantCulture, SetFocusQuery, _cameraConnectionData.Host, newValue);

                    await SendRequestAsync(uri, cts.Token).ConfigureAwait(false);

                    // Pauses 100 ms between steps. Passing the token makes FocusStop end the wait
                    // at once instead of after a full step.
                    await Task.Delay(100, cts.Token).ConfigureAwait(false);

                    focus = newValue;
                }
                return;
            }
            catch
            {
                return;
            }
            finally
            {
                // Clears the field only if it still holds this loop's source, so a newer loop's
                // source is not wiped.
                Interlocked.CompareExchange(ref _currentSetFocusOperation, null, cts);
            }
        }

        public Task FocusFar()
        {
            // Returns immediately while the focus loop runs in the background; FocusStop ends it.
            ChangeFocus(-FocusStep);
            return CompletedTask;
        }

        public Task FocusNear()
        {
            ChangeFocus(FocusStep);
            return CompletedTask;
        }

        /// <summary>
        /// Get-only property, so the list built in the constructor cannot be replaced afterwards.
        /// </summary>
        public override IReadOnlyList<IVideoSourceAction> Actions { get; }
    }
}
