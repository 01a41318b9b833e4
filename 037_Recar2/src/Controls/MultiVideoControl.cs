/*
 * Shows kernel video channels in a grid of ExtFrameImage slots. Each slot whose channel exists in
 * the kernel is paired with a FrameImageVideoDisplayController, which is created when the slot is
 * attached and disposed when the slot is removed. The constructor attaches the initial slots, and
 * OnVideoGridLayoutChanged keeps the controller map in step with later layout changes, detaching
 * removed slots before attaching added ones. Start and stop requests from the grid are passed to
 * the kernel asynchronously, and IsProcessing is then set from the resulting kernel state.
 */
using Dalledor.Diagnostics.Logs;
using Dalledor.Imaging;
using Dalledor.Verify;
using Dalledor.Video.Controls;
using Recar2.Core;
using Recar2.Core.UI;
using System;
using System.Collections.Generic;

namespace Recar2.Controls
{
    internal class MultiVideoControl : VideoGridControl
    {
        private static readonly ILog Log = LogManager.GetCurrentClassLog();

        private readonly Kernel _kernel;
        private readonly KernelUIConfiguration _configuration;
        /// <summary>
        /// Keyed by slot control; a slot whose channel is absent from the kernel has no entry, so
        /// DetachControl simply skips it.
        /// </summary>
        private readonly Dictionary<ExtFrameImage, FrameImageVideoDisplayController> _controllers;

        public MultiVideoControl(Kernel kernel, KernelUIConfiguration configuration, int channelId )
            : base()
        {
            Argument.IsNotNull(kernel, "kernel");

            _kernel = kernel;
            _configuration = configuration;
            _controllers = new Dictionary<ExtFrameImage, FrameImageVideoDisplayController>();

            // Для корректной работы подсветки кнопки запуска/останова даем возможность задавать извне состояние IsProcessing
            IsProcessing = _kernel.State == KernelState.Starting || _kernel.State == KernelState.Started;

            // Убираем кнопки начала/останова записи
            ShowRecordingControls = false;

            // Only the selected slot is given channelId, and this happens before the attach loop
            // so that slot's controller is bound to that channel.
            if (SelectedSlot != null)
            {
                ((ExtFrameImage)SelectedSlot.Control).ChannelId = channelId;
            }

            foreach (VideoGridSlot slot in Slots)
            {
                AttachControl((ExtFrameImage)slot.Control);
            }
        }

        private void AttachControl(ExtFrameImage control)
        {
            try
            {
                FrameImage frameImage = control;
                if (frameImage != null)
                {
                    frameImage.MarkerSize = 1;
                }

                // Не создаем контроллер для отсуствующего канала
                if (_kernel.ChannelExists(control.ChannelId))
                {
                    var controller = new FrameImageVideoDisplayController(control, _configuration)
                    {
                        ShowChannelName = true,
                        ShowContextMenu = true,
                        VideoChannel = _kernel.GetChannel(control.ChannelId),
                    };

                    // Add throws if the same control is attached twice; the catch below logs that
                    // and leaves the first controller in place.
                    _controllers.Add(control, controller);
                }
            }
            catch (Exception e) when (!e.IsCritical())
            {
                Log.Error("MultiVideoControl.AttachControl() failed.", e);
            }
        }

        private void DetachControl(ExtFrameImage control)
        {
            FrameImageVideoDisplayController controller;
            if (_controllers.TryGetValue(control, out controller))
            {
                controller.Dispose();
                _controllers.Remove(control);
            }
        }

        protected override void OnVideoGridLayoutChanged(VideoGridLayoutChangedEventArgs e)
        {
            // Removed slots are detached first, so their controllers are disposed before any
            // controller is created for the new layout.
            foreach (VideoGridSlot slot in e.RemovedSlots)
            {
                DetachControl((ExtFrameImage)slot.Control);
            }

            foreach (VideoGridSlot slot in e.AddedSlots)
            {
                AttachControl((ExtFrameImage)slot.Control);
            }

            // Если вызывать вместо этого PerformLayout(), то в случае быстрых
            // последовательных вызовов будет видна рассинхронизация положения видеоизображения
            OnResize(EventArgs.Empty);

            base.OnVideoGridLayoutChanged(e);
        }

        protected override async void OnProcessingStartRequested(EventArgs e)
        {
            // In this async void handler, base.OnProcessingStartRequested and the IsProcessing
            // update run only after StartAsync completes.
            await _kernel.StartAsync();
            // IsProcessing is true only if the kernel actually reached Started, so a start that
            // ends in another state leaves it false.
            IsProcessing = _kernel.State == KernelState.Started;

            base.OnProcessingStartRequested(e);
        }

        protected override async void OnProcessingStopRequested(EventArgs e)
        {
            await _kernel.StopAsync();
            // The same Started check is used after stopping, so IsProcessing becomes false unless
            // the kernel is still Started.
            IsProcessing = _kernel.State == KernelState.Started;

            base.OnProcessingStopRequested(e);
        }
    }
}
