/*
 * Defines the AutoMapper maps between the stored client, record, test-data and photo entities and
 * their DTOs. Waveform samples are kept as JSON text on the test-data entity but as double arrays
 * on the DTOs, so the injected serializer converts them in both directions.
 */
using System;
using AutoMapper;
using Zalvotia.Ics.RoofBolter.Infos;
using Zalvotia.Ics.RoofBolter.Infos.Dtos;
using Zalvotia.Ics.RoofBolter.Records;
using Zalvotia.Ics.RoofBolter.Records.Dtos;
using Volo.Abp.Json;

namespace Zalvotia.Ics.RoofBolter
{
    public class RoofBolterApplicationAutoMapperProfile : Profile
    {
        public RoofBolterApplicationAutoMapperProfile(IJsonSerializer jsonSerializer)
        {
            CreateMap<RoofBolterClient, RoofBolterClientDto>();
            // MemberList.Source makes configuration validation require every DTO member to map
            // onto the entity, not every entity member to be filled.
            CreateMap<CreateUpdateRoofBolterClientDto, RoofBolterClient>(MemberList.Source);

            CreateMap<RoofBolterRecord, RoofBolterRecordDto>();
            CreateMap<CreateUpdateRoofBolterRecordDto, RoofBolterRecord>(MemberList.Source);

            // Stored JSON text such as "[1.5,2]" becomes the array {1.5, 2}.
            CreateMap<RoofBolterTestData, RoofBolterTestDataDto>().ForMember(_ => _.WaveData, opts => opts.MapFrom((s, d) => jsonSerializer.Deserialize<double[]>(s.WaveData)));
            CreateMap<RoofBolterTestDataDto, CreateUpdateRoofBolterTestDataDto>();
            // When mapping onto an existing entity, its CreationTime is kept. A fresh entity still
            // holds DateTime.MinValue, so it gets the local DateTime.Now instead.
            CreateMap<CreateUpdateRoofBolterTestDataDto, RoofBolterTestData>(MemberList.Source).ForMember(_ => _.CreationTime, opts => opts.MapFrom((s, d) => d.CreationTime > DateTime.MinValue ? d.CreationTime : DateTime.Now)).ForMember(_ => _.WaveData, opts => opts.MapFrom((s, d) => jsonSerializer.Serialize(s.WaveData)));

            CreateMap<RoofBolterPhoto, RoofBolterPhotoDto>();
            CreateMap<CreateUpdateRoofBolterPhotoDto, RoofBolterPhoto>(MemberList.Source);
        }
    }
}
