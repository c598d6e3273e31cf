/*
 * Downloads the instrument content and reports the content version.
 */
using Common.Backend.Dto;

namespace FphBase.Interfaces
{
    public interface IInstrumentLibrary
    {
        Task<bool> DownloadInstruments();
        Task<ContentVersionDto> GetVersion();
    }
}
