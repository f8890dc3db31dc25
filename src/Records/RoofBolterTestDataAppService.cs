/*
 * Serves create, read, update and delete operations on roof bolter test data through ABP's CRUD
 * application service, and gates each operation by a permission policy name. Listing runs through
 * the base list pipeline, which calls the overridden query builder to narrow the records before
 * sorting and paging them.
 */
using Zalvotia.Ics.RoofBolter.Records.Dtos;
using Zalvotia.Ics.RoofBolter.Records;
using Volo.Abp.Application.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Zalvotia.Ics.RoofBolter.Records;

public class RoofBolterTestDataAppService : CrudAppService<RoofBolterTestData,
  RoofBolterTestDataDto,
  Guid,
  RoofBolterTestDataGetListInput,
  CreateUpdateRoofBolterTestDataDto,
  CreateUpdateRoofBolterTestDataDto>, IRoofBolterTestDataAppService
{
    private readonly IRoofBolterTestDataRepository _repository;

    /// <summary>
    /// Reading one record and listing share the base policy, while each write needs its own child
    /// policy, so a caller can read without being able to change data.
    /// </summary>
    protected override string GetPolicyName { get; set; } = "RoofBolter.RoofBolterRecord";
    protected override string GetListPolicyName { get; set; } = "RoofBolter.RoofBolterRecord";
    protected override string CreatePolicyName { get; set; } = "RoofBolter.RoofBolterRecord.Create";
    protected override string UpdatePolicyName { get; set; } = "RoofBolter.RoofBolterRecord.Update";
    protected override string DeletePolicyName { get; set; } = "RoofBolter.RoofBolterRecord.Delete";

    public RoofBolterTestDataAppService(IRoofBolterTestDataRepository repository) : base(repository)
    {
        _repository = repository;
    }

    protected async override Task<IQueryable<RoofBolterTestData>> CreateFilteredQueryAsync(RoofBolterTestDataGetListInput input)
    {
        var query = await base.CreateFilteredQueryAsync(input);

        // Each filter applies only when its input has a value, so an input with all three null
        // returns every record, and SampleTime must match exactly rather than as a range.
        query = query
            .WhereIf(input.RecordId.HasValue, x => x.RecordId == input.RecordId)
            .WhereIf(input.SampleTime.HasValue, x => x.SampleTime == input.SampleTime)
            .WhereIf(input.PasswayNum.HasValue, x => x.PasswayNum == input.PasswayNum);

        return query;
    }
}
