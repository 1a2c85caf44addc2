/*
 * Current-reading entity with only an id; HydrologyDbContext has no set for it.
 */
using Volo.Abp.Domain.Entities;

namespace Zalvotia.Ics.Hydrology.Records;

public class HydrologyCurrent : Entity<Guid>;
