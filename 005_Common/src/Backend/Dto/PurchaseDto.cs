/*
 * Flat purchase record: required-looking strings plus nullable transaction, renewal,
 * acknowledgement and state fields. The strings carry non-nullable types, but default! only
 * silences warnings, so each stays null until assigned.
 */
using System;

namespace Common.Backend.Dto;

public class PurchaseDto
{
    public string Id { get; set; } = default!;
    public string ApplicationUserName { get; set; } = default!;
    public string ProductId { get; set; } = default!;
    public string ObfuscatedAccountId { get; set; } = default!;
    public string ObfuscatedProfileId { get; set; } = default!;
    public string PurchaseToken { get; set; } = default!;
    public string OriginalJSON { get; set; } = default!;
    public string Payload { get; set; } = default!;
    public string? TransactionIdentifier { get; set; }
    public string? OriginalTransactionIdentifier { get; set; }

    public DateTime? TransactionDateUTC { get; set; }
    public bool? AutoRenewing { get; set; }
    public bool? IsAcknowledged { get; set; }
    /// <summary>
    /// State and ConsumptionState are plain nullable ints, not typed as the enums.
    /// </summary>
    public int? State { get; set; }
    public int? ConsumptionState { get; set; }
}
