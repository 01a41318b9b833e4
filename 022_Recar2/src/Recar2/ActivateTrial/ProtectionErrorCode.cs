using Dalledor.Localization;

namespace Recar2.ActivateTrial
{
   /// <summary>
   /// Код ошибки при активации/деактивации лицензии или пробного использования
   /// </summary>
   [LocalizationScope("Recar2.Protection.ErrorCodes")]
   public enum ProtectionErrorCode
   {
      /// <summary>
      /// Unknown is 0, so a default or uninitialised code reads as Unknown. Later members take
      /// implicit sequential values, so inserting or reordering shifts their numbers; only
      /// appending keeps existing values stable, as does keeping each StringId matching its member.
      /// </summary>
      [StringId("Unknown")]
      Unknown = 0,

      /// <summary>
      /// Запущен другой экземпляр программы
      /// </summary>
      [StringId("AnotherInstanceIsRunning")]
      AnotherInstanceIsRunning,

      /// <summary>
      /// Ключ защиты не обнаружен
      /// </summary>
      [StringId("GuardantNotDetected")]
      GuardantNotDetected,

      /// <summary>
      /// Не удалось загрузить серверную модель
      /// </summary>
      [StringId("LoadModelFail")]
      LoadModelFail,

      /// <summary>
      /// Файл лицензии не найден
      /// </summary>
      [StringId("LicenseFileNotFound")]
      LicenseFileNotFound,

      /// <summary>
      /// Лицензия не прошла проверку
      /// </summary>
      [StringId("LicenseNotValided")]
      LicenseNotValided,

      /// <summary>
      /// Срок действия лицензии истек
      /// </summary>
      [StringId("LicenseDateExpired")]
      LicenseDateExpired,

      /// <summary>
      /// Слишком новая версия программы
      /// </summary>
      [StringId("TooNewVersion")]
      TooNewVersion,

      /// <summary>
      /// Истек срок действия установленного пробного использования
      /// </summary>
      [StringId("TrialExpired")]
      TrialExpired,

      /// <summary>
      /// Истек срок действия активации
      /// </summary>
      [StringId("ActivationExpired")]
      ActivationExpired,

      /// <summary>
      /// Нарушен режим проведения пробного использования
      /// </summary>
      [StringId("TrialBroken")]
      TrialBroken,

      /// <summary>
      /// В ключе защиты отсутствует открытый ключ
      /// </summary>
      GuardantHasNotPublicKey
   }
}
