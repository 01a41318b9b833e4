/*
 * A fixed catalogue of IP camera models, each pairing a setting name, a display name, the relative
 * image path requested from the camera, a stream type and, for some models, a factory for a
 * controller with extra camera actions. Instances are created only in the static constructor,
 * which fills the public static fields and the array that Types exposes, so entries can be
 * compared by reference. Name is also what the type reports through ISettingNameProvider, while
 * DisplayName only feeds ToString. GetController turns a model entry and connection data into a
 * controller, or null when the model has none.
 */
using System;
using System.Collections.Generic;
using Dalledor.Localization;
using Dalledor.Setup.Settings;
using Dalledor.Verify;
using Dalledor.Video.Framework;

namespace Dalledor.Video
{
    public sealed class IPCameraType : ISettingNameProvider
    {
        #region Static members

        #region Localized strings

        /// <summary>
        /// Each assignment inside the array initializer sets a public field and also yields that
        /// same instance as an array element, so Types lists the entries in this order, starting
        /// with UserDefined.
        /// </summary>
        static IPCameraType()
        {
            // UserDefined carries an empty image script and StreamType.Auto; entries given a fifth
            // argument, such as AXISQ1765LE or SamsungIPolis, get a controller from GetController,
            // and the others get null.
            _types = new[]
            {
                UserDefined = new IPCameraType(
                    name: "UserDefined",
                    displayName: new LocalizedString(LocalizationScope + "Custom"),
                    imageScript: string.Empty,
                    StreamType.Auto
                ),
                AXIS205 = new IPCameraType(
                    name: "AXIS205",
                    displayName: new ConstantString("AXIS 205"),
                    imageScript: "axis-cgi/mjpg/video.cgi",
                    StreamType.MJPG
                ),
                AXIS211 = new IPCameraType(
                    name: "AXIS211",
                    displayName: new ConstantString("AXIS 211"),
                    imageScript: "mjpg/video.mjpg",
                    StreamType.MJPG
                ),
                AXISQ1765LE = new IPCameraType(
                    name: "AXISQ1765LE",
                    displayName: new ConstantString("AXIS Q1765-LE"),
                    imageScript: "axis-cgi/mjpg/video.cgi",
                    StreamType.MJPG,
                    cd => new AXIS.Q1765(cd)
                ),
                DLink = new IPCameraType(
                    name: "DLink",
                    displayName: new ConstantString("DLink"),
                    imageScript: "cgi-bin/video.jpg",
                    StreamType.JPG
                ),
                Panasonic = new IPCameraType(
                    name: "Panasonic",
                    displayName: new ConstantString("Panasonic"),
                    imageScript: "nphMotionJpeg?Resolution=640x480&Quality=Motion",
                    StreamType.MJPG
                ),
                Pixord = new IPCameraType(
                    name: "Pixord",
                    displayName: new ConstantString("Pixord"),
                    imageScript: "getimage?camera=1&fmt=full",
                    StreamType.MJPG
                ),
                StarDotNetCam = new IPCameraType(
                    name: "StarDotNetCam",
                    displayName: new ConstantString("StarDot NetCam"),
                    imageScript: "netcam.jpg",
                    StreamType.JPG
                ),
                Basler = new IPCameraType(
                    name: "Basler",
                    displayName: new ConstantString("Basler"),
                    imageScript: "cgi-bin/mjpeg?",
                    StreamType.MJPG
                ),
                MicroDigital6090HA6290 = new IPCameraType(
                    name: "MicroDigital6090HA6290",
                    displayName: new ConstantString("MicroDigital i6090VTD-24HA/i6290VTD-10/110H"),
                    imageScript: "cgi-bin/fwcamimg.cgi?FwModId=0&PortId=0&FwCgiVer=0x0001",
                    StreamType.JPG,
                    cd => new MicroDigital.MDCi6290VTD(cd)
                ),
                MicroDigital6090 = new IPCameraType(
                    name: "MicroDigital6090",
                    displayName: new ConstantString("MicroDigital i6090VTD-24H"),
                    imageScript: "cgi-bin/fwcamimg.cgi?FwModId=0&PortId=0&FwCgiVer=0x0001",
                    StreamType.JPG
                ),
                SamsungIPolis = new IPCameraType(
                    name: "SamsungIPolis",
                    displayName: new ConstantString("Samsung IPolis Snz5200"),
                    imageScript: "cgi-bin/video.cgi?msubmenu=mjpg&profile=4",
                    StreamType.MJPG,
                    cd => new Samsung.Snz5200(cd)
                ),
                EvidenceApixBoxM2 = new IPCameraType(
                    name: "EvidenceApixBoxM2",
                    displayName: new ConstantString("Evidence Apix Box M2"),
                    imageScript: "cgi-bin/jpg/image.cgi",
                    StreamType.JPG,
                    cd => new Evidence.ApixBoxM2(cd)
                ),
                BewardB2710RVZ = new IPCameraType(
                    name: "BewardB2710RVZ",
                    displayName: new ConstantString("Beward B2710RVZ"),
                    imageScript: "cgi-bin/images_cgi",
                    StreamType.JPG,
                    cd => new Beward.B2710RVZ(cd)
                ),
                BewardBD4680DRZ = new IPCameraType(
                    name: "BewardBD4680DRZ",
                    displayName: new ConstantString("Beward BD4680DRZ"),
                    imageScript: "cgi-bin/jpg/image.cgi",
                    StreamType.JPG,
                    cd => new Beward.BD4680DRZ(cd)
                ),
                HikvisionDS2CD4xxx = new IPCameraType(
                    name: "HikvisionDS2CD4xxx",
                    displayName: new ConstantString("Hikvision DS-2CD4xxx"),
                    imageScript: "streaming/channels/3/preview",
                    StreamType.MJPG
                ),
            };
        }

