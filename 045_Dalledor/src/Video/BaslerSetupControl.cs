/*
 * Settings panel for a BaslerSource: it shows the stored address, timeout, timestamp options and
 * stream buffer, and lets the user query the camera for its buffer list. Apply writes the choices
 * back to the source. A ControlState value decides which inputs are enabled, and every edit
 * handler clears _applied and raises Modified so the host sees unsaved changes. The camera query
 * is a synchronous HTTP request on the UI thread.
 */
using System;
using System.Net;
using System.Threading;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Dalledor.Setup;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;

namespace Dalledor.Video
{
    /// <summary>
    /// Управляющий компонент для работы с камерами Basler
    /// </summary>
    public partial class BaslerSetupControl : UserControl, ISetupControl
    {
        private static LocalizationScope LocalizationScope { get; } = new LocalizationScope("Dalledor.Video.BaslerSetupControl");

        private readonly BaslerSource _source;

        private ControlState _state;

        /// <summary>
        /// False while some edit has not been written to the source; IsModify reports its inverse.
        /// </summary>
        private bool _applied;
        /// <summary>
        /// Buffer chosen in buffersList, handed to the source by Apply.
        /// </summary>
        private BaslerParams _selectedParams;

        private enum ControlState
        {
            NotConnected,
            Connected,
            BufferSelected,
            Connecting
        }

        public event EventHandler<ValueModifiedEventArg> Modified;

        public bool SupportsSetDefaults => true;

        public bool IsModify => !_applied;

        public void SetDefaults()
        {
        }

        public void BeforeSetup()
        {
            // Does not require any special setup actions
        }

        public void AfterSetup()
        {
            // Does not require any special setup actions
        }

        public void UpdateControl() => SetControls(_state);

        public bool Apply()
        {
            // Записываем изменения пользователя
            _source.CameraAddress.SetValue(addressInput.Text);
            // Assigning through the Params setter also rebuilds the source's ImageScript from the
            // chosen buffer.
            _source.Params = _selectedParams;
            _source.Timeout.Value = (int)timeoutInput.Value;
            _source.IsCameraTimestamp.Value = _chkCameraTimestamp.Checked;
            _source.TimestampCorrection.Value = (int)_txtTimestampCorrection.Value;
            _applied = true;

            // Always true.
            return _applied;
        }

        public void ControlShow()
        {
            //Does not require any special setup actions
        }

        public void ControlHide()
        {
            //Does not require any special setup actions
        }

        /// <summary>
        /// Setting the state re-applies enabling at once, so the controls always match it.
        /// </summary>
        private ControlState State
        {
            set
            {
                _state = value;
                SetControls(_state);
            }
            get => _state;
        }

        public BaslerSetupControl(BaslerSource source)
        {
            Verify.Argument.IsNotNull(source, nameof(source));

            _source = source;
            // Controls must exist before localization and before the fields below are filled.
            InitializeComponent();

            this.Localize(LocalizationScope);

            _applied = false;

            State = ControlState.NotConnected;
            // Filling these inputs fires the change handlers wired in the designer. As a result
            // _applied stays false, and selecting source.Params below also stores it in
            // _selectedParams through OnBufferSelect.
            addressInput.Text = source.CameraAddress.Value;
            // NumericUpDown throws for values outside its 100..10000 range, so a stored timeout
            // outside it makes construction fail.
            timeoutInput.Value = source.Timeout.Value;
            buffersList.Items.Add(source.Params);
            buffersList.SelectedItem = source.Params;

            _chkCameraTimestamp.Checked = source.IsCameraTimestamp.Value;
            _txtTimestampCorrection.Value = source.TimestampCorrection.Value;
        }

        private void SetControls(ControlState state)
        {
            // Address, timeout, timestamp option and connect button are usable in every state
            // except Connecting.
            addressInput.Enabled = !(state == ControlState.Connecting);

            timeoutInput.Enabled = !(state == ControlState.Connecting);

            _chkCameraTimestamp.Enabled = !(state == ControlState.Connecting);

            connectButton.Enabled = !(state == ControlState.Connecting);

            buffersList.Enabled = state == ControlState.Connected ||
                state == ControlState.BufferSelected;

            // Enabled only in Connected, that is, after a successful buffer query.
            _btnChangeStream.Enabled = state == ControlState.Connected;
        }

        private void OnConnectClick(object sender, EventArgs e)
        {
            State = ControlState.Connecting;
            Thread.Sleep(10);

            try
            {
                var list = new List<BaslerParams>();
                var address = addressInput.Text;
                var timeout = timeoutInput.Value;

                //подключаемся к камере
                var path = @"http://" + address + @"/cgi-bin/stream?list";
                using (var response = Create(path, (int)timeout).GetResponse())
                using (var responseStream = response.GetResponseStream())
                {
                    var reader = new StreamReader(responseStream);
                    while (!reader.EndOfStream)
                    {
                        // One unparsable line throws and aborts the whole query before the list
                        // below is cleared, so the previous entries remain.
                        list.Add(BaslerParams.Parse(reader.ReadLine()));
                    }
                }

                buffersList.Items.Clear();

                buffersList.Items.AddRange(list.ToArray());

                State = ControlState.Connected;
            }
            catch (Exception)
            {
                // Any failure, such as a timeout, an HTTP error or a bad line, shows a localized
                // message keyed by the scope plus "OnConnectClickException" and returns to
                // NotConnected.
                MessageBox.Show(Locale.Current.GetString(LocalizationScope + nameof(OnConnectClick) + "Exception"));
                State = ControlState.NotConnected;
            }
        }

        /// <summary>
        /// Caching is disabled so each query reaches the camera. WebRequest.Timeout is in
        /// milliseconds, so the 100..10000 input means 0.1 to 10 seconds.
        /// </summary>
        private WebRequest Create(string address, int timeout)
        {
            var request = WebRequest.Create(address);
            request.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);
            request.Timeout = timeout;

            return request;
        }

        private void OnBufferSelect(object sender, EventArgs e)
        {
            // Clearing the items can raise this event with no selection; returning here keeps the
            // last choice.
            if (buffersList.SelectedItem == null)
                return;

            _selectedParams = buffersList.SelectedItem as BaslerParams;
            _applied = false;
            Modified?.Invoke(this, new ValueModifiedEventArg());
        }

        private void AnyParameterChanged(object sender, EventArgs e)
        {
            _applied = false;
            Modified?.Invoke(this, new ValueModifiedEventArg());
        }

        private void OnChangeStreamClick(object sender, EventArgs e)
        {
            // Both group boxes sit at the same position, so this swaps the read-only stream
            // summary for the buffer list.
            _gbxShowStreams.Hide();
            _gbxStreams.Show();
        }
    }
}
