/*
 * Read-only alert-record service, paged with the client, date and closed filter. It adds a
 * close-or-reopen call, an unpaged list and a report list.
 */
using Volo.Abp.Application.Services;
using Zalvotia.Ics.Hydrology.Alerts.Dtos;

namespace Zalvotia.Ics.Hydrology.Alerts;

public interface IHydrologyAlertRecordAppService
    : IReadOnlyAppService<HydrologyAlertRecordDto, Guid, HydrologyRecordPagedAndSortedResultRequestDto>
{
    Task<HydrologyAlertRecordDto> UpdateCloseAsync(Guid id, bool isClosed, string closeContent);
    Task<List<HydrologyAlertRecordDto>> GetAllListAsync();
    Task<List<HydrologyAlertRecordDto>> GetReportListAsync(HydrologyAlertRecordRequestDto input);
}
