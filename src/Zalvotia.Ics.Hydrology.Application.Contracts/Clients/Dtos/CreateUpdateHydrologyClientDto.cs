/*
 * Input for creating or updating a client: name, device number and calibration.
 */
namespace Zalvotia.Ics.Hydrology.Clients.Dtos;

public class CreateUpdateHydrologyClientDto
{
    public string Name { get; set; }
    public string DeviceNo { get; set; }
    public double WaterLevelCalibration { get; set; }
}
