/*
 * Copies a purchase from the in-app billing plugin into the backend purchase DTO, field by field.
 * The State and ConsumptionState enums become their integer values, so the DTO carries numbers
 * whose meaning follows the plugin's enum order.
 */
using Common.Backend.Dto;

using Plugin.InAppBilling;

using System;

namespace Custom.Mappers
{
    public static class BackendMapper
    {
        /// <summary>
        /// Builds a new DTO on each call. src must not be null, since its members are read
        /// directly.
        /// </summary>
        public static PurchaseDto Map(InAppBillingPurchase src)
        {
            return new PurchaseDto
            {
                // Convert the purchase to a purchase dto, omitting unbind/relational properties
                Id = src.Id,
                TransactionIdentifier = src.TransactionIdentifier,
                OriginalTransactionIdentifier = src.OriginalTransactionIdentifier,
                TransactionDateUTC = src.TransactionDateUtc,
                ProductId = src.ProductId,
                AutoRenewing = src.AutoRenewing,
                PurchaseToken = src.PurchaseToken,
                State = (int)src.State,
                ConsumptionState = (int)src.ConsumptionState,
                IsAcknowledged = src.IsAcknowledged,
                ObfuscatedAccountId = src.ObfuscatedAccountId,
                ObfuscatedProfileId = src.ObfuscatedProfileId,
                ApplicationUserName = src.ApplicationUsername,
                Payload = src.Payload,
                OriginalJSON = src.OriginalJson,
            };
        }
    }
}
