/*
 * Record filter plus an optional closed state; both alert request classes implement it.
 */
namespace Zalvotia.Ics.Hydrology;

public interface IHydrologyAlertRecordRequestDto : IHydrologyRecordRequestDto
{
    bool? IsClosed { get; }
}
