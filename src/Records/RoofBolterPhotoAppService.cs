/*
 * Creates, reads, updates, deletes and lists rock-bolting photos on top of the ABP CRUD base
 * class, with each action gated by permission names. On create, the base64 image in the input is
 * decoded and saved as a file, and the returned URL is stored on the photo. The photo is then
 * linked to the work record found by its serial number. Listing can be filtered by record id,
 * either paged or as one full list.
 */
using Zalvotia.Abp.Upload.Uploads;
using Zalvotia.Ics.RoofBolter.Records.Dtos;
using Zalvotia.Ics.RoofBolter.Records;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;

namespace Zalvotia.Ics.RoofBolter.Records
{
    public class RoofBolterPhotoAppService : CrudAppService<
            RoofBolterPhoto, //The RoofBolterPhoto entity
            RoofBolterPhotoDto, //Used to show RoofBolterPhotos
            Guid, //Primary key of the RoofBolterPhoto entity
            RoofBolterPhotoGetListInput, //Used for paging/sorting
            CreateUpdateRoofBolterPhotoDto, //Used to create/update a RoofBolterPhoto
            CreateUpdateRoofBolterPhotoDto>, //Used to update a RoofBolterPhoto
        IRoofBolterPhotoAppService //implement the IRoofBolterPhotoAppService
    {
        private readonly IRoofBolterPhotoRepository _repository;

        /// <summary>
        /// Resolved lazily on each access, so only calls that use it pull it from the container.
        /// </summary>
        private IUploadFileAppService UploadFileAppService => LazyServiceProvider.GetRequiredService<IUploadFileAppService>();
        private IRoofBolterRecordRepository RecordRepository => LazyServiceProvider.GetRequiredService<IRoofBolterRecordRepository>();

        /// <summary>
        /// Reading one photo and listing share the base permission, while create, update and delete
        /// each need their own child permission.
        /// </summary>
        protected override string GetPolicyName { get; set; } = "RoofBolter.RoofBolterRecord";
        protected override string GetListPolicyName { get; set; } = "RoofBolter.RoofBolterRecord";
        protected override string CreatePolicyName { get; set; } = "RoofBolter.RoofBolterRecord.Create";
        protected override string UpdatePolicyName { get; set; } = "RoofBolter.RoofBolterRecord.Update";
        protected override string DeletePolicyName { get; set; } = "RoofBolter.RoofBolterRecord.Delete";

        public RoofBolterPhotoAppService(IRoofBolterPhotoRepository repository) : base(repository)
        {
            _repository = repository;
        }

        /// <summary>
        /// When RecordId is null the filter is skipped and photos for every record are returned.
        /// </summary>
        protected override async Task<IQueryable<RoofBolterPhoto>> CreateFilteredQueryAsync(RoofBolterPhotoGetListInput input)
        {
            return (await base.CreateFilteredQueryAsync(input))
                .WhereIf(input.RecordId.HasValue, x => x.RecordId == input.RecordId);
        }

        /// <summary>
        /// The base class calls this overload only on create, after giving the entity its new Guid.
        /// That Guid names the saved file, so each photo gets its own file, for example
        /// roof-bolter/photo_{id}.jpg.
        /// </summary>
        protected override async Task<RoofBolterPhoto> MapToEntityAsync(CreateUpdateRoofBolterPhotoDto createInput)
        {
            var result = await base.MapToEntityAsync(createInput);
            // Input that is not valid base64 makes this throw a FormatException.
            var fileBytes = Convert.FromBase64String(createInput.ImageBase64);
            var record = await RecordRepository.GetBySerialNoAsync(createInput.SerialNo);
            if (record == null)
            {
                throw new UserFriendlyException($"SerialNo={createInput.SerialNo}不存在");
            }
            result.ImageUrl = await UploadFileAppService.SaveImageAsync($"roof-bolter/photo_{result.Id}.jpg", fileBytes);

            result.RecordId = record.Id;
            return result;
        }

        /// <summary>
        /// Returns every photo of the record with no paging, or an empty list if it has none.
        /// </summary>
        public virtual async Task<ListResultDto<RoofBolterPhotoDto>> GetAllListAsync(Guid recordId)
        {
            await CheckGetListPolicyAsync();

            var entities = await Repository.GetListAsync(_ => _.RecordId == recordId);
            return new ListResultDto<RoofBolterPhotoDto>(
                await MapToGetListOutputDtosAsync(entities)
            );
        }
    }
}
