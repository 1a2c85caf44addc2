/*
 * Stored alert setting: one water-distance threshold under a Guid id.
 */
using Volo.Abp.Domain.Entities;

namespace Zalvotia.Ics.Hydrology.Alerts;

public class HydrologyAlertSetting : Entity<Guid>
{
    public double WaterDistanceAlert1 { get; set; }
}
