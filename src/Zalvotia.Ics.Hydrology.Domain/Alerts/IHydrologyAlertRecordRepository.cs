/*
 * Alert-record repository with one extra call that sets a record's close fields and saves it.
 */
using Volo.Abp.Domain.Repositories;

namespace Zalvotia.Ics.Hydrology.Alerts;

public interface IHydrologyAlertRecordRepository : IRepository<HydrologyAlertRecord, Guid>
{
    Task<HydrologyAlertRecord> UpdateCloseAsync(Guid id, bool isClosed, Guid? userId, string userName, DateTime time, string closeContent);
}
