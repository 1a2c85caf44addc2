/*
 * Input for an alert record: the client, a time span, the peak water distance and the threshold;
 * it has no close fields.
 */
namespace Zalvotia.Ics.Hydrology.Alerts.Dtos;

public class CreateUpdateHydrologyAlertRecordDto
{
    public Guid ClientId { get; set; }
    public DateTime BeginTime { get; set; }
    public DateTime EndTime { get; set; }
    public double MaxWaterDistance { get; set; }
    public double WaterDistanceAlert1 { get; set; }
}
