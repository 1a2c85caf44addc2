/*
 * Unpaged report filter: an optional client and a date range, whose ends default to
 * DateTime.MinValue.
 */
namespace Zalvotia.Ics.Hydrology;

public class HydrologyRecordRequestDto : IHydrologyRecordRequestDto
{
    public Guid? ClientId { get; set; }
    public DateTime BeginDate { get; set; }
    public DateTime EndDate { get; set; }
}
