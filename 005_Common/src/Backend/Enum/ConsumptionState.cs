/*
 * Two consumption values: NoYetConsumed is 0 and Consumed is 1.
 */
namespace Common.Backend.Enum;

public enum ConsumptionState
{
    NoYetConsumed = 0,
    Consumed = 1
}
