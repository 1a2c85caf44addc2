/*
 * Paged, sorted list input for records and alert records: optional client and closed state, plus a
 * date range.
 */
using Volo.Abp.Application.Dtos;

namespace Zalvotia.Ics.Hydrology;

public class HydrologyRecordPagedAndSortedResultRequestDto : PagedAndSortedResultRequestDto, IHydrologyAlertRecordRequestDto
{
    public Guid? ClientId { get; set; }
    public DateTime BeginDate { get; set; }
    public DateTime EndDate { get; set; }
    public bool? IsClosed { get; set; }
}
