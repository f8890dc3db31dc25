/*
 * DTOs of roof bolter clients.
 */
using Volo.Abp.Application.Dtos;

namespace Zalvotia.Ics.RoofBolter.Infos.Dtos;

public class RoofBolterClientDto : EntityDto<Guid>
{
    public string Name { get; set; }
    public string Code { get; set; }
}

public class CreateUpdateRoofBolterClientDto
{
    public string Name { get; set; }
    public string Code { get; set; }
}

/// <summary>
/// Optional filters over paging and sorting; the tests expect a part match (Bolt finds Roof Bolter
/// 2) and a blank value to be ignored.
/// </summary>
public class RoofBolterClientGetListInput : PagedAndSortedResultRequestDto
{
    public string Name { get; set; }
    public string Code { get; set; }
}
