/*
 * EF Core context with four tables: clients, readings, alert settings and alert records. It takes
 * its options from DI, where HydrologyEntityFrameworkCoreModule points it at SQLite.
 */
using Microsoft.EntityFrameworkCore;
using Zalvotia.Ics.Hydrology.Alerts;
using Zalvotia.Ics.Hydrology.Clients;
using Zalvotia.Ics.Hydrology.Records;

namespace Zalvotia.Ics.Hydrology.EntityFrameworkCore;

public class HydrologyDbContext(DbContextOptions<HydrologyDbContext> options) : DbContext(options)
{
    public DbSet<HydrologyClient> HydrologyClients { get; set; }
    public DbSet<HydrologyRecord> HydrologyRecords { get; set; }
    public DbSet<HydrologyAlertSetting> HydrologyAlertSettings { get; set; }
    public DbSet<HydrologyAlertRecord> HydrologyAlertRecords { get; set; }
}
