// Stand-in for ABP's Volo.Abp.Ddd.Application (not served): the application service bases.
using System.Linq.Dynamic.Core;
using AutoMapper;
using Microsoft.Extensions.Configuration;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Authorization;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;

namespace Volo.Abp.Application.Services;

public abstract class ApplicationService
{
    public IAbpLazyServiceProvider LazyServiceProvider { get; set; }
    protected Type LocalizationResource { get; set; }
    protected Type ObjectMapperContext { get; set; }
    protected IMapper ObjectMapper => LazyServiceProvider.LazyGetRequiredService<IMapper>();

    // A policy is granted when configuration lists it under "Permissions".
    protected Task CheckPolicyAsync(string policyName)
    {
        var granted = LazyServiceProvider.LazyGetRequiredService<IConfiguration>().GetSection("Permissions").GetChildren();
        // Unlike ABP, which skips the check for a null or empty policy name and otherwise asks its
        // authorization service, this stub grants only a name equal to some value under
        // Permissions.
        return granted.Any(permission => permission.Value == policyName)
            ? Task.CompletedTask
            : throw new AbpAuthorizationException($"Policy '{policyName}' is not granted.");
    }
}

public interface ICrudAppService<TEntityDto, TKey, TGetListInput, TCreateUpdateInput>
{
    Task<TEntityDto> GetAsync(TKey id);
    Task<PagedResultDto<TEntityDto>> GetListAsync(TGetListInput input);
    Task<TEntityDto> CreateAsync(TCreateUpdateInput input);
    Task<TEntityDto> UpdateAsync(TKey id, TCreateUpdateInput input);
    Task DeleteAsync(TKey id);
}

public abstract class CrudAppService<TEntity, TEntityDto, TKey, TGetListInput, TCreateInput, TUpdateInput>(IRepository<TEntity, TKey> repository)
    : ApplicationService
    where TEntity : Entity<TKey>
    where TGetListInput : PagedAndSortedResultRequestDto
{
    protected IRepository<TEntity, TKey> Repository { get; } = repository;
    protected virtual string GetPolicyName { get; set; }
    protected virtual string GetListPolicyName { get; set; }
    protected virtual string CreatePolicyName { get; set; }
    protected virtual string UpdatePolicyName { get; set; }
    protected virtual string DeletePolicyName { get; set; }

    public virtual async Task<TEntityDto> GetAsync(TKey id)
    {
        await CheckPolicyAsync(GetPolicyName);
        return ObjectMapper.Map<TEntityDto>(await Repository.GetAsync(id));
    }

    public virtual async Task<PagedResultDto<TEntityDto>> GetListAsync(TGetListInput input)
    {
        await CheckGetListPolicyAsync();
        var query = await CreateFilteredQueryAsync(input);
        var entities = query.OrderBy(input.Sorting.IsNullOrWhiteSpace() ? "Id" : input.Sorting)
            .PageBy(input.SkipCount, input.MaxResultCount).ToList();
        return new PagedResultDto<TEntityDto>(query.Count(), await MapToGetListOutputDtosAsync(entities));
    }

    public virtual async Task<TEntityDto> CreateAsync(TCreateInput input)
    {
        await CheckPolicyAsync(CreatePolicyName);
        return ObjectMapper.Map<TEntityDto>(await Repository.InsertAsync(await MapToEntityAsync(input)));
    }

    public virtual async Task<TEntityDto> UpdateAsync(TKey id, TUpdateInput input)
    {
        await CheckPolicyAsync(UpdatePolicyName);
        var entity = ObjectMapper.Map(input, await Repository.GetAsync(id));
        return ObjectMapper.Map<TEntityDto>(await Repository.UpdateAsync(entity));
    }

    public virtual async Task DeleteAsync(TKey id)
    {
        await CheckPolicyAsync(DeletePolicyName);
        await Repository.DeleteAsync(id);
    }

    protected virtual Task CheckGetListPolicyAsync() => CheckPolicyAsync(GetListPolicyName);

    protected virtual Task<IQueryable<TEntity>> CreateFilteredQueryAsync(TGetListInput input) => Repository.GetQueryableAsync();

    protected virtual Task<TEntity> MapToEntityAsync(TCreateInput createInput)
    {
        var entity = ObjectMapper.Map<TCreateInput, TEntity>(createInput);
        // ABP sets Guid keys from its GUID generator; this stub writes Guid.NewGuid() over any
        // mapped Id, and the cast throws InvalidCastException when TKey is not Guid.
        entity.Id = (TKey)(object)Guid.NewGuid();
        return Task.FromResult(entity);
    }

    protected virtual Task<List<TEntityDto>> MapToGetListOutputDtosAsync(List<TEntity> entities) => Task.FromResult(ObjectMapper.Map<List<TEntityDto>>(entities));
}
