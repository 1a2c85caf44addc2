/*
 * EF Core repository for readings, with nothing beyond the generic get, list, insert, update and
 * delete.
 */
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Zalvotia.Ics.Hydrology.Records;

namespace Zalvotia.Ics.Hydrology.EntityFrameworkCore;

public class HydrologyRecordRepository(HydrologyDbContext dbContext, IServiceProvider serviceProvider)
    : EfCoreRepository<HydrologyDbContext, HydrologyRecord, Guid>(dbContext, serviceProvider), IHydrologyRecordRepository;
