/*
 * Event payload for clients, with the same fields as HydrologyClientDto.
 */
using Zalvotia.Ics.Hydrology.Clients.Dtos;

namespace Zalvotia.Ics.Hydrology.Clients.Etos;

public class HydrologyClientEto : HydrologyClientDto;
