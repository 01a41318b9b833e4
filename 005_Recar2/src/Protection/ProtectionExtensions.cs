using System;
using Dalledor.AppUtility;
using Dalledor.Verify;

namespace Recar2.Protection
{
    internal static class ProtectionExtensions
    {
        /// <summary>
        /// Представляет данные ключа в строковом виде.
        /// Формат строки: id: {0:X}, owner: {1}, firmware: {2}
        /// </summary>
        /// <param name="gp">Объекта класса <see cref="GuardantProtection"/> с установленным ключом.</param>
        /// <returns><see cref="string"/>.</returns>
        /// <exception cref="ArgumentNullException">Объект защиты, активный ключ или данные ключа не заданы.</exception>
        public static string ToText(this GuardantProtection gp)
        {
            Argument.IsNotNull(gp, "gp");
            Argument.IsNotNull(gp.ActiveDongle, "ActiveDongle");
            Argument.IsNotNull(gp.DongleInformation, "DongleInformation");

            return string.Format("id: {0:X}, owner: {1}, firmware: {2}", gp.ActiveDongle.Id, gp.DongleInformation.Owner,
                gp.DongleInformation.FirmwareVersion);
        }
    }
}
