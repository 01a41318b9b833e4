/*
 * Exception for a missing access permission that keeps the required permission across
 * serialization by writing its Name and looking it up again on the reading side.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace CarControl.Users
{
    [Serializable]
    public class AccessDeniedException : Exception
    {
        public AccessDeniedException(AccessPermission requiredPermission)
        {
            RequiredPermission = requiredPermission;
        }

        /// <summary>
        /// Only the permission constructor sets RequiredPermission; the others leave it null.
        /// </summary>
        public AccessDeniedException()
        { }

        public AccessDeniedException(string message) : base(message)
        { }

        public AccessDeniedException(string message, Exception inner) : base(message, inner)
        { }

        protected AccessDeniedException(
            SerializationInfo info,
            StreamingContext context) : base(info, context)
        {
            {
                // A name not found in KnownPermissions by case-sensitive matching leaves
                // RequiredPermission null, as does a null or blank stored name.
                string requiredPermission = info.GetString(nameof(RequiredPermission));
                if (!String.IsNullOrWhiteSpace(requiredPermission))
                {
                    RequiredPermission = AccessPermission.KnownPermissions.FirstOrDefault(
                        p => p.Name == requiredPermission);
                }
            }
        }

        public AccessPermission RequiredPermission { get; }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            if (RequiredPermission != null)
            {
                info.AddValue(nameof(RequiredPermission), RequiredPermission.Name);
            }
            else
            {
                // A null value is still written, so the key always exists for the reading
                // constructor's GetString call.
                info.AddValue(nameof(RequiredPermission), (string)null);
            }
        }
    }
}
