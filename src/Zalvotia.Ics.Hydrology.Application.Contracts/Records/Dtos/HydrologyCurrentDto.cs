/*
 * Output for current readings; it holds only the entity id.
 */
using Volo.Abp.Application.Dtos;

namespace Zalvotia.Ics.Hydrology.Records.Dtos;

public class HydrologyCurrentDto : EntityDto<Guid>;