        /// <summary>
        /// Static initializers run before the static constructor body, so this scope is already set
        /// when the constructor builds the localized display name of UserDefined.
        /// </summary>
        private static LocalizationScope LocalizationScope { get; } = new LocalizationScope("Dalledor.Video.IPCameraType");

        #endregion

        public static readonly IPCameraType UserDefined;
        public static readonly IPCameraType AXIS205;
        public static readonly IPCameraType AXIS211;
        public static readonly IPCameraType AXISQ1765LE;
        public static readonly IPCameraType DLink;
        public static readonly IPCameraType Panasonic;
        public static readonly IPCameraType Pixord;
        public static readonly IPCameraType StarDotNetCam;
        public static readonly IPCameraType Basler;
        public static readonly IPCameraType MicroDigital6090HA6290;
        public static readonly IPCameraType MicroDigital6090;
        public static readonly IPCameraType MicroDigitalMjpg;
        public static readonly IPCameraType SamsungIPolis;
        public static readonly IPCameraType EvidenceApixBoxM2;
        public static readonly IPCameraType BewardB2710RVZ;
        public static readonly IPCameraType BewardBD4680DRZ;
        public static readonly IPCameraType HikvisionDS2CD4xxx;

        /// <summary>
        /// Holds the entries in the order the static constructor lists them.
        /// </summary>
        private static readonly IPCameraType[] _types;

        public static IEnumerable<IPCameraType> Types => _types;

        #endregion

        #region Private members

        /// <summary>
        /// Null for models without a controller; GetController then returns null.
        /// </summary>
        private readonly Func<CameraConnectionData, IpCameraBase> _controllerFactory;

        /// <summary>
        /// Private, so the static constructor is the only place instances are created.
        /// </summary>
        private IPCameraType(string name, IStringSource displayName, string imageScript, StreamType streamType,
            Func<CameraConnectionData, IpCameraBase> controllerFactory = null)
        {
            Name = name;
            DisplayName = displayName;
            ImageScript = imageScript;
            StreamType = streamType;
            _controllerFactory = controllerFactory;
        }

        #endregion

        #region Public members

        public string Name { get; }

        public IStringSource DisplayName { get; }

        /// <summary>
        /// Path relative to the camera's address and may carry a query string, for example
        /// mjpg/video.mjpg for AXIS211.
        /// </summary>
        public string ImageScript { get; }

        public StreamType StreamType { get; }

        #endregion

        #region Overrides

        public override string ToString()
        {
            // Reads DisplayName.Value on every call.
            return DisplayName.Value;
        }

        /// <summary>
        /// Explicit implementation: the fixed Name, not the display name, is the setting name.
        /// </summary>
        string ISettingNameProvider.SettingName => Name;

        #endregion

        /// <summary>
        /// Throws for null connection data even for models without a factory; otherwise it builds a
        /// new controller on each call, so SamsungIPolis yields a new Snz5200 bound to the given
        /// data.
        /// </summary>
        public IpCameraBase GetController(CameraConnectionData connectionData)
        {
            Argument.IsNotNull(connectionData, nameof(connectionData));

            return _controllerFactory?.Invoke(connectionData);
        }
    }
}
