/*
 * One point of a data report: time, water value and temperature.
 */
namespace Zalvotia.Ics.Hydrology.Records.Dtos;

public class HydrologyWaterReportDto
{
    public DateTime Time { get; set; }
    public double Water { get; set; }
    public double Temp { get; set; }
}
