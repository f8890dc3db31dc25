// Stand-in for the maker's Zalvotia.Abp.Upload (not served): files go under wwwroot/.
using Volo.Abp.DependencyInjection;
using Volo.Abp.Modularity;

namespace Zalvotia.Abp.Upload
{
    public class UploadApplicationContractsModule : AbpModule;
}

namespace Zalvotia.Abp.Upload.Uploads
{
    public interface IUploadFileAppService
    {
        Task<string> SaveImageAsync(string fileName, byte[] bytes);
    }

    public class UploadFileAppService : IUploadFileAppService, ITransientDependency
    {
        public async Task<string> SaveImageAsync(string fileName, byte[] bytes)
        {
            var path = Path.Combine("wwwroot", fileName);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            await File.WriteAllBytesAsync(path, bytes);
            return "/" + fileName;
        }
    }
}
