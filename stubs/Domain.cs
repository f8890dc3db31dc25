// Stand-in for ABP's Volo.Abp.Ddd.Domain and .EntityFrameworkCore (not served).
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Entities;

namespace Volo.Abp.Domain.Entities
{
    public abstract class Entity<TKey>
    {
        public TKey Id { get; set; }
    }

    public class EntityNotFoundException(Type entityType, object id) : AbpException($"No {entityType.Name} {id}");
}

namespace Volo.Abp.Domain.Repositories
{
    public interface IRepository<TEntity, TKey> where TEntity : Entity<TKey>
    {
        Task<IQueryable<TEntity>> GetQueryableAsync();
        Task<TEntity> GetAsync(TKey id);
        Task<List<TEntity>> GetListAsync(Expression<Func<TEntity, bool>> predicate);
        Task<TEntity> InsertAsync(TEntity entity);
        Task<TEntity> UpdateAsync(TEntity entity);
        Task DeleteAsync(TKey id);
    }
}

namespace Volo.Abp.Domain.Repositories.EntityFrameworkCore
{
    public abstract class EfCoreRepository<TDbContext, TEntity, TKey>(TDbContext dbContext) : IRepository<TEntity, TKey>, ITransientDependency
        where TDbContext : DbContext
        where TEntity : Entity<TKey>
    {
        protected TDbContext DbContext { get; } = dbContext;

        public Task<IQueryable<TEntity>> GetQueryableAsync() => Task.FromResult<IQueryable<TEntity>>(DbContext.Set<TEntity>());

        public async Task<TEntity> GetAsync(TKey id) => await DbContext.Set<TEntity>().FindAsync(id) ?? throw new EntityNotFoundException(typeof(TEntity), id);

        public Task<List<TEntity>> GetListAsync(Expression<Func<TEntity, bool>> predicate) => DbContext.Set<TEntity>().Where(predicate).ToListAsync();

        public Task<TEntity> InsertAsync(TEntity entity) => SaveAsync(DbContext.Add(entity).Entity);

        public Task<TEntity> UpdateAsync(TEntity entity) => SaveAsync(DbContext.Update(entity).Entity);

        public async Task DeleteAsync(TKey id)
        {
            if (await DbContext.Set<TEntity>().FindAsync(id) is { } entity) await SaveAsync(DbContext.Remove(entity).Entity);
        }

        private async Task<TEntity> SaveAsync(TEntity entity)
        {
            // Every insert, update and delete is saved at once, while ABP's repositories save only
            // with autoSave or when the unit of work completes.
            await DbContext.SaveChangesAsync();
            return entity;
        }
    }
}
