/*
 * Makes a unique name by appending an underscore and a fresh GUID to the trimmed entity name;
 * "Camera" becomes "Camera_" followed by a 36-character GUID.
 */
using System;

namespace CarControl.Services
{
    public static class StrongNameGenerator
    {
        public static string GenerateName(string entityName)
        {
            // Null or whitespace-only names are rejected before trimming.
            Dalledor.Verify.Argument.IsNeitherNullNorWhitespace(entityName, nameof(entityName));

            entityName = entityName.Trim();

            return $"{entityName}_{Guid.NewGuid().ToString()}";
        }
    }
}
