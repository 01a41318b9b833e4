/*
 * Registers services into an Autofac ContainerBuilder.
 */
using Autofac;

namespace CarControl.Services
{
    public interface IAppServices
    {
        void Register(ContainerBuilder containerBuilder);
    }
}
