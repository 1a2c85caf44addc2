// Stand-in for the Volo.Abp modularity members that the module calls; not the ABP framework.
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Configuration;
using Volo.Abp.Application.Services;
using Volo.Abp.Caching;
using Volo.Abp.Data;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Identity;
using Volo.Abp.Modularity;
using Volo.Abp.Settings;
using Volo.Abp.Users;

namespace Volo.Abp.Modularity
{
    public class ServiceConfigurationContext(IServiceCollection services)
    {
        public IServiceCollection Services { get; } = services;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class DependsOnAttribute(params Type[] dependedModuleTypes) : Attribute
    {
        public Type[] DependedModuleTypes { get; } = dependedModuleTypes;
    }

    public abstract class AbpModule
    {
        internal ServiceConfigurationContext ServiceConfigurationContext { get; set; }

        /// <summary>
        /// Only ConfigureServices is called. ABP also runs PreConfigureServices,
        /// PostConfigureServices and the initialization hooks.
        /// </summary>
        public virtual void ConfigureServices(ServiceConfigurationContext context) { }

        protected void Configure<TOptions>(Action<TOptions> configureOptions) where TOptions : class
            => ServiceConfigurationContext.Services.Configure(configureOptions);
    }
}

namespace Volo.Abp.Application { public class AbpDddApplicationModule : AbpModule; }

namespace Volo.Abp.AutoMapper { public class AbpAutoMapperModule : AbpModule; }

namespace Microsoft.Extensions.DependencyInjection
{
    public static class AbpApplicationServiceCollectionExtensions
    {
        /// <summary>
        /// Returns the service collection and needs no later initialization. ABP's AddApplication
        /// returns an application object that must be initialized with the built provider.
        /// </summary>
        public static IServiceCollection AddApplication<TStartupModule>(this IServiceCollection services) where TStartupModule : AbpModule
        {
            var configuration = new ConfigurationBuilder()
                .AddJsonFile(Path.Combine(AppContext.BaseDirectory, "appsettings.json"), optional: true)
                .AddEnvironmentVariables().Build();
            services.AddSingleton<IConfiguration>(configuration).AddMemoryCache().AddAuthorizationCore().AddLocalization().AddLogging()
                .AddSingleton(typeof(IDistributedCache<>), typeof(DistributedCache<>))
                .AddSingleton<IIdentityUserRepository, InMemoryIdentityUserRepository>()
                .AddTransient<IDataFilter, DataFilter>()
                .AddTransient<ISettingProvider, ConfigurationSettingProvider>()
                .AddTransient<ICurrentUser, CurrentPrincipalUser>();

            var context = new ServiceConfigurationContext(services);
            var assemblies = new HashSet<Assembly>();
            foreach (var moduleType in SortByDependency(typeof(TStartupModule), []))
            {
                if (assemblies.Add(moduleType.Assembly))
                {
                    AddTransientDependencies(services, moduleType.Assembly);
                }
                var module = (AbpModule)Activator.CreateInstance(moduleType);
                module.ServiceConfigurationContext = context;
                module.ConfigureServices(context);
            }
            return services;
        }

        private static List<Type> SortByDependency(Type moduleType, List<Type> sorted)
        {
            foreach (var dependency in moduleType.GetCustomAttributes<DependsOnAttribute>().SelectMany(x => x.DependedModuleTypes))
            {
                // A cycle in DependsOn is not detected here; ABP's module sort throws on a cyclic
                // dependency.
                SortByDependency(dependency, sorted);
            }
            if (!sorted.Contains(moduleType))
            {
                sorted.Add(moduleType);
            }
            return sorted;
        }

        private static void AddTransientDependencies(IServiceCollection services, Assembly assembly)
        {
            foreach (var type in assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && !t.IsGenericTypeDefinition && typeof(ITransientDependency).IsAssignableFrom(t)))
            {
                services.AddTransient(type, sp =>
                {
                    var service = ActivatorUtilities.CreateInstance(sp, type);
                    if (service is ApplicationService applicationService)
                    {
                        applicationService.LazyServiceProvider = sp;
                    }
                    return service;
                });
                foreach (var serviceType in type.GetInterfaces().Where(i => i != typeof(ITransientDependency)))
                {
                    services.AddTransient(serviceType, sp => sp.GetRequiredService(type));
                }
            }
        }
    }
}
