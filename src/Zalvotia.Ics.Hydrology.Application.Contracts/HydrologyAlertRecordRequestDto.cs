/*
 * Unpaged alert-report filter: the record filter plus an optional closed state.
 */
namespace Zalvotia.Ics.Hydrology;

public class HydrologyAlertRecordRequestDto : HydrologyRecordRequestDto, IHydrologyAlertRecordRequestDto
{
    public bool? IsClosed { get; set; }
}
