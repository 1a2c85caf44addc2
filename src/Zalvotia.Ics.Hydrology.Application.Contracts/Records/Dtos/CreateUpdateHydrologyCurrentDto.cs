/*
 * Empty input type for current readings, with no fields.
 */
namespace Zalvotia.Ics.Hydrology.Records.Dtos;

public class CreateUpdateHydrologyCurrentDto;
