/*
 * Defines the AutoMapper maps between hydrology entities, their DTOs, their create/update inputs,
 * and the event transfer objects published for them. Reads map entity to DTO, writes map input to
 * entity, and distributed entity events use the Eto maps. Some computed members are ignored here
 * and left at their defaults for callers to fill.
 */
using AutoMapper;
using Zalvotia.Ics.Hydrology.Alerts;
using Zalvotia.Ics.Hydrology.Alerts.Dtos;
using Zalvotia.Ics.Hydrology.Clients;
using Zalvotia.Ics.Hydrology.Clients.Dtos;
using Zalvotia.Ics.Hydrology.Records;
using Zalvotia.Ics.Hydrology.Records.Dtos;

namespace Zalvotia.Ics.Hydrology;

/* You can configure your AutoMapper mapping configuration in this class. See more
 * at https://docs.automapper.org/en/stable/Configuration.html */

public class HydrologyApplicationAutoMapperProfile : Profile
{
    public HydrologyApplicationAutoMapperProfile()
    {
        /* You can configure your AutoMapper mapping configuration here.
         * Alternatively, you can split your mapping configurations
         * into multiple profile classes for a better organization. */

        // 当前记录
        CreateMap<HydrologyCurrent, HydrologyCurrentDto>();
        // MemberList.Source makes configuration validation require every input member to map onto
        // the entity, rather than requiring every entity member to be set.
        CreateMap<CreateUpdateHydrologyCurrentDto, HydrologyCurrent>(MemberList.Source);

        // 历史记录
        CreateMap<HydrologyRecord, HydrologyRecordDto>()
            .ForMember(dest => dest.ClientName, options => options.Ignore())
            .ForMember(dest => dest.WaterLevel, options => options.Ignore()); // 手动计算，忽略自动映射
        // Events built from this map carry ClientName and WaterLevel at their default values,
        // since nothing here sets them.
        CreateMap<HydrologyRecord, Zalvotia.Ics.Hydrology.Records.Etos.HydrologyRecordEto>()
            .ForMember(dest => dest.ClientName, options => options.Ignore())
            .ForMember(dest => dest.WaterLevel, options => options.Ignore()); // 手动计算，忽略自动映射
        CreateMap<CreateUpdateHydrologyRecordDto, HydrologyRecord>(MemberList.Source);

        //设备
        CreateMap<HydrologyClient, HydrologyClientDto>();
        CreateMap<HydrologyClient, Zalvotia.Ics.Hydrology.Clients.Etos.HydrologyClientEto>();
        CreateMap<CreateUpdateHydrologyClientDto, HydrologyClient>(MemberList.Source);

        //预警
        CreateMap<HydrologyAlertSetting, HydrologyAlertSettingDto>();
        CreateMap<CreateUpdateHydrologyAlertSettingDto, HydrologyAlertSetting>(MemberList.Source);

        //预警记录
        CreateMap<HydrologyAlertRecord, HydrologyAlertRecordDto>()
            .ForMember(dest => dest.ClientName, options => options.Ignore())
            .ForMember(dest => dest.MaxWaterLevel, options => options.Ignore()) // 手动计算，忽略自动映射
            .ForMember(dest => dest.WaterLevelAlert1, options => options.Ignore());

        CreateMap<HydrologyAlertRecord, Zalvotia.Ics.Hydrology.Alerts.Etos.HydrologyAlertRecordEto>()
            .ForMember(dest => dest.ClientName, options => options.Ignore())
            .ForMember(dest => dest.MaxWaterLevel, options => options.Ignore()) // 手动计算，忽略自动映射
            .ForMember(dest => dest.WaterLevelAlert1, options => options.Ignore());
        CreateMap<CreateUpdateHydrologyAlertRecordDto, HydrologyAlertRecord>(MemberList.Source);
    }

}
