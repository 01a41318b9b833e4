/*
 * Defines the fixed catalogue of access permissions, each with a key name, a localized display
 * name and the built-in roles that hold it by default. Permissions are created as static
 * properties of the nested To class. The first read of KnownPermissions or TryGetPermission scans
 * those properties by reflection, once, into a dictionary keyed by Name that all later lookups
 * share. Because the constructor is private, permissions can only be created inside this class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Dalledor.Localization;

namespace CarControl.Users
{
    public sealed class AccessPermission
    {
        /// <summary>
        /// Prefix for every display-name key below; each permission combines it with the same
        /// upper-case string it uses as its Name.
        /// </summary>
        private static readonly LocalizationScope LocalizationScope = new LocalizationScope("Automarshal.Framework.Permission");
        /// <summary>
        /// Passing true makes the Lazy thread-safe, so concurrent first callers run
        /// GetKnownPermissions only once and share its result. If that method throws, for example
        /// on a duplicate Name, the exception is cached and every later access rethrows it.
        /// </summary>
        private static readonly Lazy<Dictionary<string, AccessPermission>> _knownPermissions = new Lazy<Dictionary<string, AccessPermission>>(GetKnownPermissions, true);

        /// <summary>
        /// Adding another public static property of type AccessPermission here is enough for it to
        /// appear in KnownPermissions and TryGetPermission, since the reflection scan picks up all
        /// such properties. Administrator and System are listed in every one of the 32 entries.
        /// </summary>
        public static class To
        {
            /// <summary>
            /// Granted by default to all six built-in roles, as is GetServersList; these two are
            /// the only entries that both Guest and Applicant receive.
            /// </summary>
            public static AccessPermission ViewRecognitionLog { get; } =
                new AccessPermission("VIEW_RECOGNITION_LOG", new LocalizedString(LocalizationScope + "VIEW_RECOGNITION_LOG", null),
                    BuiltInRoles.Administrator, BuiltInRoles.Operator, BuiltInRoles.Guest, BuiltInRoles.Guard,
                    BuiltInRoles.System, BuiltInRoles.Applicant);

            public static AccessPermission EditRecognitionLog { get; } =
                new AccessPermission("EDIT_RECOGNITION_LOG", new LocalizedString(LocalizationScope + "EDIT_RECOGNITION_LOG", null),
                    BuiltInRoles.Administrator, BuiltInRoles.Operator, BuiltInRoles.System);

            /// <summary>
            /// Adds Guard to the Administrator, Operator and System set that 19 of the entries use
            /// alone; Guest is left out.
            /// </summary>
            public static AccessPermission ManualRecognition { get; } =
                new AccessPermission("MANUAL_RECOGNITION", new LocalizedString(LocalizationScope + "MANUAL_RECOGNITION", null),
                    BuiltInRoles.Administrator, BuiltInRoles.Operator, BuiltInRoles.Guard, BuiltInRoles.System);

            /// <summary>
            /// One of three entries, with DeleteRecord and CloseValidationForm, that Operator does
            /// not receive by default.
            /// </summary>
            public static AccessPermission SoftwareConfiguration { get; } =
                new AccessPermission("SOFTWARE_CONFIGURATION", new LocalizedString(LocalizationScope + "SOFTWARE_CONFIGURATION", null),
                    BuiltInRoles.Administrator, BuiltInRoles.System);

            public static AccessPermission VideoViewConfiguration { get; } =
                new AccessPermission("VIDEO_VIEW_CONFIGURATION", new LocalizedString(LocalizationScope + "VIDEO_VIEW_CONFIGURATION", null),
                    BuiltInRoles.Administrator, BuiltInRoles.System, BuiltInRoles.Operator);

            public static AccessPermission VideoOverlayConfiguration { get; } =
                new AccessPermission("VIDEO_OVERLAY_CONFIGURATION", new LocalizedString(LocalizationScope + "VIDEO_OVERLAY_CONFIGURATION", null),
                    BuiltInRoles.Administrator, BuiltInRoles.System, BuiltInRoles.Operator);

            public static AccessPermission StartRecognition { get; } =
                new AccessPermission("START_RECOGNITION", new LocalizedString(LocalizationScope + "START_RECOGNITION", null),
                    BuiltInRoles.Administrator, BuiltInRoles.Operator, BuiltInRoles.System);

            public static AccessPermission StopRecognition { get; } =
                new AccessPermission("STOP_RECOGNITION", new LocalizedString(LocalizationScope + "STOP_RECOGNITION", null),
                    BuiltInRoles.Administrator, BuiltInRoles.Operator, BuiltInRoles.System);

            public static AccessPermission CloseMainForm { get; } =
                new AccessPermission("CLOSE_MAINFORM", new LocalizedString(LocalizationScope + "CLOSE_MAINFORM", null),
                    BuiltInRoles.Administrator, BuiltInRoles.Operator, BuiltInRoles.System);

            public static AccessPermission MinimizeMainForm { get; } =
                new AccessPermission("MINIMIZE_MAINFORM", new LocalizedString(LocalizationScope + "MINIMIZE_MAINFORM", null),
                    BuiltInRoles.Administrator, BuiltInRoles.Operator, BuiltInRoles.System);

            public static AccessPermission MaximizeMainForm { get; } =
                new AccessPermission("MAXIMIZE_MAINFORM", new LocalizedString(LocalizationScope + "MAXIMIZE_MAINFORM", null),
                    BuiltInRoles.Administrator, BuiltInRoles.Operator, BuiltInRoles.System);

            public static AccessPermission ViewStatistic { get; } =
                new AccessPermission("VIEW_STATISTIC", new LocalizedString(LocalizationScope + "VIEW_STATISTIC", null),
                    BuiltInRoles.Administrator, BuiltInRoles.Operator, BuiltInRoles.System);

            public static AccessPermission SearchInLog { get; } =
                new AccessPermission("SEARCH_IN_LOG", new LocalizedString(LocalizationScope + "SEARCH_IN_LOG", null),
                    BuiltInRoles.Administrator, BuiltInRoles.Operator, BuiltInRoles.Guard, BuiltInRoles.System);

            public static AccessPermission ReportsManagement { get; } =
                new AccessPermission("REPORTS_MANAGEMENT", new LocalizedString(LocalizationScope + "REPORTS_MANAGEMENT", null),
                    BuiltInRoles.Administrator, BuiltInRoles.Operator, BuiltInRoles.Guard, BuiltInRoles.System);

            /// <summary>
            /// The four user-list entries pass a second LocalizedString argument, which every other
            /// entry leaves null.
            /// </summary>
            public static AccessPermission CreateNewUserLists { get; } =
                new AccessPermission("CREATE_USER_LISTS", new LocalizedString(LocalizationScope + "CREATE_USER_LISTS", "--create--"),
                    BuiltInRoles.Administrator, BuiltInRoles.Operator, BuiltInRoles.System);

            public static AccessPermission DeleteUserLists { get; } =
                new AccessPermission("DELETE_USER_LISTS", new LocalizedString(LocalizationScope + "DELETE_USER_LISTS", "--delete--"),
                    BuiltInRoles.Administrator, BuiltInRoles.Operator, BuiltInRoles.System);

            public static AccessPermission EditUserLists { get; } =
                new AccessPermission("EDIT_USER_LISTS", new LocalizedString(LocalizationScope + "EDIT_USER_LISTS", "--edit--"),
                    BuiltInRoles.Administrator, BuiltInRoles.Operator, BuiltInRoles.System);

            public static AccessPermission ViewUserLists { get; } =
                new AccessPermission("VIEW_USER_LISTS", new LocalizedString(LocalizationScope + "VIEW_USER_LISTS", "--view--"),
                    BuiltInRoles.Administrator, BuiltInRoles.Operator, BuiltInRoles.System);

            public static AccessPermission DataDirectoriesManagement { get; } =
                new AccessPermission("DATADIRECTORIES_MANAGEMENT", new LocalizedString(LocalizationScope + "DATADIRECTORIES_MANAGEMENT", null),
                    BuiltInRoles.Administrator, BuiltInRoles.Operator, BuiltInRoles.System);

            public static AccessPermission StartVideoRecording { get; } =
                new AccessPermission("START_VIDEO_RECORDING", new LocalizedString(LocalizationScope + "START_VIDEO_RECORDING", null),
                    BuiltInRoles.Administrator, BuiltInRoles.Operator, BuiltInRoles.System);

            public static AccessPermission StopVideoRecording { get; } =
                new AccessPermission("STOP_VIDEO_RECORDING", new LocalizedString(LocalizationScope + "STOP_VIDEO_RECORDING", null),
                    BuiltInRoles.Administrator, BuiltInRoles.Operator, BuiltInRoles.System);

            public static AccessPermission SaveImage { get; } =
                new AccessPermission("SAVE_IMAGE", new LocalizedString(LocalizationScope + "SAVE_IMAGE", null), BuiltInRoles.Administrator,
                    BuiltInRoles.Operator, BuiltInRoles.System);

            public static AccessPermission ViewUserActionLog { get; } =
                new AccessPermission("VIEW_USER_ACTION_LOG", new LocalizedString(LocalizationScope + "VIEW_USER_ACTION_LOG", null),
                    BuiltInRoles.Administrator, BuiltInRoles.Operator, BuiltInRoles.System);

            public static AccessPermission ViewInformationWindows { get; } =
                new AccessPermission("VIEW_INFORMATION_WINDOWS", new LocalizedString(LocalizationScope + "VIEW_INFORMATION_WINDOWS", null),
                    BuiltInRoles.Administrator, BuiltInRoles.Operator, BuiltInRoles.System);

            public static AccessPermission ExecuteTriggers { get; } =
                new AccessPermission("EXECUTE_TRIGGERS", new LocalizedString(LocalizationScope + "EXECUTE_TRIGGERS", null),
                    BuiltInRoles.Administrator, BuiltInRoles.Operator, BuiltInRoles.Guard, BuiltInRoles.System);

            /// <summary>
            /// Limited to Administrator and System, like SoftwareConfiguration and
            /// CloseValidationForm.
            /// </summary>
            public static AccessPermission DeleteRecord { get; } =
                new AccessPermission("DELETE_RECORD", new LocalizedString(LocalizationScope + "DELETE_RECORD", null), BuiltInRoles.Administrator,
                    BuiltInRoles.System);

            public static AccessPermission CloseValidationForm { get; } =
                new AccessPermission("CLOSE_VALIDATION_FORM", new LocalizedString(LocalizationScope + "CLOSE_VALIDATION_FORM", null),
                    BuiltInRoles.Administrator, BuiltInRoles.System);

            /// <summary>
            /// Besides ViewRecognitionLog and GetServersList, this is the only entry Applicant
            /// receives; Guest does not get it.
            /// </summary>
            public static AccessPermission AddGuestPasses { get; } =
                new AccessPermission("ADD_GUEST_PASSES", new LocalizedString(LocalizationScope + "ADD_GUEST_PASSES", null),
                    BuiltInRoles.Administrator, BuiltInRoles.Operator, BuiltInRoles.System, BuiltInRoles.Applicant, BuiltInRoles.Guard);

            /// <summary>
            /// Guest receives this, FilterByUserLists, ViewRecognitionLog and GetServersList and
            /// nothing else by default.
            /// </summary>
            public static AccessPermission VideoSurveillance { get; } =
                new AccessPermission("VIDEO_SURVEILLANCE", new LocalizedString(LocalizationScope + "VIDEO_SURVEILLANCE", null),
                    BuiltInRoles.Administrator, BuiltInRoles.Operator, BuiltInRoles.Guest, BuiltInRoles.Guard, BuiltInRoles.System);

            public static AccessPermission GetServersList { get; } =
                new AccessPermission("GET_SERVERS_LIST", new LocalizedString(LocalizationScope + "GET_SERVERS_LIST", null),
                    BuiltInRoles.Administrator, BuiltInRoles.Operator, BuiltInRoles.Guest, BuiltInRoles.Guard, BuiltInRoles.System, BuiltInRoles.Applicant);

            public static AccessPermission FilterByUserLists { get; } =
                new AccessPermission("FILTER_BY_USER_LISTS", new LocalizedString(LocalizationScope + "FILTER_BY_USER_LISTS", null),
                    BuiltInRoles.Administrator, BuiltInRoles.Operator, BuiltInRoles.Guest, BuiltInRoles.Guard, BuiltInRoles.System);

            public static AccessPermission PrintReceipt { get; } =
                new AccessPermission("PRINT_RECEIPT", new LocalizedString(LocalizationScope + "PRINT_RECEIPT", null),
                    BuiltInRoles.Administrator, BuiltInRoles.Operator, BuiltInRoles.Guard, BuiltInRoles.System);
        }

        /// <summary>
        /// Key of the lookup dictionary. It is the upper-case string, not the property name, so
        /// CreateNewUserLists is found as CREATE_USER_LISTS and CloseMainForm as CLOSE_MAINFORM.
        /// </summary>
        public string Name { get; }
        public IStringSource DisplayName { get; }
        /// <summary>
        /// Role name strings read from BuiltInRoles when To is initialized, kept in the order
        /// written; reassigning those static fields later does not change arrays that already
        /// exist.
        /// </summary>
        public IReadOnlyList<string> DefaultRoles { get; }

        /// <summary>
        /// Rejects a null, empty or whitespace name and a null display name. A call that lists no
        /// roles produces an empty DefaultRoles rather than null.
        /// </summary>
        private AccessPermission(string name, IStringSource displayName, params string[] defaultRoles)
        {
            Dalledor.Verify.Argument.IsNeitherNullNorWhitespace(name, nameof(name));
            Dalledor.Verify.Argument.IsNotNull(displayName, nameof(displayName));

            Name = name;
            DisplayName = displayName;
            DefaultRoles = defaultRoles;
        }

        /// <summary>
        /// Enumerates the values of the shared dictionary. Their order comes from insertion during
        /// the reflection scan and is not guaranteed to match the declaration order above.
        /// </summary>
        public static IEnumerable<AccessPermission> KnownPermissions { get { return _knownPermissions.Value.Values; } }

        /// <summary>
        /// Returns null for an unknown name instead of throwing. Matching uses the dictionary's
        /// default case-sensitive ordinal comparison, so VIEW_RECOGNITION_LOG is found but
        /// view_recognition_log returns null. A null name makes TryGetValue throw
        /// ArgumentNullException.
        /// </summary>
        public static AccessPermission TryGetPermission(string name)
        {
            AccessPermission result;
            _knownPermissions.Value.TryGetValue(name, out result);
            return result;
        }

        /// <summary>
        /// GetValue(null) reads each static property and, on first access, runs To's static
        /// initializers. Only properties typed exactly AccessPermission are taken. Add throws
        /// ArgumentException if two entries share a Name, and then no dictionary is built.
        /// </summary>
        private static Dictionary<string, AccessPermission> GetKnownPermissions()
        {
            var result = new Dictionary<string, AccessPermission>();

            foreach (var permission in typeof(To).GetProperties(BindingFlags.Public | BindingFlags.Static)
                                                 .Where(p => p.PropertyType == typeof(AccessPermission))
                                                 .Select(p => p.GetValue(null))
                                                 .Cast<AccessPermission>())
                result.Add(permission.Name, permission);

            return result;
        }
    }
}
