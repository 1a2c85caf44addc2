/*
 * Stored reading: client id, device number, water distance, temperature and reading time.
 */
using Volo.Abp.Domain.Entities;

namespace Zalvotia.Ics.Hydrology.Records;

public class HydrologyRecord : Entity<Guid>
{
    public Guid ClientId { get; set; }
    public string? DeviceNo { get; set; }
    public double WaterDistance { get; set; }
    public double Temperature { get; set; }
    public DateTime RecordTime { get; set; }
}
