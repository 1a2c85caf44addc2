/*
 * Stored client device: name, device number and water-level calibration. The name and number may
 * be null.
 */
using Volo.Abp.Domain.Entities;

namespace Zalvotia.Ics.Hydrology.Clients;

public class HydrologyClient : Entity<Guid>
{
    public string? Name { get; set; }
    public string? DeviceNo { get; set; }
    public double WaterLevelCalibration { get; set; }
}
