using Dalledor.AppServices;

namespace Recar2.Algorithms
{
    //*******************************************************************************
    /// <summary>
    /// Конфигурация выделения фона. 
    /// </summary>
    //*******************************************************************************
    public class MotionDetectionPhaseConfiguration : SerializableConfiguration<MotionDetectionAlgParameters>
    {
        //*******************************************************************************
        /// <summary>
        /// Конструктор.
        /// </summary>
        //*******************************************************************************
        public MotionDetectionPhaseConfiguration()
            : base(
                new ConfigurationName("MotionDetection"),
                MotionDetectionAlgParameters.Serializer,
                MotionDetectionAlgParameters.Defaults)
        {
        }
    }
}
