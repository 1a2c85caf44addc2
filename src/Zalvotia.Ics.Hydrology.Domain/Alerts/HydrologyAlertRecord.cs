/*
 * Stored alert: for one client, the alert's time span, peak water distance and threshold value,
 * plus close state. The nullable close fields are set together by
 * HydrologyAlertRecordRepository.UpdateCloseAsync.
 */
using Volo.Abp.Domain.Entities;

namespace Zalvotia.Ics.Hydrology.Alerts;

public class HydrologyAlertRecord : Entity<Guid>
{
    public Guid ClientId { get; set; }
    public DateTime BeginTime { get; set; }
    public DateTime EndTime { get; set; }
    public double MaxWaterDistance { get; set; }
    public double WaterDistanceAlert1 { get; set; }
    public bool IsClosed { get; set; }
    public Guid? CloseUserId { get; set; }
    public string? CloseUserName { get; set; }
    public DateTime? CloseTime { get; set; }
    public string? CloseContent { get; set; }
}
