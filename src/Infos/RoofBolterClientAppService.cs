/*
 * Serves create, read, update and delete operations on registered roof bolter clients through
 * ABP's CRUD application service, and gates each operation by a permission policy name. The
 * overridden query builder narrows list requests by name and code before the base pipeline sorts
 * and pages them.
 */
using Zalvotia.Ics.RoofBolter.Infos.Dtos;
using Zalvotia.Ics.RoofBolter.Infos;
using Volo.Abp.Application.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Zalvotia.Ics.RoofBolter.Infos;

public class RoofBolterClientAppService : CrudAppService<RoofBolterClient,
  RoofBolterClientDto,
  Guid,
  RoofBolterClientGetListInput,
  CreateUpdateRoofBolterClientDto,
  CreateUpdateRoofBolterClientDto>, IRoofBolterClientAppService
{
    private readonly IRoofBolterClientRepository _repository;

    protected override string GetPolicyName { get; set; } = "RoofBolter.RoofBolterClient";
    protected override string GetListPolicyName { get; set; } = "RoofBolter.RoofBolterClient";
    protected override string CreatePolicyName { get; set; } = "RoofBolter.RoofBolterClient.Create";
    protected override string UpdatePolicyName { get; set; } = "RoofBolter.RoofBolterClient.Update";
    protected override string DeletePolicyName { get; set; } = "RoofBolter.RoofBolterClient.Delete";

    public RoofBolterClientAppService(IRoofBolterClientRepository repository) : base(repository)
    {
        _repository = repository;
    }

    protected async override Task<IQueryable<RoofBolterClient>> CreateFilteredQueryAsync(RoofBolterClientGetListInput input)
    {
        var query = await base.CreateFilteredQueryAsync(input);

        // A blank or whitespace-only Name or Code skips that filter; otherwise Contains does a
        // substring match, so Name "Bolt" matches "Roof Bolter 2", and both filters must hold when
        // both are given.
        query = query
                .WhereIf(!input.Name.IsNullOrWhiteSpace(), x => x.Name.Contains(input.Name))
                .WhereIf(!input.Code.IsNullOrWhiteSpace(), x => x.Code.Contains(input.Code));

        return query;
    }
}
