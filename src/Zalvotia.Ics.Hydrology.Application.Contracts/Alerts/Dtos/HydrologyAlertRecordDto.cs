/*
 * Output of an alert record. HydrologyAlertRecord has no ClientName, MaxWaterLevel or
 * WaterLevelAlert1 properties, so mapping by name alone leaves these three unset. The close fields
 * mirror the entity's.
 */
using Volo.Abp.Application.Dtos;

namespace Zalvotia.Ics.Hydrology.Alerts.Dtos;

public class HydrologyAlertRecordDto : EntityDto<Guid>
{
    public Guid ClientId { get; set; }
    public string ClientName { get; set; }
    public DateTime BeginTime { get; set; }
    public DateTime EndTime { get; set; }
    public double MaxWaterDistance { get; set; }
    public double MaxWaterLevel { get; set; }
    public double WaterDistanceAlert1 { get; set; }
    public double WaterLevelAlert1 { get; set; }
    public bool IsClosed { get; set; }
    public Guid? CloseUserId { get; set; }
    public string CloseUserName { get; set; }
    public DateTime? CloseTime { get; set; }
    public string CloseContent { get; set; }
}
