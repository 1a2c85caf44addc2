/*
 * Full create, read, update and delete service for alert settings, with plain paging and an extra
 * unpaged list.
 */
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;
using Zalvotia.Ics.Hydrology.Alerts.Dtos;

namespace Zalvotia.Ics.Hydrology.Alerts;

public interface IHydrologyAlertSettingAppService
    : ICrudAppService<HydrologyAlertSettingDto, Guid, PagedAndSortedResultRequestDto, CreateUpdateHydrologyAlertSettingDto, CreateUpdateHydrologyAlertSettingDto>
{
    Task<List<HydrologyAlertSettingDto>> GetAllListAsync();
}
