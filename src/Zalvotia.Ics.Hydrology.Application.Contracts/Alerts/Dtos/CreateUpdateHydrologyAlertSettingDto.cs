/*
 * Create and update input for an alert setting: one water-distance threshold.
 */
namespace Zalvotia.Ics.Hydrology.Alerts.Dtos;

public class CreateUpdateHydrologyAlertSettingDto
{
    public double WaterDistanceAlert1 { get; set; }
}
