/*
 * Application module that registers the AutoMapper object mapper for this assembly and turns on
 * distributed entity change events for hydrology clients, records and alert records. Its maps and
 * event selectors work together, because each published event is built from its entity through the
 * Eto map declared in the profile.
 */
using Zalvotia.Abp.Sms.Shared;
using Zalvotia.Ics.DeviceHealth;
using Zalvotia.Ics.Hydrology.Alerts.Etos;
using Zalvotia.Ics.Hydrology.Clients.Etos;
using Zalvotia.Ics.Hydrology.Records.Etos;
using Zalvotia.Ics.MessageNumber;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Application;
using Volo.Abp.AutoMapper;
using Volo.Abp.Modularity;

namespace Zalvotia.Ics.Hydrology;

[DependsOn(typeof(HydrologyDomainModule))]
[DependsOn(typeof(HydrologyApplicationContractsModule))]
[DependsOn(typeof(AbpDddApplicationModule))]
[DependsOn(typeof(AbpAutoMapperModule))]
[DependsOn(typeof(AbpSmsSharedModule))]
[DependsOn(typeof(MessageNumberDomainSharedModule))]
[DependsOn(typeof(DeviceHealthCheckerModule))]
public class HydrologyApplicationModule : AbpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        context.Services.AddAutoMapperObjectMapper<HydrologyApplicationModule>();

        Configure<AbpAutoMapperOptions>(options =>
        {
            // With validate: true, the profiles in this assembly are checked when the mapper
            // configuration is built. An unmapped member that lacks Ignore then throws at that
            // point rather than at mapping time.
            options.AddMaps<HydrologyApplicationModule>(validate: true);
        });

        // Only these three entity types are selected here for created, updated and deleted events.
        // Alert settings and current readings are not.
        Configure<Volo.Abp.Domain.Entities.Events.Distributed.AbpDistributedEntityEventOptions>(options =>
        {
            options.AutoEventSelectors.Add<Clients.HydrologyClient>();
            options.EtoMappings.Add<Clients.HydrologyClient, HydrologyClientEto>();
            options.AutoEventSelectors.Add<Records.HydrologyRecord>();
            options.EtoMappings.Add<Records.HydrologyRecord, HydrologyRecordEto>();
            options.AutoEventSelectors.Add<Alerts.HydrologyAlertRecord>();
            options.EtoMappings.Add<Alerts.HydrologyAlertRecord, HydrologyAlertRecordEto>();
        });

    }
}
