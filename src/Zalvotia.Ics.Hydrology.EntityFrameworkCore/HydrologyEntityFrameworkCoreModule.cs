/*
 * Registers HydrologyDbContext on SQLite, using the connection string named Default, read each
 * time a context's options are built. DependsOn on the domain module makes that module configure
 * first.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Modularity;

namespace Zalvotia.Ics.Hydrology.EntityFrameworkCore;

[DependsOn(typeof(HydrologyDomainModule))]
public class HydrologyEntityFrameworkCoreModule : AbpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        context.Services.AddDbContext<HydrologyDbContext>((sp, options) =>
            options.UseSqlite(sp.GetRequiredService<IConfiguration>().GetConnectionString("Default")));
    }
}
