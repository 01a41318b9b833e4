/*
 * Groups named integer profile identifiers under one nested static class per codec. The numbers
 * are not ordinal and often have gaps, so members must be matched by their exact value, never by
 * their position.
 */
namespace Dalledor.FFmpeg {
    internal static class KnownProfiles {
#pragma warning disable CA1034
        public static class AAC {
            public const int Main = 0;
            public const int LC = 1;
            public const int SSR = 2;
            public const int LTP = 3;
            public const int HE = 4;
            /// <summary>
            /// HEv2, LD and ELD break the 0 to 4 run, so sorting by value does not follow member
            /// order.
            /// </summary>
            public const int HEv2 = 28;
            public const int LD = 22;
            public const int ELD = 38;
        }

        public static class AV1 {
            public const int Main = 0;
            public const int High = 1;
            public const int Professional = 2;
        }

        public static class H264 {
            public const int Baseline = 66;
            /// <summary>
            /// Equals Baseline plus 512 (66 + 512 = 578).
            /// </summary>
            public const int ConstrainedBaseline = 578;
            public const int Main = 77;
            public const int Extended = 88;
            public const int High = 100;
            public const int High10 = 110;
            /// <summary>
            /// Each Intra value equals another profile here plus 2048: 110 + 2048 = 2158, 122 +
            /// 2048 = 2170, 244 + 2048 = 2292.
            /// </summary>
            public const int High10Intra = 2158;
            public const int High422 = 122;
            public const int High422Intra = 2170;
            public const int High444 = 144;
            public const int High444Predictive = 244;
            public const int High444Intra = 2292;
            public const int CAVLC444 = 44;
            public const int MultiviewHigh = 118;
            public const int StereoHigh = 128;
        }

        public static class HEVC {
            public const int Main = 1;
            public const int Main10 = 2;
            public const int MainStillPicture = 3;
            public const int Rext = 4;
        }

        public static class JPEG2000 {
            public const int Restriction0 = 1;
            public const int Restriction1 = 2;
            /// <summary>
            /// Far above the other JPEG2000 values, which run from 1 to 4.
            /// </summary>
            public const int NoRestriction = 32768;
            public const int DigitalCinema2K = 3;
            public const int DigitalCinema4K = 4;
        }

        public static class ProRes {
            public const int Proxy = 0;
            public const int LT = 1;
            public const int Standard = 2;
            public const int HQ = 3;
            /// <summary>
            /// The leading underscore is needed because a C# identifier cannot start with a digit.
            /// </summary>
            public const int _4444 = 4;
            public const int XQ = 5;
        }

        public static class VP9 {
            public const int Profile0 = 0;
            public const int Profile1 = 1;
            public const int Profile2 = 2;
            public const int Profile3 = 3;
        }
#pragma warning restore CA1034
    }
}
