/*
 * DTOs of work records, test data and photos.
 */
using Volo.Abp.Application.Dtos;

namespace Zalvotia.Ics.RoofBolter.Records.Dtos;

/// <summary>
/// Records carry only their Id here, and the create-update DTO below has no members.
/// </summary>
public class RoofBolterRecordDto : EntityDto<Guid>;

public class CreateUpdateRoofBolterRecordDto;

/// <summary>
/// WaveData is a double array here but a string in the entity; CreationTime is output only, since
/// neither input DTO has it, and the tests expect an update to keep it.
/// </summary>
public class RoofBolterTestDataDto : EntityDto<Guid>
{
    public Guid RecordId { get; set; }
    public DateTime SampleTime { get; set; }
    public int PasswayNum { get; set; }
    public double[] WaveData { get; set; }
    public DateTime CreationTime { get; set; }
}

public class CreateUpdateRoofBolterTestDataDto
{
    public Guid RecordId { get; set; }
    public DateTime SampleTime { get; set; }
    public int PasswayNum { get; set; }
    public double[] WaveData { get; set; }
}

public class RoofBolterTestDataGetListInput : PagedAndSortedResultRequestDto
{
    /// <summary>
    /// Null means no filter on that field; the tests expect SampleTime to match one exact time.
    /// </summary>
    public Guid? RecordId { get; set; }
    public DateTime? SampleTime { get; set; }
    public int? PasswayNum { get; set; }
}

public class RoofBolterPhotoDto : EntityDto<Guid>
{
    public Guid RecordId { get; set; }
    public string ImageUrl { get; set; }
}

/// <summary>
/// A photo is created from a serial number and base64 image text, not a RecordId; the tests expect
/// the record to be found by serial number and an unknown one to raise UserFriendlyException.
/// </summary>
public class CreateUpdateRoofBolterPhotoDto
{
    public string SerialNo { get; set; }
    public string ImageBase64 { get; set; }
}

public class RoofBolterPhotoGetListInput : PagedAndSortedResultRequestDto
{
    public Guid? RecordId { get; set; }
}
