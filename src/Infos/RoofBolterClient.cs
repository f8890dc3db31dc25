/*
 * Roof bolter clients.
 */
using Volo.Abp.Application.Services;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;
using Zalvotia.Ics.RoofBolter.Infos.Dtos;

namespace Zalvotia.Ics.RoofBolter.Infos;

/// <summary>
/// Client entity with a Guid key, stored in the Clients set.
/// </summary>
public class RoofBolterClient : Entity<Guid>
{
    public string Name { get; set; }
    public string Code { get; set; }
}

public interface IRoofBolterClientRepository : IRepository<RoofBolterClient, Guid>;

/// <summary>
/// The CRUD contract that the host exposes under /api/app/roof-bolter-client and the tests resolve
/// directly.
/// </summary>
public interface IRoofBolterClientAppService
    : ICrudAppService<RoofBolterClientDto, Guid, RoofBolterClientGetListInput, CreateUpdateRoofBolterClientDto>;
