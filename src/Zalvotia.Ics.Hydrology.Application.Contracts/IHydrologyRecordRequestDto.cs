/*
 * Read-only view of a filter, implemented by all three request classes.
 */
namespace Zalvotia.Ics.Hydrology;

public interface IHydrologyRecordRequestDto
{
    Guid? ClientId { get; }
    DateTime BeginDate { get; }
    DateTime EndDate { get; }
}
