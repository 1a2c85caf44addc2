/*
 * Output of one reading. ClientName and WaterLevel have no property on HydrologyRecord, so mapping
 * by name alone does not set them.
 */
using Volo.Abp.Application.Dtos;

namespace Zalvotia.Ics.Hydrology.Records.Dtos;

public class HydrologyRecordDto : EntityDto<Guid>
{
    public Guid ClientId { get; set; }
    public string ClientName { get; set; }
    public string DeviceNo { get; set; }
    public double WaterDistance { get; set; }
    public double WaterLevel { get; set; }
    public double Temperature { get; set; }
    public DateTime RecordTime { get; set; }
}
