/*
 * xUnit tests that start the whole host module on a new SQLite file at every Start call and drive
 * the application services directly, without HTTP. Start builds and initializes the ABP
 * application, so the EF Core module creates the schema, and returns the root provider from which
 * each test resolves a service or repository interface. The tests cover client filtering, sorting,
 * paging and deletion; test-data round trips, filters and updates; photo saving by serial number;
 * and a refused permission.
 */
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp;
using Volo.Abp.Authorization;
using Volo.Abp.Domain.Entities;
using Xunit;
using Zalvotia.Ics.RoofBolter.Infos;
using Zalvotia.Ics.RoofBolter.Records;
using Zalvotia.Ics.RoofBolter.Records.Dtos;

public class RoofBolterTests
{
    // The host's settings over a temporary SQLite file.
    static IServiceProvider Start(params string[] settings)
    {
        // A new temp file per call keeps the tests from sharing rows; extra settings follow as
        // key=value arguments.
        var app = AbpApplicationFactory.Create<RoofBolterHostModule>(o => o.Configuration.CommandLineArgs = ["ConnectionStrings:Default=Data Source=" + Path.GetTempFileName(), .. settings]);
        app.Initialize();
        return app.ServiceProvider;
    }

    [Fact]
    public async Task Clients_are_filtered_sorted_paged_and_deleted()
    {
        var clients = Start().GetRequiredService<IRoofBolterClientAppService>();
        var bolter = await clients.CreateAsync(new() { Name = "Roof Bolter 2", Code = "RB-002" });
        var drill = await clients.CreateAsync(new() { Name = "Drill", Code = "DR-1" });
        // Bolt matches only Roof Bolter 2, so the name filter is a part match.
        Assert.Equal(bolter.Id, Assert.Single((await clients.GetListAsync(new() { Name = "Bolt" })).Items).Id);
        // A blank Name does not filter; Code DR leaves only Drill.
        Assert.Equal(drill.Id, Assert.Single((await clients.GetListAsync(new() { Name = " ", Code = "DR" })).Items).Id);
        var page = await clients.GetListAsync(new() { Sorting = "name desc", MaxResultCount = 1 });
        // Sorted by name descending, Roof Bolter 2 comes before Drill; TotalCount still counts
        // both, regardless of the page size of one.
        Assert.Equal((2, bolter.Id), (page.TotalCount, Assert.Single(page.Items).Id));
        await clients.DeleteAsync(drill.Id);
        await Assert.ThrowsAsync<EntityNotFoundException>(() => clients.GetAsync(drill.Id));
    }

    [Fact]
    public async Task Test_data_keeps_waveform_filters_and_keeps_creation_time()
    {
        var testData = Start().GetRequiredService<IRoofBolterTestDataAppService>();
        var time = new DateTime(2026, 12, 1, 8, 30, 0);
        var created = await testData.CreateAsync(new() { RecordId = Guid.NewGuid(), SampleTime = time, PasswayNum = 2, WaveData = [1.5, 2, -0.25] });
        // This row keeps the default PasswayNum 0 and an empty RecordId, so each filter below
        // finds only the first row.
        await testData.CreateAsync(new() { SampleTime = time.AddSeconds(1) });
        Assert.Equal([1.5, 2, -0.25], created.WaveData);
        foreach (var input in new RoofBolterTestDataGetListInput[] { new() { PasswayNum = 2 }, new() { SampleTime = time }, new() { RecordId = created.RecordId } })
            Assert.Equal(created.Id, Assert.Single((await testData.GetListAsync(input)).Items).Id);
        var updated = await testData.UpdateAsync(created.Id, new() { WaveData = [3] });
        // An update that carries no CreationTime must leave it as created.
        Assert.Equal(created.CreationTime, updated.CreationTime);
    }

    [Fact]
    public async Task Photo_is_saved_linked_to_its_record_by_serial_no_and_listed()
    {
        var services = Start();
        var record = await services.GetRequiredService<IRoofBolterRecordRepository>().InsertAsync(new() { Id = Guid.NewGuid(), SerialNo = "SN-001" });
        var photos = services.GetRequiredService<IRoofBolterPhotoAppService>();
        var photo = await photos.CreateAsync(new() { SerialNo = "SN-001", ImageBase64 = "/9j/" });
        Assert.Equal((record.Id, $"/roof-bolter/photo_{photo.Id}.jpg"), (photo.RecordId, photo.ImageUrl));
        // The file must hold exactly the bytes the base64 text encodes.
        Assert.Equal([255, 216, 255], File.ReadAllBytes("wwwroot" + photo.ImageUrl));
        Assert.Equal(photo.Id, Assert.Single((await photos.GetAllListAsync(record.Id)).Items).Id);
        Assert.Empty((await photos.GetListAsync(new() { RecordId = Guid.NewGuid() })).Items);
        // With wwwroot removed, the failing create below must neither write a file nor make the
        // folder again.
        Directory.Delete("wwwroot", true);
        var error = await Assert.ThrowsAsync<UserFriendlyException>(() => photos.CreateAsync(new() { SerialNo = "SN-404", ImageBase64 = "" }));
        Assert.Equal("SerialNo=SN-404不存在", error.Message);
        Assert.False(Directory.Exists("wwwroot"));
    }

    [Fact]
    public async Task Operation_whose_permission_is_not_granted_is_refused()
    {
        // The delete must be refused with AbpAuthorizationException, which the host would answer
        // with 403.
        var testData = Start("Permissions:7=").GetRequiredService<IRoofBolterTestDataAppService>(); // RoofBolter.RoofBolterRecord.Delete
        var created = await testData.CreateAsync(new());
        await Assert.ThrowsAsync<AbpAuthorizationException>(() => testData.DeleteAsync(created.Id));
    }
}
