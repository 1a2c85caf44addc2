/*
 * Event payload for readings, with the fields of HydrologyRecordDto.
 */
using Zalvotia.Ics.Hydrology.Records.Dtos;

namespace Zalvotia.Ics.Hydrology.Records.Etos;

public class HydrologyRecordEto : HydrologyRecordDto;
