/*
 * Output of an alert setting: its id and one water-distance threshold.
 */
using Volo.Abp.Application.Dtos;

namespace Zalvotia.Ics.Hydrology.Alerts.Dtos;

public class HydrologyAlertSettingDto : EntityDto<Guid>
{
    public double WaterDistanceAlert1 { get; set; }
}
