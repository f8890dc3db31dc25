/*
 * Work records (written elsewhere), their test data and photos.
 */
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;
using Zalvotia.Ics.RoofBolter.Records.Dtos;

namespace Zalvotia.Ics.RoofBolter.Records;

public class RoofBolterRecord : Entity<Guid>
{
    public string SerialNo { get; set; }
}

/// <summary>
/// WaveData is stored as text, not as numbers; CreationTime is a plain property with nothing here
/// that sets it.
/// </summary>
public class RoofBolterTestData : Entity<Guid>
{
    public Guid RecordId { get; set; }
    public DateTime SampleTime { get; set; }
    public int PasswayNum { get; set; }
    public string WaveData { get; set; }
    public DateTime CreationTime { get; set; }
}

/// <summary>
/// ImageUrl is a site path such as /roof-bolter/photo_{Id}.jpg, served from wwwroot by the host.
/// </summary>
public class RoofBolterPhoto : Entity<Guid>
{
    public Guid RecordId { get; set; }
    public string ImageUrl { get; set; }
}

public interface IRoofBolterRecordRepository : IRepository<RoofBolterRecord, Guid>
{
    /// <summary>
    /// Gives null, not an exception, when no record has the serial number.
    /// </summary>
    Task<RoofBolterRecord> GetBySerialNoAsync(string serialNo);
}

public interface IRoofBolterTestDataRepository : IRepository<RoofBolterTestData, Guid>;

public interface IRoofBolterPhotoRepository : IRepository<RoofBolterPhoto, Guid>;

public interface IRoofBolterTestDataAppService
    : ICrudAppService<RoofBolterTestDataDto, Guid, RoofBolterTestDataGetListInput, CreateUpdateRoofBolterTestDataDto>;

public interface IRoofBolterPhotoAppService
    : ICrudAppService<RoofBolterPhotoDto, Guid, RoofBolterPhotoGetListInput, CreateUpdateRoofBolterPhotoDto>
{
    /// <summary>
    /// Returns every photo of a record, unlike GetListAsync, which pages with MaxResultCount
    /// defaulting to 10.
    /// </summary>
    Task<ListResultDto<RoofBolterPhotoDto>> GetAllListAsync(Guid recordId);
}
