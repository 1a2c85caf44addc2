/*
 * Output of a client. Program prints its device number, name and calibration.
 */
using Volo.Abp.Application.Dtos;

namespace Zalvotia.Ics.Hydrology.Clients.Dtos;

public class HydrologyClientDto : EntityDto<Guid>
{
    public string Name { get; set; }
    public string DeviceNo { get; set; }
    public double WaterLevelCalibration { get; set; }
}
