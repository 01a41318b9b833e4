/*
 * String constants naming the rear plate stencil, rear video channel and rear plate fields.
 */
namespace CarControl.Framework
{
    public static class VehicleRecordDetailsExtension
    {
        public const string RearPlateStencilFieldName = "RearPlateStencilId";

        public const string RearVideoChannelFieldName = "RearVideoChannelId";

        public const string RearPlate = "RearPlate";
    }
}
