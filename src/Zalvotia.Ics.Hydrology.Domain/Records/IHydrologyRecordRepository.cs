/*
 * Reading repository with only the generic operations.
 */
using Volo.Abp.Domain.Repositories;

namespace Zalvotia.Ics.Hydrology.Records;

public interface IHydrologyRecordRepository : IRepository<HydrologyRecord, Guid>;
