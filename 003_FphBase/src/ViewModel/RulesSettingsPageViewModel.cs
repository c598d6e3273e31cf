/*
 * Exposes the settings' harmony rule groups for binding and, in SetVip, enables a group when it is
 * not VIP-only or the subscription is valid, disabling the rest.
 */
using System.Collections.Generic;
using FphBase.Interfaces;
using FphBase.Options;
using CommunityToolkit.Mvvm.ComponentModel;

namespace FphBase.ViewModel;

public partial class RulesSettingsPageViewModel : ObservableObject
{
    private ISettings _settings;

    [ObservableProperty]
    private List<HarmonyRuleOptionGroup> harmonyRules;

    public RulesSettingsPageViewModel(ISettings settings)
    {
        _settings = settings;
        HarmonyRules = settings.HarmonyRules;
    }

    public void SetVip()
    {
        HarmonyRules.ForEach(group =>
        {
            group.Enabled = !group.VipOnly || _settings.Subscription.IsValid;
        });
    }
}
