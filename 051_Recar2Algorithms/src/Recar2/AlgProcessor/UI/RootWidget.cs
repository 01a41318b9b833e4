/*
 * Fills its parent and holds, as children, the region-of-interest widget and, when given, the
 * optimal plate size widget. With a ROI controller it also attaches a label controller showing ROI
 * vertex positions as image percentages and hands the ROI controller the image widget.
 */
using System;
using Dalledor.Imaging.Widgets;
using Dalledor.Widgets;
using Recar2.Algorithms.Extra.Widgets;
using System.Windows.Forms;
using Recar2.Algorithms.UI;
using Dalledor.Imaging;
using Dalledor.IPL.UI.Widgets;

namespace Recar2.AlgProcessor.UI
{
    internal sealed class RootWidget : Widget, IDisposable
    {
        private readonly LabelRegionController _labelRegionController;

        public RootWidget(
            ImageDataDisplayWidget imageWidget,
            RoiRegionController roiController, 
            CoordConverter coordConverter, 
            OptimalRegionController? optimalPlateSizeController = null)
        {
            Layout = new WidgetLayout { Dock = DockStyle.Fill };

            if (roiController != null)
            {
                _labelRegionController = new LabelImageRegionController(roiController.Widget, imageWidget, coordConverter);

                roiController.ImageWidget = imageWidget;
                Children.Add(roiController.Widget);
            }

            if (optimalPlateSizeController != null)
                Children.Add(optimalPlateSizeController.Widget);
        }

        public void Dispose()
        {
            // The label controller exists only when a ROI controller was passed, hence the null
            // check.
            _labelRegionController?.Dispose();
        }
    }
}
