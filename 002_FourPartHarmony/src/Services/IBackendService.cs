using Common.Backend.Dto;
using Plugin.InAppBilling;

namespace FourPartHarmony.Services;

public interface IBackendService
{
    Task AddStats(StatsDto stats);

    /// <summary>
    /// Reports whether the backend responds.
    /// </summary>
    Task<bool> IsRunningAsync();

    /// <summary>
    /// Verify the purchase on the backend.
    /// </summary>
    Task<ResponseDto> VerifyPurchaseAsync(InAppBillingPurchase purchase);

    /// <summary>
    /// Separate from VerifyPurchaseAsync; this sends the purchase to the backend.
    /// </summary>
    Task<ResponseDto> PostPurchaseAsync(InAppBillingPurchase purchase);
}
