/*
 * Names the six built-in roles as upper-case strings that permissions and roles refer to by value.
 */
using System.Collections.Generic;

namespace CarControl.Users
{
    public static class BuiltInRoles
    {
        public static string Administrator = "ADMINISTRATOR";
        public static string System = "SYSTEM";
        public static string Guest = "GUEST";
        public static string Operator = "OPERATOR";
        public static string Guard = "GUARD";
        public static string Applicant = "APPLICANT";
        /// <summary>
        /// Builds a new list from the fields' current values on every read, so a caller who changes
        /// the list affects neither the fields nor other callers.
        /// </summary>
        public static List<string> Roles => new List<string>() { Administrator, System, Guest, Operator, Guard, Applicant };
    }
}
