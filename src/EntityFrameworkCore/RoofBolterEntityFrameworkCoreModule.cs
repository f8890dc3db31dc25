/*
 * EF Core on SQLite: the DbContext, created at start, and the repositories.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.Modularity;
using Zalvotia.Ics.RoofBolter.Infos;
using Zalvotia.Ics.RoofBolter.Records;

namespace Zalvotia.Ics.RoofBolter.EntityFrameworkCore;

public class RoofBolterEntityFrameworkCoreModule : AbpModule
{
    /// <summary>
    /// Reads ConnectionStrings:Default; the tests supply it as a command-line setting of the form
    /// Data Source= followed by a file path.
    /// </summary>
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        var connectionString = context.Services.GetConfiguration().GetConnectionString("Default");
        context.Services.AddDbContext<RoofBolterDbContext>(options => options.UseSqlite(connectionString));
    }

    /// <summary>
    /// Runs once the host is built: EnsureCreated makes the tables from the model only when the
    /// database has none, so it neither applies migrations nor changes the schema of an existing
    /// file. The context is scoped, hence the scope, which also disposes it.
    /// </summary>
    public override void OnApplicationInitialization(ApplicationInitializationContext context)
    {
        using var scope = context.ServiceProvider.CreateScope();
        scope.ServiceProvider.GetRequiredService<RoofBolterDbContext>().Database.EnsureCreated();
    }
}

/// <summary>
/// One set per entity; TestData keeps WaveData as a string column although its DTOs carry double
/// arrays.
/// </summary>
public class RoofBolterDbContext(DbContextOptions<RoofBolterDbContext> options) : DbContext(options)
{
    public DbSet<RoofBolterClient> Clients { get; set; }
    public DbSet<RoofBolterRecord> Records { get; set; }
    public DbSet<RoofBolterTestData> TestData { get; set; }
    public DbSet<RoofBolterPhoto> Photos { get; set; }
}

/// <summary>
/// Each repository gets its reads and writes from EfCoreRepository; only the record repository adds
/// a query of its own.
/// </summary>
public class RoofBolterClientRepository(RoofBolterDbContext dbContext)
    : EfCoreRepository<RoofBolterDbContext, RoofBolterClient, Guid>(dbContext), IRoofBolterClientRepository;

public class RoofBolterRecordRepository(RoofBolterDbContext dbContext)
    : EfCoreRepository<RoofBolterDbContext, RoofBolterRecord, Guid>(dbContext), IRoofBolterRecordRepository
{
    /// <summary>
    /// Returns null when no record has that serial number; if several share it, no order is given,
    /// so which one comes back is left to SQLite.
    /// </summary>
    public Task<RoofBolterRecord> GetBySerialNoAsync(string serialNo) => DbContext.Records.FirstOrDefaultAsync(x => x.SerialNo == serialNo);
}

public class RoofBolterTestDataRepository(RoofBolterDbContext dbContext)
    : EfCoreRepository<RoofBolterDbContext, RoofBolterTestData, Guid>(dbContext), IRoofBolterTestDataRepository;

public class RoofBolterPhotoRepository(RoofBolterDbContext dbContext)
    : EfCoreRepository<RoofBolterDbContext, RoofBolterPhoto, Guid>(dbContext), IRoofBolterPhotoRepository;
