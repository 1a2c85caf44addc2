/*
 * Input for one reading: client, device number, water distance, temperature and time.
 */
namespace Zalvotia.Ics.Hydrology.Records.Dtos;

public class CreateUpdateHydrologyRecordDto
{
    public Guid ClientId { get; set; }
    public string DeviceNo { get; set; }
    public double WaterDistance { get; set; }
    public double Temperature { get; set; }
    public DateTime RecordTime { get; set; }
}
