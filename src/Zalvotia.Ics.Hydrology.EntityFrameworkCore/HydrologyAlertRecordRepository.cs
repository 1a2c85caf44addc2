/*
 * EF Core repository for alert records. Its one extra call closes or reopens a record.
 */
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Zalvotia.Ics.Hydrology.Alerts;

namespace Zalvotia.Ics.Hydrology.EntityFrameworkCore;

public class HydrologyAlertRecordRepository(HydrologyDbContext dbContext, IServiceProvider serviceProvider)
    : EfCoreRepository<HydrologyDbContext, HydrologyAlertRecord, Guid>(dbContext, serviceProvider), IHydrologyAlertRecordRepository
{
    public async Task<HydrologyAlertRecord> UpdateCloseAsync(Guid id, bool isClosed, Guid? userId, string userName, DateTime time, string closeContent)
    {
        var record = await GetAsync(id);
        // GetAsync above throws EntityNotFoundException for an unknown id. All five close fields
        // are overwritten from the arguments even when isClosed is false, so a reopen also records
        // the given user, time and note.
        record.IsClosed = isClosed;
        record.CloseUserId = userId;
        record.CloseUserName = userName;
        record.CloseTime = time;
        record.CloseContent = closeContent;
        return await UpdateAsync(record);
    }
}
