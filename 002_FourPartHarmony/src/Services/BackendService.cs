/*
 * Sends app statistics and in-app purchases to an HTTP backend and checks whether it is reachable.
 * The base address is read from an environment variable when the type is first used, and each
 * request gets its own HttpClient with the DTO serialized as JSON. Purchase calls map the billing
 * purchase through BackendMapper and return a ResponseDto: deserialized from the body on a success
 * status, otherwise carrying the raw body or the exception message. Exceptions are logged to the
 * analytics service instead of reaching the caller.
 */
using System.Text.Json;
using Common.Backend.Dto;
using Custom.Diagnostics;
using Custom.Mappers;
using FphBase.Utilities;
using Plugin.InAppBilling;

namespace FourPartHarmony.Services;

public class BackendService : IBackendService
{
    /// <summary>
    /// Evaluated once per process, so changing the variable after the first use of the class has no
    /// effect.
    /// </summary>
    private static readonly string Url = Environment.GetEnvironmentVariable("FPH_BACKEND_URL") ?? "https://backend.example/api";
    private readonly IFirebaseAnalyticsService _firebase;

    /// <summary>
    /// Shared by every request; case-insensitive matching lets ResponseDto bind whether the backend
    /// sends camelCase or PascalCase property names.
    /// </summary>
    private JsonSerializerOptions _jsonSerializerOptions = new()
    {
        PropertyNameCaseInsensitive = true
    };

    #region Constructor(s)

    public BackendService(IFirebaseAnalyticsService firebase)
    {
        _firebase = firebase;
    }

    #endregion

    #region IBackendService Implementation

    /// <summary>
    /// The response status is not inspected, so a rejected request looks the same as an accepted
    /// one; only thrown exceptions such as network or serialization errors are logged.
    /// </summary>
    public async Task AddStats(StatsDto stats)
    {
        try
        {
            var client = new HttpClient();
            var data = JsonSerializer.Serialize(stats, _jsonSerializerOptions);
            var content = new StringContent(data, new System.Net.Http.Headers.MediaTypeHeaderValue("application/json"));
            await client.PostAsync($"{Url}/stats", content);
        }
        catch (Exception e)
        {
            _firebase.LogException($"{nameof(AddStats)}", e);
        }
    }

    /// <summary>
    /// The status code is ignored; the result is true only when the body exactly matches the
    /// expected text, case included, and an exception yields false.
    /// </summary>
    public async Task<bool> IsRunningAsync()
    {
        try
        {
            var client = new HttpClient();
            var content = await client.GetAsync($"{Url}/health");

            return await content.Content.ReadAsStringAsync() == "I'm up and running";
        }
        catch (Exception e)
        {
            _firebase.LogException($"{nameof(IsRunningAsync)}", e);
        }

        return false;
    }

    /// <summary>
    /// A 200 reply with a JSON body is deserialized into ResponseDto, while a 400 reply with the
    /// body "invalid token" returns a ResponseDto whose Message is "invalid token".
    /// </summary>
    public async Task<ResponseDto> PostPurchaseAsync(InAppBillingPurchase purchase)
    {
        try
        {
            var purchaseDto = BackendMapper.Map(purchase);
            var client = new HttpClient();
            var data = JsonSerializer.Serialize(purchaseDto, _jsonSerializerOptions);
            var content = new StringContent(data, new System.Net.Http.Headers.MediaTypeHeaderValue("application/json"));
            var response = await client.PostAsync($"{Url}/purchase", content);

            var responseString = await response.Content.ReadAsStringAsync();

            // Shows the raw body before the status is checked, so it appears for both success and
            // failure replies.
            await DisplayAlert.Debug($"{nameof(PostPurchaseAsync)}", $"{responseString}");

            if (response.IsSuccessStatusCode)
                return JsonSerializer.Deserialize<ResponseDto>(responseString, _jsonSerializerOptions)!;

            return new ResponseDto { Message = responseString };
        }
        catch (Exception ex)
        {
            await DisplayAlert.Debug($"{nameof(PostPurchaseAsync)}", $"{ex.Message}");
            _firebase.LogException($"{nameof(PostPurchaseAsync)}", ex);
            return new ResponseDto { Message = ex.Message };
        }
    }

    /// <summary>
    /// Follows the same flow as PostPurchaseAsync against the verify endpoint, but only the status
    /// code is shown in the debug alert and nothing is shown when an exception occurs.
    /// </summary>
    public async Task<ResponseDto> VerifyPurchaseAsync(InAppBillingPurchase purchase)
    {
        try
        {
            var purchaseDto = BackendMapper.Map(purchase);
            var client = new HttpClient();
            var data = JsonSerializer.Serialize(purchaseDto, _jsonSerializerOptions);
            var content = new StringContent(data, new System.Net.Http.Headers.MediaTypeHeaderValue("application/json"));
            var response = await client.PostAsync($"{Url}/verify", content);

            var responseString = await response.Content.ReadAsStringAsync();

            await DisplayAlert.Debug($"{nameof(PostPurchaseAsync)}", response.StatusCode.ToString());

            if (response.IsSuccessStatusCode)
                return JsonSerializer.Deserialize<ResponseDto>(responseString, _jsonSerializerOptions)!;

            return new ResponseDto { Message = responseString };
        }
        catch (Exception ex)
        {
            _firebase.LogException($"{nameof(VerifyPurchaseAsync)}", ex);
            return new ResponseDto { Message = ex.Message };
        }
    }

    #endregion
}
