/*
 * Event payload for alert records, with exactly the fields of HydrologyAlertRecordDto.
 */
using Zalvotia.Ics.Hydrology.Alerts.Dtos;

namespace Zalvotia.Ics.Hydrology.Alerts.Etos;

public class HydrologyAlertRecordEto : HydrologyAlertRecordDto;
