/*
 * Initialization priorities for services, as distinct integers from 20 to 150. Some sit next to
 * each other on purpose, for example ReportsRepositoryServicePriority (131) beside
 * ConfigurationInitPriority (130), and the run from 86 to 83 for the registration log, user
 * repository, principal and login.
 */
namespace CarControl.Services
{
    public static class InitializationServicesConstants
    {
        public const int UserGroupsRepositoryInitPriority = 150;
        public const int StylesInitPriority = 140;
        public const int ReportsRepositoryServicePriority = 131;
        public const int ConfigurationInitPriority = 130;
        public const int Recar2KernelInitPriority = 120;
        public const int DatabaseStatusInitPriority = 100;
        public const int VehicleTypesServiceInitPriority = 95;
        public const int ServerInitPriority = 90;
        /// <summary>
        /// Set to 86, one above UserRepositoryInitPriority (85).
        /// </summary>
        public const int VehicleRegistrationLogServiceInitPriority = 86;//Before users
        public const int UserRepositoryInitPriority = 85;
        public const int PrincipalInitPriority = 84;
        public const int LoginServiceInitPriority = 83;
        public const int UserServiceInitPriority = 80;
        public const int FileReportEntryService = 70;
        public const int PluginsInitPriority = 60;
        public const int MiscSettingInitPriority = 50;
        public const int LogSchemaTokenTrackingServiceInitPriority = 40;
        public const int HttpServiceInitPriority = 30;
        public const int PermissionsRepositoryInitPriority = 20;
    }
}
