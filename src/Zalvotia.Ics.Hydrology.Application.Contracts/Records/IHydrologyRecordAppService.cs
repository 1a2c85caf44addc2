/*
 * Read-only reading service with filtered paging. It adds three lists that take no paging: a
 * report list, a list of HydrologyWaterReportDto points, and a list that takes no input.
 */
using Volo.Abp.Application.Services;
using Zalvotia.Ics.Hydrology.Records.Dtos;

namespace Zalvotia.Ics.Hydrology.Records;

public interface IHydrologyRecordAppService
    : IReadOnlyAppService<HydrologyRecordDto, Guid, HydrologyRecordPagedAndSortedResultRequestDto>
{
    Task<List<HydrologyRecordDto>> GetReportListAsync(HydrologyRecordRequestDto input);
    Task<List<HydrologyWaterReportDto>> GetDataReportListAsync(HydrologyRecordRequestDto input);
    Task<List<HydrologyRecordDto>> GetAllListAsync();
}
